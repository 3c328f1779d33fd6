// Stand-in for the Unity engine (UnityEngine): the frame loop, scenes, prefabs and input that
// Unity runs itself. Engine holds the host's few calls: add a scene builder, keep a prefab out of
// the scene, set a frame's input and run one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly List<string> sceneNames = new List<string>();
        private static readonly List<Action> sceneBuilders = new List<Action>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static int pendingScene = -1;
        internal static float time;
        internal static int frameCount;

        /// <summary>Adds the builder of the next scene index.</summary>
        public static void AddScene(string name, Action build)
        {
            sceneNames.Add(name);
            sceneBuilders.Add(build);
        }

        /// <summary>Takes the object out of the scene: not started, not updated, not found;
        /// Resources.Load finds it by name and Instantiate puts a copy into the scene.</summary>
        public static void KeepAsPrefab(GameObject prefab)
        {
            foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true))
                objects.Remove(t.gameObject);
            prefabs[prefab.name] = prefab;
        }

        /// <summary>A mouse click at the screen point, for the next frame.</summary>
        public static void Click(Vector3 screenPoint)
        {
            Input.mouseDown = true;
            Input.mousePosition = screenPoint;
        }

        /// <summary>A key held for the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            time += Time.deltaTime;
            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour b in live)
                if (!b.started && b.enabled && !b.destroyed)
                {
                    b.started = true;
                    b.Call("Start");
                }
            foreach (MonoBehaviour b in live)
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                    b.Call("Update");
            foreach (MonoBehaviour b in LiveBehaviours())
                b.RunRoutines();
            EndOfFrame();
            Input.mouseDown = false;
            Input.keysDown.Clear();
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour)
                            live.Add((MonoBehaviour)c);
            return live;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, time + delay));
        }

        // Destroys what is due, then loads a scene asked for: every root object not kept by
        // DontDestroyOnLoad goes, and the host's builder of that scene runs.
        private static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
                if (d.Value <= time)
                {
                    destroyQueue.Remove(d);
                    if (!d.Key.destroyed)
                        d.Key.DestroyNow();
                }
            if (pendingScene < 0)
                return;
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
                    go.DestroyNow();
            Application.loadedLevel = index;
            Application.loadedLevelName = sceneNames[index];
            sceneBuilders[index]();
        }
    }
}

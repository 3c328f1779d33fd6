// Stand-in for the Unity engine (UnityEngine): Object, Component, GameObject, Transform and
// MonoBehaviour. A plain replacement that lets the game's scripts run outside Unity; it draws
// nothing. The host's few calls are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = string.Empty;
        internal bool destroyed;

        public string name { get { return objectName; } set { objectName = value; } }

        // As in Unity, a destroyed object compares equal to null and counts as false.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj != null)
                Engine.ScheduleDestroy(obj, t);
        }

        internal virtual void DestroyNow() { destroyed = true; }

        internal object MemberwiseCloneOf() { return MemberwiseClone(); }

        /// <summary>
        /// Unity can also copy a component and return the copy's matching component, but this stub
        /// casts the original to GameObject, so any other Object throws.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = ((GameObject)original).CloneTree(null, map);
            copy.name = original.name + "(Clone)";
            foreach (Object o in new List<Object>(map.Values))
                if (o is Component && !(o is Transform))
                    Remap(o, map);
            return copy;
        }

        // Fields that point inside the copied hierarchy point at the copies.
        private static void Remap(Object o, Dictionary<Object, Object> map)
        {
            for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(o);
                    Object target;
                    if (v is Object && map.TryGetValue((Object)v, out target))
                        f.SetValue(o, target);
                    else if (v is Object[])
                    {
                        Array copy = (Array)((Array)v).Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) != null && map.TryGetValue((Object)copy.GetValue(i), out target))
                                copy.SetValue(target, i);
                        f.SetValue(o, copy);
                    }
                }
            }
        }

        /// <summary>
        /// Only a GameObject is accepted here. Unity also accepts a component and marks its
        /// GameObject, but this cast throws for one.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).keepOnLoad = true;
        }

        // Returns an array of the asked element type, so "as T[]" works as in Unity.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in new List<GameObject>(Engine.objects))
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c) && !c.destroyed)
                            found.Add(c);
            Object[] result = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(result);
            return result;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        internal virtual void OnCloned() { }

        internal override void DestroyNow()
        {
            base.DestroyNow();
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        private bool activeSelf = true;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public bool active { get { return activeSelf; } set { activeSelf = value; } }

        internal bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Unity runs the new component's Awake and OnEnable inside AddComponent, and this stub
        /// runs neither.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
                if (c is T && !c.destroyed)
                    return (T)c;
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive) where T : Component
        {
            if (!includeInactive && !activeSelf)
                return;
            foreach (Component c in components)
                if (c is T)
                    found.Add((T)c);
            foreach (Transform child in transform.children)
                child.gameObject.CollectInChildren(found, includeInactive);
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(name);
            copy.activeSelf = activeSelf;
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components)
            {
                if (c is Transform)
                    continue;
                Component cc = (Component)c.MemberwiseCloneOf();
                cc.gameObject = copy;
                cc.OnCloned();
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in new List<Transform>(transform.children))
                child.gameObject.CloneTree(copy.transform, map);
            return copy;
        }

        internal override void DestroyNow()
        {
            foreach (Transform child in new List<Transform>(transform.children))
                child.gameObject.DestroyNow();
            foreach (Component c in new List<Component>(components))
                if (!(c is Transform))
                    c.DestroyNow();
            transform.parent = null;
            base.DestroyNow();
            Engine.objects.Remove(this);
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// Only local positions are summed. Unlike Unity, a parent's rotation and scale do not
        /// change the world position.
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            // Unity's parent setter keeps the world position, but this one keeps localPosition.
            // For example, a root object at (1,0,0) put under a parent at (5,0,0) ends up at
            // (6,0,0) here, while Unity leaves it at (1,0,0).
            set
            {
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal bool started;
        private List<Routine> routines = new List<Routine>();
        private List<Routine> invokes = new List<Routine>();

        private class Routine
        {
            public IEnumerator steps;
            public string method;
            public float resumeAt;
            public int resumeFrame;
            public WWW request;
        }

        public static void print(object message) { Debug.Log(message); }

        /// <summary>
        /// Unity returns a Coroutine handle, but this stub returns nothing. As in Unity, the
        /// routine runs at once up to its first yield.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Routine r = new Routine { steps = routine };
            if (Step(r))
                routines.Add(r);
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new Routine { method = methodName, resumeAt = Engine.time + time, resumeFrame = Engine.frameCount + 1 });
        }

        public void CancelInvoke() { invokes.Clear(); }

        // Runs to the next yield: null waits a frame, WaitForSeconds game time, WWW its answer.
        private bool Step(Routine r)
        {
            try
            {
                if (!r.steps.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            object y = r.steps.Current;
            r.resumeFrame = Engine.frameCount + 1;
            r.resumeAt = y is WaitForSeconds ? Engine.time + ((WaitForSeconds)y).seconds : 0;
            r.request = y as WWW;
            return true;
        }

        private static bool Due(Routine r)
        {
            return Engine.frameCount >= r.resumeFrame && Engine.time >= r.resumeAt && (r.request == null || r.request.isDone);
        }

        internal void RunRoutines()
        {
            foreach (Routine r in routines.ToArray())
                if (!destroyed && Due(r) && !Step(r))
                    routines.Remove(r);
            foreach (Routine r in invokes.ToArray())
                if (!destroyed && invokes.Contains(r) && Due(r))
                {
                    invokes.Remove(r);
                    Call(r.method);
                }
        }

        // Looked up on the most derived class first, as Unity does.
        internal void Call(string method)
        {
            string key = GetType().FullName + "." + method;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null)
                return;
            try
            {
                m.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal override void OnCloned()
        {
            started = false;
            routines = new List<Routine>();
            invokes = new List<Routine>();
        }

        internal override void DestroyNow()
        {
            Call("OnDestroy");
            routines.Clear();
            invokes.Clear();
            base.DestroyNow();
        }
    }
}

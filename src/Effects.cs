using UnityEngine;

public class Effects : MonoBehaviour
{
    /// <summary>
    /// Speed at which score effects rise
    /// </summary>
    public static float scoreEffectRiseSpeed = 30f;

    /// <summary>
    /// Create a white score effect
    /// </summary>
    /// <param name="display">Lable</param>
    /// <param name="placement">Position</param>
    public static void MakeScoreEffect(string display, Vector3 placement)
    {
        MakeScoreEffect(display, placement, Color.white);
    }

    /// <summary>
    /// Creates the score effect
    /// </summary>
    /// <param name="display">displayed text in effect</param>
    /// <param name="placement">position of score display</param>
    /// <param name="c">color of the score text ,</param>
    public static void MakeScoreEffect(string display, Vector3 placement, Color c)
    {
        // Loaded from Resources on every call, so a prefab named "ScoreEffect" must sit under a
        // Resources folder; without it nothing is shown and only an error is logged.
        Object prefab = Resources.Load("ScoreEffect");
        if (prefab == null)
        {
            Debug.LogError("resource not found to instantiate");
            return;
        }
        GameObject effect = (GameObject)Instantiate(prefab);
        SpriteText tf = effect.GetComponent<SpriteText>();
        effect.transform.position = placement;
        // The prefab must carry both a SpriteText and a DynamicBehaviour component, since neither
        // lookup is checked for null.
        tf.Text = display;
        tf.SetColor(c);

        // add special behaviour to let the effect float upwards and fade out
        DynamicBehaviour beh = effect.GetComponent<DynamicBehaviour>();
        beh.AddBehaviour(ScoreEffectUpdate);
    }

    /// <summary>
    /// lets the score text rise and fade out, destroys it when invisible
    /// </summary>
    /// <param name="caller">DynamicBehaviour</param>
    private static void ScoreEffectUpdate(DynamicBehaviour caller)
    {
        // Rises 30 units per second by default and fades 0.5 alpha per second, so a fully opaque
        // effect is destroyed after about 2 seconds.
        caller.transform.position += new Vector3(0, Time.deltaTime * scoreEffectRiseSpeed, 0);
        Color c = caller.renderer.material.color;
        c.a -= Time.deltaTime * 0.5f;
        caller.renderer.material.color = c;

        // Destruction depends on alpha reaching zero; a color with a starting alpha near zero
        // vanishes almost at once.
        if (c.a <= 0)
            Destroy(caller.gameObject);
    }

    /// <summary>
    /// Ref to the splat Effect in Resources
    /// </summary>
    /// <param name="pos">vector position</param>
    /// <param name="ladybug">true if effect is a ladybug</param>
    public static void MakeSplatEffect(Vector3 pos, bool ladybug)
    {
        Object prefab = Resources.Load("SplatEffect");
        if (prefab == null)
        {
            Debug.LogError("Resource not found to instantiate");
            return;
        }
        GameObject splat = (GameObject)Instantiate(prefab);
        // Offset of 50 on z relative to the hit position, as the inline note says, to keep the
        // splat drawn behind the level.
        splat.transform.position = pos + new Vector3(0, 0, 50); // just below level so render always on top

        // get animator script
        SpriteBase spr = splat.GetComponent<SpriteBase>();
        string anim = string.Empty;
        if (ladybug)
            anim = "Splat_Lady";
        else
            anim = "Splat_" + UnityEngine.Random.Range(1, 3);

        spr.PlayAnim(anim);
    }

    /// <summary>
    /// Play a sound with the ref to the pitch
    /// </summary>
    /// <param name="clip">sound</param>
    /// <param name="position">position the sound is played at</param>
    /// <param name="pitch">pitch reference where he sound gives off</param>
    public static void PlaySoundEffect(AudioClip clip, Vector3 position, float pitch)
    {
        if (Data.Config.SFXEnabled)
        {
            GameObject sfx = (GameObject)Instantiate(Resources.Load("SoundEffect"));
            AudioSource ao = sfx.GetComponent<AudioSource>();
            ao.clip = clip;
            ao.transform.position = position;
            ao.pitch = pitch;
            ao.Play();
            // The object lives for exactly the clip length; a pitch above 1 ends playback sooner,
            // a pitch below 1 is cut off.
            Destroy(ao.gameObject, clip.length);
        }
    }
}

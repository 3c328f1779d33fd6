using UnityEngine;

public class Lichtsteuerung : MonoBehaviour
{
    public int lifes = 1;                   // living states of the light
    public UIButton bulbButton;             // reference to ezGUI button
    public SpriteBase darknessOverlay;      // image overlay to make the screen darker
    public int soundIndex;                  // index of the current buzz sound
    public AudioClip[] brizzelSounds;       // buzz sounds

    // audio clips for hit and break
    public AudioClip birneHit;
    public AudioClip birneKaputt;

    private float lighttime;                // time until the light goes off
    private float maxLighttime = 4f;        // time to get lighttime from
    private float darktime;                 // time until the light goes on
    private float maxDarktime = 1.8f;       // time to get darktime from
    private Transform myTransform;          // get it once for performance
    private float shake;

    // Use this for initialization
    private void Start()
    {
        bulbButton.AddInputDelegate(BulbClicked);

        // The first light phase always lasts the full 4 seconds; later ones are random in
        // Random.Range(0, 4).
        lighttime = maxLighttime;
        myTransform = transform;
        soundIndex = Random.Range(0, brizzelSounds.Length);
        NextSound();

        darknessOverlay.gameObject.active = false;

        audio.volume = 0;
    }

    // Update is called once per frame
    private void Update()
    {
        if (lighttime > 0)
        {
            lighttime -= Time.deltaTime;
            if (lighttime <= 0)
            {
                darktime = Random.Range(0f, maxDarktime);
                darknessOverlay.gameObject.active = true;

                if(Data.Config.SFXEnabled)
                    audio.volume = 1;
            }
        }
        else
        {
            darktime -= Time.deltaTime;
            // Chance per frame is 4 times deltaTime, roughly four flickers per second at any frame
            // rate.
            if (Random.value < Time.deltaTime * 4)
                Flicker();

            // With no lifes left the dark phase never ends, so the screen stays dark.
            if (darktime <= 0 && lifes > 0)
            {
                audio.volume = 0;
                lighttime = Random.Range(0, maxLighttime);
                darknessOverlay.gameObject.active = false;
            }
        }
    }

    private void Flicker()
    {
        if (lifes <= 0)
            return;

        darknessOverlay.gameObject.active = !darknessOverlay.gameObject.active;

        if (Data.Config.SFXEnabled)
            audio.volume = 1f - audio.volume;
    }

    private void BulbClicked(ref POINTER_INFO ptr)
    {
        // Taps are ignored while timeScale is 0.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && Time.timeScale > 0)
        {
            if (Data.Config.SFXEnabled && lifes > 0)
            {
                audio.volume = 1;
                audio.clip = birneHit;
                audio.Play();
            }

            // Decrements even past zero, so the break branch runs only on the exact tap that
            // reaches 0.
            lifes--;
            if (lifes == 0)
            {
                darknessOverlay.gameObject.active = true;
                if (Data.Config.SFXEnabled)
                {
                    audio.volume = 1;
                    audio.clip = birneKaputt;
                    audio.Play();
                    // Stops the repeating NextSound chain so the buzz loop does not replace the
                    // break sound.
                    CancelInvoke();// end of light sounds
                }
            }
        }
    }

    private void NextSound()
    {
        // Start picks a random index then advances it, so the first clip played is the one after
        // the random pick.
        soundIndex++;
        if (soundIndex >= brizzelSounds.Length)
            soundIndex = 0;

        audio.clip = brizzelSounds[soundIndex];

        if(Data.Config.SFXEnabled)
            audio.Play();

        // Schedules itself after each clip, so the buzz clips cycle endlessly until CancelInvoke.
        Invoke("NextSound", audio.clip.length);
    }
}

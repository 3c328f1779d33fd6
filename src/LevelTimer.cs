using UnityEngine;

public class LevelTimer : MonoBehaviour
{
    public SpriteText timeLabel;            // the text field
    public UIButton[] pauseButtons;         // all Buttons that fold out the pause panel
    public float secondsTime = 60f;         // level duration

    public MusicPlayer gameMusic;           // background music
    public Score scoreScript;               // Score Box
    public Animation netzAnimation;         // Nets Animation
    public AudioClip levelEndVorhangSound;  // sound of the closing curtain


    private float remainingTime;
    public static bool paused = false;
    public TouchKill touchkillSensor;
    public Lichtsteuerung flackerlicht;
    public UIPanel endGamePanel;

    // Use this for initialization
    private void Start()
    {
        // Resets timeScale and the static pause flag because both outlive a scene load and could
        // carry a paused state into a new level.
        Time.timeScale = 1f;
        paused = false;

        remainingTime = secondsTime;

        foreach (UIButton b in pauseButtons)
        {
            Debug.Log("Pause Function registered in LevelTimer");
            b.AddInputDelegate(PauseButtonTapped);
        }

        // Sound FX from nets opening
        if (Data.Config.SFXEnabled)
            Invoke("PlayVorhangOpenSound", 0.7f);
    }

    // Update is called once per frame
    private void Update()
    {
        if (!paused)
        {
            // skip the remaining time
            if (Input.GetKeyDown(KeyCode.KeypadEnter))
                remainingTime = 0;

            // Stops at zero after the end; the end block runs once because it disables the touch
            // sensor it checks.
            remainingTime = Mathf.Max(0, remainingTime - Time.deltaTime);

            int min = (int)remainingTime / 60;
            // Example: 75.4 seconds gives min 1 and sec 15, shown as "1:15"; 7 seconds shows as
            // "0:07".
            int sec = (int)(remainingTime % 60);

            timeLabel.Text = "" + min + ":" + (sec > 9 ? "" + sec : "0" + sec);

            if (remainingTime <= 0 && touchkillSensor.enabled)
            {
                // Level End
                Moskitospawner.instance.spawnerActive = false;
                touchkillSensor.enabled = false;
                scoreScript.StageComplete();
                netzAnimation.Play("VorhangZu");

                if (Data.Config.SFXEnabled)
                    netzAnimation.audio.PlayOneShot(levelEndVorhangSound);

                // disable the light since the level is now over
                if (flackerlicht != null)
                {
                    // Removes the bulb's tap handler so the light cannot be hit after the level
                    // ends.
                    flackerlicht.bulbButton.SetInputDelegate(null);
                    flackerlicht.enabled = false;
                    flackerlicht.audio.volume = 0;
                }

                UIPanelManager.instance.BringIn(endGamePanel);
            }
        }
    }

    // Toggles the pause state and the music
    private void PauseGame()
    {
        // Only the static flag changes; Time.timeScale stays 1, so scripts that ignore
        // LevelTimer.paused keep running.
        paused = !paused;
        if(paused)
            gameMusic.audio.Pause();
        else
            gameMusic.audio.Play();
    }

    // Delegated by Invoke
    private void PlayVorhangOpenSound()
    {
        netzAnimation.audio.Play();
    }

    private void PauseButtonTapped(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
            PauseGame();
    }
}

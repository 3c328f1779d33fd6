/*
 * Keeps the music and effects toggles in step with Data.Config, where state 0 means on and 1 means
 * off. Start copies the stored settings into the buttons and labels, then attaches the handlers.
 * These write each change back and relabel the button.
 */
using UnityEngine;

public class OptionsHandler : MonoBehaviour {
	public UIStateToggleBtn musicToggle;
	public UIStateToggleBtn sfxToggle;
	public SpriteText musicToggleLabel;
	public SpriteText sfxToggleLabel;
	
	public AudioClip sfxOnClip;
	public AudioSource[] customSFXObjects;
	
	// Use this for initialization
	void Start () {
		// The handler is attached only after the initial state is set, so it is not yet listening
		// while Start syncs the button.
		musicToggle.SetToggleState(Data.Config.MusicEnabled ? 0 : 1, true);
		musicToggleLabel.Text = Localization.GetText(Data.Config.MusicEnabled ? "BUTTON_SOUND_ON" : "BUTTON_SOUND_OFF");
		musicToggle.AddValueChangedDelegate(this.MusicToggle);
		
		sfxToggle.SetToggleState(Data.Config.SFXEnabled ? 0 : 1, true);
		sfxToggleLabel.Text = Localization.GetText(Data.Config.SFXEnabled ? "BUTTON_SFX_ON" : "BUTTON_SFX_OFF");
		sfxToggle.AddValueChangedDelegate(this.SFXToggle);

        //on loadup trigger the state of the sfx sources
        foreach(AudioSource source in customSFXObjects){
            // The listed sources are muted by setting their volume to 0, or restored with volume
            // 1.
            source.volume = Data.Config.SFXEnabled ? 1 : 0;
        }
	}
	
	void MusicToggle(IUIObject obj) {
		bool enabled = musicToggle.StateNum == 0 ? true : false;
		Data.Config.MusicEnabled = enabled;
		
		musicToggleLabel.Text = Localization.GetText(enabled ? "BUTTON_SOUND_ON" : "BUTTON_SOUND_OFF");
	}
	
	void SFXToggle(IUIObject obj) {
        bool enabled = sfxToggle.StateNum == 0 ? true : false;
		Data.Config.SFXEnabled = enabled;
		sfxToggleLabel.Text = Localization.GetText(enabled ? "BUTTON_SFX_ON" : "BUTTON_SFX_OFF");

		//if needed these are some objects configured to use their specific audio source components
		foreach(AudioSource source in customSFXObjects){
			source.volume = enabled ? 1 : 0;	
		}
		// The clip plays only when effects are being switched on, at the main camera's position.
		if(sfxOnClip != null && enabled) {
			Effects.PlaySoundEffect(sfxOnClip, Camera.main.transform.position, 1.0f);
		}
	}
}

/*
 * Keeps the music volume tied to the config: it is set at Start, updated on each toggle, and the
 * handler is removed in OnDestroy so a destroyed player gets no calls.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    // Use this for initialization
    public void Start ()
    {
		audio.volume = Data.Config.MusicEnabled ? Data.Config.MusicVolume : 0;
		Data.Config.musicToggleHandlers += ToggleVolume;
    }

	private void ToggleVolume(bool musicEnabled)
	{
		audio.volume = musicEnabled ? Data.Config.MusicVolume : 0;
	}
	
	private void OnDestroy()
	{
		Data.Config.musicToggleHandlers -= ToggleVolume;
	}
}

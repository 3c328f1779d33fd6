/*
 * The first instance in the process waits for the length of the assigned clip before switching to
 * the looping menu music. firstStart is static, so later instances loop at once.
 */
using UnityEngine;
using System.Collections;

public class MenuMusicPlayer : MusicPlayer
{
	public AudioClip menuLoopMusic;
	private static bool firstStart = true;
	
	new void Start ()
	{
		base.Start();
		StartCoroutine(PlayIntoThemeOnce());
	}
	
	IEnumerator PlayIntoThemeOnce() 
	{
		if (firstStart)
		{
			firstStart = false;
			
			yield return new WaitForSeconds(audio.clip.length);
		}
		
		audio.clip = menuLoopMusic;
		audio.loop = true;
		audio.Play ();
	}
}

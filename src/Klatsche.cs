/*
 * Plays a clap, a sound and the sprite's default animation, when one of the assigned buttons is
 * tapped, and MenuMoskitoEyes also calls it with a made-up tap.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Klatsche : MonoBehaviour {

	public UIButton[] animStartingButtons;
	public SpriteBase klatscheSprite;
	
	public AudioClip klatscheSound;
	void Start() 
	{
		foreach (UIButton btn in animStartingButtons)
		{
			btn.AddInputDelegate(CheckStartAnim);
		}
	}
	
	public void CheckStartAnim(ref POINTER_INFO ptr)
	{
	    if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
            if (klatscheSound != null) {
                // Only the sound depends on the SFX setting; the animation always plays.
                if (Data.Config.SFXEnabled) {
					audio.clip = klatscheSound;
 					audio.loop = false;
					audio.Play();
				}
            } else {
				Debug.LogError("kein klatsche sound im menu");
			}
	        klatscheSprite.PlayAnim(klatscheSprite.defaultAnim);
		}
	}
}

/*
 * Breaks a vase once: it removes the collider so later taps cannot hit it, plays the sound, takes
 * vaseScoreAbzug off the score, and plays animation 0.
 */
using UnityEngine;

public class Vase : MonoBehaviour
{
	public Score scoreScript;
	public int vaseScoreAbzug;
	
	public AudioClip klirrSound;
	private bool broken = false;

	public void Break()
	{
		if (!broken)
		{
			broken = true;
			
			if (scoreScript == null)
            {
				Debug.LogError("Nullreference: Vase needs Score script reference when breaking.");
				return;
			}
			
			Destroy(this.collider);
			
			Effects.PlaySoundEffect(klirrSound, transform.position, 1.0f);
			scoreScript.VaseBroken(transform.position, vaseScoreAbzug);
			
			GetComponent<SpriteBase>().PlayAnim(0);
		}
	}
}

/*
 * Turns taps and clicks into hits while the game is not paused and timeScale is at least 1.
 * TestHit looks for colliders within killRadius of the tapped point at z = 1. Mosquitoes found
 * there are killed, with a score multiplier for two or more, and vases are broken. If no collider
 * is found, a miss sound plays and every mosquito is shooed away from the point.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchKill : MonoBehaviour
{
	public Score scoreScript;
	public AudioClip noHitSound;

	private int lastTouchCount = 0;
	private float killRadius = 8.0f;

	void Update () {
        if (LevelTimer.paused || Time.timeScale < 1) return;

        // Touches are only checked when the count has grown, and only those in Began are tested.
        // With one finger held and a second added, the count goes from 1 to 2 and only the new
        // touch hits.
        if (Input.touchCount > lastTouchCount) {
            Debug.LogWarning("Foreach nötig? könnte evtl letzten nehmen ..");

            foreach (Touch t in Input.touches) {
				if (t.phase == TouchPhase.Began) {
					TestHit(t.position);
				}
			}
		}
		// Saved every frame, including frames with fewer touches, so a later new touch is seen
		// again.
		this.lastTouchCount = Input.touchCount;
		
		if(Input.GetMouseButtonDown(0)) {
			TestHit(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
		}
	}
	
	void TestHit(Vector2 screenPoint)
    {
        Debug.LogWarning("Hit Detection: Single overlap Sphere on Z:" + 1.0f);
        var worldPoint = Camera.main.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
		// The depth is forced to 1 whatever the camera projection gives.
		worldPoint.z = 1;
		
		Collider[] hitColliders = Physics.OverlapSphere(worldPoint, killRadius);
        
		if (hitColliders != null && hitColliders.Length > 0)
        {
			MoskitoBehaviour targetMoskito;
			Vase hitVase;
			int moskitoCounter = 0;
			List<MoskitoBehaviour> moskitosHit = new List<MoskitoBehaviour>();
			
			foreach(Collider coll in hitColliders)
            {
				targetMoskito = coll.GetComponent<MoskitoBehaviour>();
				
				if (targetMoskito != null)
                {
					moskitosHit.Add(targetMoskito);
					moskitoCounter++;
				}
                else
				{
					hitVase = coll.GetComponent<Vase>();
					
					if (hitVase != null)
						hitVase.Break();
				}
			}
			
			// One splat sound plays for the whole hit, taken from the first mosquito, with a
			// random clip and pitch from 0.9 to 1.1.
			if (moskitoCounter > 0)
            {
				Effects.PlaySoundEffect(moskitosHit[0].splatsounds[Random.Range(0, moskitosHit[0].splatsounds.Length)], moskitosHit[0].myTransform.position, Random.Range(0.9f, 1.1f));

				// Three mosquitoes in one hit show "x 3" and register a multiplier of 3; a single
				// one registers none.
				if (moskitoCounter > 1)
                {
					Effects.MakeScoreEffect("x " + moskitoCounter, hitColliders[0].transform.position + Vector3.up * 20.0f, Color.yellow);
					scoreScript.RegisterMultiplier(moskitoCounter);
				}
			}

			// Kills happen after the counting, so every collider is checked first.
			foreach (MoskitoBehaviour m in moskitosHit)
				m.Kill();
		}
        else
		{
			// Reached only when no collider at all is in range; hitting something that is neither
			// a mosquito nor a vase plays no miss sound.
			Effects.PlaySoundEffect(noHitSound, worldPoint, 1.0f);
			ShooMoskitos(worldPoint);
		}
	}
	
	void ShooMoskitos(Vector3 touchWorldPos)
    {
		MoskitoBehaviour[] moskitos = FindObjectsOfType(typeof(MoskitoBehaviour)) as MoskitoBehaviour[];
		
		foreach (MoskitoBehaviour mosk in moskitos)
			mosk.Shoo(touchWorldPos);
	}
}

/*
 * Steps the wing sprite one frame every 0.05 seconds while the level is not paused, going from the
 * last frame back to frame 0; with 4 frames, index 3 is followed by 0.
 */
using UnityEngine;

public class WingsAnimator : MonoBehaviour
{		
	public PackedSprite sprite;
	
	private float timeCounted = 0;
	private float timeBetweenFrames = 0.05f;
	
	void Update()
	{
        if (LevelTimer.paused) return;

		timeCounted += Time.deltaTime;
		
		if (timeCounted >= timeBetweenFrames)
        {
			int i = sprite.GetCurAnim().GetCurPosition() + 1;
			i = (i >= sprite.GetCurAnim().GetFrameCount()) ? 0 : i;
			
			sprite.SetCurFrame(i);
			timeCounted = 0; // reset counter - don't accumulate into next round.
		}
	}
}

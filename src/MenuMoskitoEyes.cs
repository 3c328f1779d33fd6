/*
 * A two-eye tap game in the menu. Each eye button works once, because its delegate is removed on
 * the first tap. The first eye closed plays its own animation. The second one plays AllClosed and,
 * after timeTillPanelSwitch seconds, brings in a panel and starts the clap on that panel.
 */
using UnityEngine;

public class MenuMoskitoEyes : MonoBehaviour
{
	const int LEFT = 0;
	const int RIGHT = 1;
	
	public UIButton leftEye;
	public UIButton rightEye;
	public UIPanel panelUponBothClosed;
	public Klatsche donationScreenKlatsche;
	
	private Sprite mySprite;
	
	private bool leftOpen = true;
	private bool rightOpen = true;
	
	public float timeTillPanelSwitch = 0.75f;
	
	void Start()
	{
		mySprite = GetComponent<Sprite>();
		
		if (mySprite == null)
		{
			Debug.LogError("No PackedSprite for Moskito Eye Script on " + gameObject.name);
			// Without a sprite, the eye delegates are never registered.
			return;
		}
		if (leftEye == null || rightEye == null)
		{
			Debug.LogError("No Eye Buttons assigned to " + gameObject.name);
		}
		leftEye.AddInputDelegate(CloseLeftEye);
		rightEye.AddInputDelegate(CloseRightEye);
	}
	
	private void CloseEye(int eye)
	{
		if (eye == LEFT)
		{
			// do not allow double tapping
			leftEye.SetInputDelegate(null);
			// Only the first closed eye clears its flag. For example, tapping left then right
			// finds leftOpen false and goes to AllClosed.
			if (rightOpen)
			{
				mySprite.PlayAnim("LeftClosed");
				leftOpen = false;
			}
			else
			{
				AllClosed();
			}
		}
		else // right eye
		{
			rightEye.SetInputDelegate(null);
			
			if (leftOpen)
			{
				mySprite.PlayAnim("RightClosed");
				rightOpen = false;
			}
			else
			{
				AllClosed();
			}
		}
	}
	
	private void AllClosed()
	{
		mySprite.PlayAnim("AllClosed");
		
		if (panelUponBothClosed != null)
		{
			// Invoke finds the method by name, so the string must match PanelPlease.
			Invoke("PanelPlease", timeTillPanelSwitch);
		}
		else
		{
			Debug.LogError("No Panel to bring in upon both moskito eyes closed");
		}
	}
	
	private void PanelPlease()
	{
		POINTER_INFO ptr;
		// A tap is built so that CheckStartAnim passes its TAP check.
		ptr = new POINTER_INFO();
		ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		
		UIPanelManager.instance.BringIn(panelUponBothClosed, UIPanelManager.MENU_DIRECTION.Forwards);
		donationScreenKlatsche.CheckStartAnim(ref ptr);
	}
	
	private void CloseLeftEye(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			CloseEye(LEFT);
		}
	}
	
	private void CloseRightEye(ref POINTER_INFO ptr)
	{
	 	if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
		 	CloseEye(RIGHT);	
		}
	}
}

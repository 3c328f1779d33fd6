using UnityEngine;

public class PlayMoskitoButton : MonoBehaviour
{
	public Animation animation;
	
	// Use this for initialization
	void Start ()
	{
		UIBtnLoadScene loadButton = (UIBtnLoadScene) gameObject.GetComponent<UIBtnLoadScene>();
		
		if (loadButton != null)
		{
			loadButton.AddInputDelegate(delegate(ref POINTER_INFO ptr) 
			{
				if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
					FixButtonState(loadButton);
				}
			});
		}
		else {
			Debug.LogError("No UIBtnLoadScene component on object: " + gameObject.name);
		}
	}
	
	private void FixButtonState(UIBtnLoadScene loadButton)
	{
        // The score is reset before the game scene loads.
        Score.Reset();
        //Don't destroy whole panel, we need it for the return from game
        Destroy(collider);
        ((UIButton)loadButton).SetControlState(UIButton.CONTROL_STATE.DISABLED);
		animation.enabled = false;
	}
}

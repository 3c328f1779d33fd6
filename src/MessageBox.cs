/*
 * Builds a popup at run time. MakeMessage instantiates the "Message" prefab from Resources and
 * attaches it under the first UI camera. It then translates the labels through
 * Localization.GetText and attaches the caller's handlers. Because these are registered before the
 * new box's Start runs, the self-closing handler is added after them. Only a tap on the main
 * button destroys the box.
 */
using UnityEngine;

public class MessageBox : MonoBehaviour {
	public UIButton mainButton;
	public UIButton alternativeButton;
	public SpriteText messageSpriteText;
	
	/// <summary>
	/// Local position under the UI camera used by MakeSimpleMessage.
	/// </summary>
	static Vector3 standardPos = new Vector3(0, 10, 1.1f);
	// Use this for initialization
	void Start () {
		mainButton.AddInputDelegate(CloseMessageBox);
	}
	
	public static void MakeSimpleMessage(string pMessage, string pButtonText, EZInputDelegate buttonHandler) {
		if (buttonHandler != null) {
			// A null handler passes null, so the main button keeps only its closing tap.
			MakeMessage(standardPos, pMessage, pButtonText, false,string.Empty,new EZInputDelegate[]{buttonHandler}, null);
		} else {
			MakeMessage(standardPos, pMessage, pButtonText, false,string.Empty,null, null);
		}
	}
	
	public static void MakeMessage(Vector3 pPosition, string pMessage, string pMainButtonText, bool pHasAlternativeButton, string pAlternativeButtonText, EZInputDelegate[] pMainButtonHandlers, EZInputDelegate[] pAltButtonHandlers) {
		Object messageObject = Resources.Load("Message");
		// Each guard logs and returns before anything is instantiated, so no box appears and no
		// handlers are attached.
		if (messageObject == null) {
			Debug.Log("resource not fount to instantiate");
			return;	
		}
		
		if (UIManager.instance == null) {
			Debug.Log("UIManager.instance is null");
			return;	
		}
		
		if (UIManager.instance.uiCameras.Length < 1) {
			Debug.Log("UIManager uiCameras Array has no elements");
			return;	
		}
		
		GameObject msgGO = MonoBehaviour.Instantiate(messageObject) as GameObject;	
		MessageBox msgBox = msgGO.GetComponent<MessageBox>();
		msgBox.transform.parent = UIManager.instance.uiCameras[0].camera.transform;
		msgBox.transform.localPosition = pPosition; 
		msgBox.messageSpriteText.Text = Localization.GetText(pMessage);	
		msgBox.mainButton.Text = Localization.GetText(pMainButtonText);
		if (pMainButtonHandlers != null) {
			foreach(EZInputDelegate inDel in pMainButtonHandlers) {
				msgBox.mainButton.AddInputDelegate(inDel);	
			}
		}
		
		if (pHasAlternativeButton) {
			if (pAltButtonHandlers != null) {
				foreach (EZInputDelegate inDel in pAltButtonHandlers) {
					msgBox.alternativeButton.AddInputDelegate(inDel);
				}
			}
		}
		
		if (pHasAlternativeButton) {
			msgBox.alternativeButton.Text = Localization.GetText(pAlternativeButtonText);	
		} else {
			// Without an alternative button, its object is destroyed and the main button moves to
			// x = 0, keeping its height and depth.
			GameObject.Destroy(msgBox.alternativeButton.gameObject);
			msgBox.mainButton.transform.localPosition = new Vector3(0, msgBox.mainButton.transform.localPosition.y, msgBox.mainButton.transform.localPosition.z);
		}
	}
	
	public void CloseMessageBox(ref POINTER_INFO ptr) {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			Debug.LogWarning("dummy message closing: destroy all parts");
			Destroy(this.gameObject);
		}	
	}
}

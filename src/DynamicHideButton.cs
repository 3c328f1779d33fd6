using System;
using UnityEngine;

/// <summary>
/// Dynamic Hide Button. Hides a button which the current language is not yet translated. 
/// 
/// </summary>
public class DynamicHideButton : MonoBehaviour
{	
	public string textId;
	public UIScrollList list;
	public int removeID;
	
	void Start () 
	{
		try {
			// Drops the list item at removeID when textId's text is "notdisplay"; removeID must be
			// below the item count.
			if(textId!=null && "notdisplay".Equals(Localization.GetText(textId)) && list!=null && list.sceneItems.Length > removeID) 
			{
				// One shorter: with 4 items and removeID 1, items 0, 2 and 3 remain.
				GameObject[] res = new GameObject[list.sceneItems.Length - 1];
				int r = 0;
				for(int i=0; i<list.sceneItems.Length; i++) 
				{
					if(i != removeID) 
					{
						res[r] = list.sceneItems[i];
						r++;
					} else {
						Destroy(list.sceneItems[i].gameObject);
					}
				}
				list.sceneItems = res;
			} 
		}
		catch {}
	}
}

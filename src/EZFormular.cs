/*
 * A form that checks its fields and sends or handles their contents. Start records each field's
 * initial content as its default and hooks up the commit and cancel buttons. A tap on commit stops
 * at the first required field that is empty or still at its default and shows a message. Otherwise
 * it collects every field by name and either posts them to webServiceAdress or passes them to
 * HandleFormLocally, which a subclass may override. It then brings in the committed panel.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class EZFormular : MonoBehaviour
{
	/// <summary>
	/// [name]: The webservice address of the sendcontact script, which evaluates the data which is send here.
	/// </summary>
	public string webServiceAdress;
	public UIPanel committedTargetPanel;
	public UIPanel cancelTargetPanel;
	public FormField[] formFields;
	public UIButton commitButton;
	public UIButton cancelButton;
	public bool sendToWebService = true;
	
	[Serializable]
	public class FormField 
	{
		public bool isRequired;
		public string name;
		public SpriteText label;
		public UITextField uiField;
		
		private string defaultContent = string.Empty;
		
		public string DefaultContent 
		{
			get 
			{
				return defaultContent;
			}
			set
			{
				defaultContent = value;
			}
		}
	}
	
	protected virtual void Start()
	{
		if (commitButton != null)
		{
			commitButton.AddInputDelegate(HandleFormCommit);
		}
		else
		{
			Debug.LogError("Form has no Commit Button associated");
		}
		
		foreach (FormField f in formFields)
		{
			if (f.uiField != null)
			{
				// The initial content, such as a placeholder, counts as empty for required fields.
				f.DefaultContent = f.uiField.Content;
			}
		}
		
		// Cancel is only hooked up when it has a panel to show.
		if (cancelButton != null && cancelTargetPanel != null)
		{
			cancelButton.AddInputDelegate(CancelForm);
		}		
	}
	
	private void HandleFormCommit(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			WWWForm rawFormContent = new WWWForm();
			Dictionary<string, string> processedContent = new Dictionary<string, string>();
			
			foreach (FormField f in formFields)
			{
				if (f.uiField != null)
				{
					if (f.isRequired)
					{
						if (f.uiField.Content == string.Empty || f.uiField.Content == f.DefaultContent)
						{
							MakeMissingFieldMessage(f);
							// Nothing is sent and the panel stays when a required field is
							// missing.
							return;
						}
					}
					
					// Dictionary.Add throws on a duplicate key, so field names must be unique.
					processedContent.Add(f.name, f.uiField.Content);
					rawFormContent.AddField(f.name, f.uiField.Content);
				}
			}
			

			if (sendToWebService) {
				// The post is not awaited, and its response is not read before the panel switch
				// below.
				StartCoroutine(SendFormContent(rawFormContent));	
			} else {
				HandleFormLocally(processedContent);
			}
			
			if (committedTargetPanel != null)
			{
				UIPanelManager.instance.BringIn(committedTargetPanel);
			}			
		}
	}
	
	private void MakeMissingFieldMessage(FormField missingField)
	{
		Dictionary<string, string> parameter = new Dictionary<string, string>();
		// The field's label text replaces $[fieldname] in the localized message, so a required
		// field needs a label.
		parameter.Add("$[fieldname]", missingField.label.Text);
		MessageBox.MakeSimpleMessage(Localization.GetDynamicText(Localization.FIELD_MISSING, parameter), Localization.GetText(Localization.SMS_ERROR_OK), null);
	}
	
	/// <summary>
	/// Does nothing here; it is called only when sendToWebService is false.
	/// </summary>
	protected virtual void HandleFormLocally(Dictionary<string, string> formContent) 
	{
	}
	
	private IEnumerator SendFormContent(WWWForm formContent)
	{	
		WWW req = new WWW(webServiceAdress, formContent); 
		yield return req;
	}
	
	private void CancelForm(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			UIPanelManager.instance.BringIn(cancelTargetPanel);
		}
	}
}

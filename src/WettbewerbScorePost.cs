/*
 * Drives a contest entry form. Start refills fields from PlayerPrefs, then removes the email or
 * phone field by a stored country code. Submitting saves every field and sends the nickname and
 * contact detail to the highscore server.
 */
using UnityEngine;
using System.Collections.Generic;

public class WettbewerbScorePost : EZFormular {
	// Use this for initialization
	protected override void Start() {
		base.Start ();
		FillOutExisting();
		DisableContactFieldByLocation();
	}
	
	protected override void HandleFormLocally(Dictionary<string, string> formContent) {
		foreach (FormField ff in formFields) {
			if (ff != null && ff.uiField != null) {
				PlayerPrefs.SetString(ff.name+"Key", ff.uiField.Content);
			}
		}

        if (Score.hsServer == null) {
            Score.hsServer = new HighscoreServer();
        }
		
		
		// A "phone" entry picks phone mode; otherwise "email" is read, and "nickname" is always
		// needed.
		if (formContent.ContainsKey("phone")) {
			Statistics.Participate("PHONE");
			StartCoroutine(Score.hsServer.SetNickname(formContent["nickname"], string.Empty, formContent["phone"]));
		} else {
			Statistics.Participate("EMAIL");
			StartCoroutine(Score.hsServer.SetNickname(formContent["nickname"], formContent["email"], string.Empty));		
		}
	}
	
	private void DisableContactFieldByLocation() {
		string disableField = string.Empty;
		Debug.LogWarning("Vergleiche country code aus playerprefs mit CH");
		// A missing code defaults to "xx", so only "CH" hides email.
		if (PlayerPrefs.GetString("countryCodeKey", "xx").Equals("CH")) {
			disableField = "email";	
		} else {
			disableField = "phone";	
		}
		
		foreach (FormField ff in formFields) {
			if (ff.name == disableField) {
				Destroy(ff.uiField.gameObject);
				Destroy(ff.label.gameObject);	
			}	
		}	
	}
	
	private void FillOutExisting() {
		foreach (FormField ff in formFields) {
			string value = PlayerPrefs.GetString(ff.name+"Key", string.Empty);
			int outIndex = 0;
			try {
				// Exceptions are swallowed, so one bad field does not stop the rest from being
				// filled.
				ff.uiField.SetInputText(value, ref outIndex);
			} catch {}
		}	
	}
}

/*
 * Turns text keys into display strings through one static lookup table. On Start it walks the UI
 * under its GameObject, including inactive children, plus an extra list of labels, and swaps each
 * label's text and each web button's URL for the table entry. Text that is not in the table stays
 * as it was, and a warning is logged. Other classes call GetText or GetDynamicText directly, and
 * GetDynamicText also fills $[name] placeholders from a map the caller supplies. The chosen
 * language is kept in a static field, but neither lookup method reads it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class Localization : MonoBehaviour {
	/// <summary>
	/// Labels outside this object's hierarchy that still need translating; a label that is also a
	/// child here is looked up twice, and the second lookup of already translated text usually
	/// misses and only logs a warning.
	/// </summary>
	public SpriteText[] extraLocalizedSpriteTexts;
	/// <summary>
	/// Starts as English and changes only through CurrentLanguage; FindUserPreferredLanguage does
	/// not set it.
	/// </summary>
	private static Language currentLanguage = Language.en;
	/// <summary>
	/// Key constants let callers name table entries without repeating literals; they are not
	/// readonly, so any code can point them at another key.
	/// </summary>
	public static string DONATION_TEXT1 = "DONATION_TEXT1";
	public static string DONATION_TEXT2 = "DONATION_TEXT2";
	public static string DONATION_AMOUNT1 = "DONATION_AMOUNT1";
	public static string DONATION_AMOUNT2 = "DONATION_AMOUNT2";
	public static string DONATION_SMS_NUMBER1 = "DONATION_SMS_NUMBER1";
	public static string DONATION_SMS_NUMBER2 = "DONATION_SMS_NUMBER2";
	public static string DONATION_SMS_TEXT1 = "DONATION_SMS_TEXT1";
	public static string DONATION_SMS_TEXT2 = "DONATION_SMS_TEXT2";
	public static string DONATION_WEB_URL1 = "DONATION_WEB_URL1";
	public static string DONATION_WEB_URL2 = "DONATION_WEB_URL2";
	
	public static string SMS_ERROR_TEXT = "SMS_ERROR_TEXT";
	public static string SMS_ERROR_OK = "SMS_ERROR_OK";
	public static string FIELD_MISSING = "FIELD_MISSING";
	
	public static string TWITTER_FOLLOW_URL = "TWITTER_FOLLOW_URL";
	public static string FACEBOOK_LIKE_URL = "FACEBOOK_LIKE_URL";
	
	/// <summary>
	/// Here the field names and keys differ: DYNAMIC_BUTTON1 resolves through GetText to the
	/// "BUTTON_AMANZIVISION" entry, whose text is "Aquaview".
	/// </summary>
	public static string DYNAMIC_BUTTON1 = "BUTTON_AMANZIVISION";
	public static string DYNAMIC_BUTTON2 = "BUTTON_MYMELRABEX";
	public static string DYNAMIC_BUTTON3 = "BUTTON_MELRABEX";
	public static string DYNAMIC_BUTTON4 = "SPONSOR_BUTTON";
	public static string VALRENEX_IMG_BUTTON = "BUTTON_AMANZIVISION_IMG";
	public static string DORVIRIO_IMG_BUTTON = "BUTTON_MELRABEX_IMG";
	
	public static string SCORE_BADGE_BAD = "SCORESCREEN_BAD";
	public static string SCORE_BADGE_OKAY = "SCORESCREEN_MIDDLE";
	public static string SCORE_BADGE_AWESOME = "SCORESCREEN_AWESOME";

	/// <summary>
	/// One flat key-to-text table with no per-language split. It is public, static and mutable, so
	/// any change at run time affects every later lookup. Values such as "true" or "notdisplay" are
	/// returned like any other text, and an empty value counts as found.
	/// </summary>
	public static Dictionary<string, string> textLookup = new Dictionary<string,string>(){
		{"LANGUAGE_NAME_SHORT","EN"},
		{"LANGUAGE_NAME","English"},
		{"SPAETER","Spaeter"},
		{"BACK","Zur??ck"},
		{"NEXT","Weiter"},
		{"PRESS_BUTTON","Bildschirm ber??hren"},
		{"SETTINGS","Einstellungen"},
		{"BUTTON_SOUND_ON","Musik AN"},
		{"BUTTON_SOUND_OFF","Musik AUS"},
		{"BUTTON_SFX_ON","Effekte AN"},
		{"BUTTON_SFX_OFF","Effekte AUS"},
		{"BUTTON_CREDITS","Credits"},
		{"CREDITS","credis hola credis hola credis hola credis hola credis hola credis hola credis hola credis hola"},
		{"MENU_MALARIA","Info"},			
		{"MALARIA_TEXT","Brightway Aid ist ein christlich-humanitaeres Hilfswerk. Im Mittelpunkt der Arbeit steht die Unterstuetzung von Kindern, Familien und ihrem Umfeld im Kampf gegen Armut und Ungerechtigkeit. Brightway Aid leistet langfristige Entwicklungszusammenarbeit, Not- und Katastrophenhilfe sowie entwicklungspolitische Aufklaerungsarbeit. Etwa solange sollte der Text zu Malaria sein..."},
		{"MALARIA_TEXT_SHORT","Jedes Jahr werden XY Kinder mit Malaria infiziert. Das koennte mit Moskitonetzen verhindert werden. Hilf mit und spende ein lebensrettendes Netz!"},
		{"BUTTON_SPENDEN","Spenden"},
		{"BUTTON_MELRABEX_MAIN","BrightwayAid"},
		{"BUTTON_AMANZIVISION_IMG","true"},
		{"BUTTON_MELRABEX_IMG","true"},
		{"BUTTON_AMANZIVISION","Aquaview"},
		{"BUTTON_AMANZIVISION_URL","http://www.aquaview.example/"},
		{"BUTTON_MYMELRABEX","My Brightway Aid"},
		{"BUTTON_MYMELRABEX_URL","http://itunes.apple.com/ch/app/mybrightwayaid/idYOUR_APP_ID"},
		{"BUTTON_MELRABEX","Brightway Aid"},
		{"BUTTON_MELRABEX_URL","http://www.brightway-aid.example"},
		{"MENU_WETTBEWERB_INFO","Info"},
		{"BUTTON_GAME","Game"},
		{"JOIN_THE_FIGHT","Hilf im Kampf gegen Malaria:\nZerdr??cke die M??cke!"},
		{"MENU_SPIEL STARTEN","Spielen!"},
		{"BUTTON_HISCORE","Highscore"},
		{"WETTBEWERB_INFO_TEXT",""},
		{"HIGHSCORE_TEXT_RANKING","Dein momentaner Rang"},	
		{"RESUME","Weiter"},
		{"RESTART","Neu starten"},
		{"MAIN MENU","Hauptmen??"},
		{"LOAD","Laden..."},		
		{"SCORESCORE","Score"},
		{"SCORESCREEN_BAD","Moskito-Kuschler"},
		{"SCORESCREEN_MIDDLE","Moskito-J??ger"},
		{"SCORESCREEN_AWESOME","MOSKINATOR"},
		{"SCORESCREEN_PARTICIPATE","Mach mit beim Wettbwerb und gewinne tolle Preise!"},
		{"BUTTON_WETTBEWERB","Wettbewerb"},	
		{"WETTBEWERB_NICK","Nickname"},
		{"WETTBEWERB_EMAIL","E-Mail Adresse"},
		{"WETTBEWERB_TEL","Handynummer"},
		{"WETTBEWERB_PREISE","Zu gewinnen gibt es f??r die Pl??tze 1.-3. xyz. Unter allen Teilnehmern wird zudem ein xyz verlos. Mit freundlicher Unterst??tzung von XY. Mach mit!\nTeilnahmeschluss ist der xyz"},
		{"WETTBERWERB_LEGAL TEXT", ""},
		{"WETTBEWERB_LEGALTEXT_IOS", ""},
		{"WETTBEWERB_PARTICIPATE_SEND","Absenden"},
		{"WETTBEWERB_THANKS","Danke f??rs Mitmachen"},	
		{"WETTBEWERB_TEL_WRONG","Bitte gib eine g??ltige Handynummer ein."},
		{"NO_NICK_TEXT","Bitte gib einen Nicknamen ein, der bei deiner Punktzahl angezeigt werden soll."},
		{"NICK_BESETZT","Dieser Nickname ist schon vergeben. Versuch es mit einem anderen."},
		{"NO_CONNECTION_EMAIL_TEXT","Keine Verbindung! Stelle sicher, dass du mit dem Internet verbunden bist, um diese Aktion auszuf??hren."},
		{"NO_CONNECTION_TRYAGAIN_TEXT","Erneut versuchen"},
		{"SCORE_NEW HIGHSCORE","Neuer Rekord!"},
		{"SCORE_MOSQUITOS","Moskitos"},
		{"SCORE","Punkte"},
		{"SCORE_SUBTOTAL","Neu Total"},	
		{"WETTBEWERB_CONGRATS_TEL","Handynummer"},
		/*Social Networking*/
		{"FACEBOOK_TEXT_TITLE","{*actor*} hat Bye Bye Mosquito von BrightwayAid gespielt!"},
		{"FACEBOOK_TEXT","{*actor*} hat soeben $[score] Punkte in Bye Bye Mosquito erzielt! Kannst du den Rekord schlagen? "},
		{"TWITTER_TEXT","Ich habe soeben $[score] Punkte in Bye Bye Mosquito erzielt! "},
		{"TWITTER_FOLLOW_URL","http://twitter.com/brightway_aid"},
		{"FACEBOOK_LIKE_URL","http://m.brightway-aid.example/index.php?id=1274"},
		/* Donation Menus */
		{"DONATION_TEXT1","Netz spenden"},
		{"DONATION_TEXT2","Netz Abo"},
		{"DONATION_AMOUNT1","5"},
		{"DONATION_AMOUNT2","10"},
		{"STAGE_COMPLETE","Geschafft ???"},
		{"SPONSOR_BUTTON","Unser Sponsor"},
		{"SPONSOR_SHORT","Mit freundlicher Unterst??tzung von XY"},
		{"SPONSOR_INFO","XY ist ein Unternehmen und stellt sich hier kurz vor ??? "},
		{"BUTTON_HILFE","Hilfe"},
		{"FIELD_MISSING","Feld $[fieldname] ist nicht korrekt ausgef??llt"},
		/* Misc  */
		{"DONATION_SMS_NUMBER1","123"},
		{"DONATION_SMS_NUMBER2","notdisplay"},
		{"DONATION_SMS_TEXT1","Netz"},
		{"DONATION_SMS_TEXT2","notdisplay"},
		{"DL_FILE_SPONSOR","http://downloads.example/moskito/test_images/SponsorBild.png"},
		{"SPONSOR_URL","http://www.example.com"},
		{"SPONSOR_WEB_BUTTON","xy im web"},
		{"DONATION_WEB_URL1","http://m.brightway-aid.example/donate"},
		{"DONATION_WEB_URL2","notdisplay"},
		{"SMS_ERROR_TEXT","Sende eine SMS $[text] an $[number]. Besten Dank!"},
		{"SMS_ERROR_OK","OK"},
		{"MALARIAINFO_WEB_BUTTON","notdisplay"},
		{"MALARIAINFO_URL","http://www.youtube.com/watch?v=oavMtUWDBTM"}
	};
	
	
	// Use this for initialization	
	void Start () {
		// The labels must still hold their keys when this runs; a second call would look up text
		// that is already translated.
		UpdateUITexts();
		// Sets the global time scale back to normal speed, which affects every object in the
		// scene.
		Time.timeScale = 1f;
	}
	
	/// <summary>
	/// Only German, French and Spanish are recognized, so Italian and every other system language
	/// fall back to English, even though the enum has an it entry.
	/// </summary>
	public static Language FindUserPreferredLanguage() {
		if (Application.systemLanguage == SystemLanguage.German) {
			return Language.de;
		} else if (Application.systemLanguage == SystemLanguage.French) {
			return Language.fr;	
		} else if (Application.systemLanguage == SystemLanguage.Spanish) {
			return Language.es;	
		} else {
			return Language.en;
		}
	}
	
	public void UpdateUITexts() {	
		// Passing true includes inactive children, so labels on hidden panels are translated now
		// instead of showing keys later.
		SpriteText[] foundSpriteTexts = gameObject.GetComponentsInChildren<SpriteText>(true);
		foreach (SpriteText t in foundSpriteTexts) {
			if (t != null) {
				// The label's current text serves as the key: a label holding "NEXT" becomes
				// "Weiter".
				t.Text = GetText(t.Text);
			}
		}
		foreach (SpriteText t in extraLocalizedSpriteTexts) {
			if (t != null) {
					t.Text = GetText(t.Text);		
			}
		}
		
		UIBtnWWW[] foundUiBtnWWWs = gameObject.GetComponentsInChildren<UIBtnWWW>(true);
		foreach (UIBtnWWW b in foundUiBtnWWWs) {
			if (b != null) {
				b.URL = GetText(b.URL);
			}
		}
	}
	
	public static string GetText(string keyText) {
		// Only the lookup uses the trimmed key; on a miss the original string comes back with its
		// spaces intact.
		string cleanedText = keyText.Trim() ;
		if (textLookup.ContainsKey(cleanedText)) {
			return textLookup[cleanedText];
		} else {
			Debug.LogWarning("Dictionary does not contain value for key: "+keyText);	
			return keyText;
		}
	}

	// each key of dict (e.g. $[score]) is replaced by its value
	public static string GetDynamicText(string keyText, Dictionary<string,string> dict) {
		// Example: TWITTER_TEXT with {"$[score]": "120"} yields "Ich habe soeben 120 Punkte in Bye
		// Bye Mosquito erzielt! ". Placeholders missing from dict stay in the text, and on a miss
		// the key comes back with no replacement.
		string cleanedText = keyText.Trim() ;
		if (textLookup.ContainsKey(cleanedText)) {
			string retText = textLookup[cleanedText];
			foreach (string key in dict.Keys) {
				// Replacements run one after another on the result, so a value that contains
				// another key's placeholder can be replaced again by a later pass.
				retText = retText.Replace(key, dict[key]);
			}
			return retText;
		} else {
			Debug.LogWarning("Dictionary does not contain value for key: "+keyText);	
			return keyText;
		}
	}
	
	/// <summary>
	/// Setting this neither reloads the table nor calls UpdateUITexts, so visible labels keep their
	/// text.
	/// </summary>
	public static Language CurrentLanguage {
		get {
			return currentLanguage;	
		}
		set {
			currentLanguage = value;
		}
	}
}

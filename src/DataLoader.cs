/*
 * Checks for newer campaign data and localized text at startup, downloads the images that text
 * names, and saves the result for the next run. Start chooses the text type, loads the stored
 * text, and keeps this object alive across scene loads. It then runs the chain GetCampaign,
 * GotCampaign, GetLanguageFile, GotLanguageFile, CacheImages, FileCached and FinalizeDataUpdate.
 * The steps share loadAllData, gotNewText, textFileDictionary and fileCache, and every failing
 * step jumps straight to FinalizeDataUpdate(false). Separately, WaitAndLoad switches to the next
 * scene after 4.5 seconds, and FinalizeDataUpdate only switches if that has not happened yet.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FenveNor.Social;
using FenveNor.Util;
using JsonFx;
using JsonFx.Json;

public class DataLoader : MonoBehaviour
{
    /// <summary>
    /// Text type codes posted as "textType" to the language service; Start only ever picks the two
    /// Android values.
    /// </summary>
    const int langTypeiosSMS = 1;
	const int langTypeiosNoSMS = 2;
	const int langTypeAndroidSMS = 3;
	const int langTypeAndroidNoSMS = 4;
	const int langTypeWeb = 5;
	
	/// <summary>
	/// Posted as "product" with both the campaign request and the language request.
	/// </summary>
	private const string PRODUCT_NAME = "moskito";
	
	const string campaingURL = "https://campaign-data.example/api/campaign.php";
	const string languageURL = "https://campaign-data.example/api/localized_text.php";
	
	// necessary data
	string countryCode;
	string campaignID;
	string campaignName;
	string campaignInfoVersion;
	string dataTimestamp;

	/// <summary>
	/// Holds the string entries of a downloaded language response, or Localization.textLookup when
	/// the stored text is reused; CacheImages reads its DL_FILE entries.
	/// </summary>
	Dictionary<string, string> textFileDictionary = null;
	string textfileContent;
	/// <summary>
	/// Set when a stored value differs from the current one; it forces a full text download, clears
	/// the file cache and re-downloads every DL_FILE image.
	/// </summary>
	bool loadAllData;
	bool loadImages;
	bool gotNewText;
	/// <summary>
	/// Set by WaitAndLoad so FinalizeDataUpdate does not start a second LoadLevelAsync.
	/// </summary>
	bool levelSwitchStarted;
	FileCache fileCache;
	int languageType;
	
    void Start()
    {
        // Whether SMS can be sent decides between text type 3 and 4.
        if (Sms.canSendMessage())
		{
			languageType = langTypeAndroidSMS;
		}
		else
		{
			languageType = langTypeAndroidNoSMS;
		}

        Localization.CurrentLanguage = Localization.FindUserPreferredLanguage();
        Debug.Log("Set Current language to: " + Localization.FindUserPreferredLanguage());
		
		// Fills the lookup from the stored text file, so text is available before any download
		// finishes.
		TextStorage.PopulateLookupFromFile();
		
        // The download chain can outlive the scene switch in WaitAndLoad; FinalizeDataUpdate
        // destroys this object when the chain ends.
        DontDestroyOnLoad(this.gameObject);
		GetData();
        StartCoroutine(WaitAndLoad());
    }
	
	IEnumerator WaitAndLoad ()
	{
		print("wait for switch level");
		// The delay is fixed and does not wait for the downloads.
		yield return new WaitForSeconds(4.5f);
		print("switch now");
		levelSwitchStarted = true;
		Application.LoadLevelAsync (Application.loadedLevel + 1);
	}

	public void GetData()
	{	
		// GetString returns an empty string when nothing was saved, so a first run or a changed
		// language sets loadAllData.
		string lang = PlayerPrefs.GetString("currentDownloadedLanguageCodeKey");
		if (!lang.Equals(Localization.CurrentLanguage.ToString())) 
		{
			Debug.Log ("language changed");
			loadAllData = true;
		}
		
		print("GetData()");
		StartCoroutine(GetCampaign());
		print("GetCampaign() called");

	}
	
	
	void GotCampaign(bool success)
	{
		print("GotCampaign()");
		if (success)
		{
			StartCoroutine(GetLanguageFile());
		} 
		else 
		{
			FinalizeDataUpdate(false);
		}
	}
	
	void GotLanguageFile(bool success) {
		print("GotLanguageFile()");
		if (success)
		{
			print ("gotLanguage() success");
			// With new text, textFileDictionary already holds the downloaded strings; it is null
			// only when the timestamp matched, and then the stored lookup is used instead.
			if (gotNewText || loadAllData)
			{
				print ("gotLanguage() gotNewText");
				if (textFileDictionary == null) // has changed in the meantime .. must reload field 
				{
					Debug.Log("PopulateLookupFromFile gotLanguage no text");
					TextStorage.PopulateLookupFromFile();
					textFileDictionary = Localization.textLookup;
				}
			}
			else
			{
				// No new text: the image URLs come from the stored text, read again into the
				// lookup.
				print ("gotLanguage() now new text");
				
				Debug.Log("PopulateLookupFromFile gotLanguage no new text");
				TextStorage.PopulateLookupFromFile();
				textFileDictionary = Localization.textLookup;
			}
			// Both branches leave textFileDictionary set, because CacheImages reads its Count and
			// entries.
			CacheImages();
		}
		else
		{
			print ("gotLanguage() gotText not successfull");
			FinalizeDataUpdate(false);
		}
	}
	
	private void FinalizeDataUpdate(bool success)
	{
		print ("FinalizeDataUpdate()");
		if (success)
		{
			if (gotNewText)
			{
				print ("got new text");
                // The same timestamp is saved under both keys: GetLanguageFile sends
                // TEXT_DATE_TIMESTAMP, and GetCampaign checks dataTimestampKey for "0".
                PlayerPrefs.SetString("TEXT_DATE_TIMESTAMP", textFileDictionary["timestamp"].ToString());
				PlayerPrefs.SetString("dataTimestampKey", textFileDictionary["timestamp"].ToString());
                TextStorage.SaveNewTextContentToFile(textfileContent);
                Debug.Log("populate from dl text: " + textFileDictionary + " " + textFileDictionary.Count);
                TextStorage.PopulateLookupFromJSONDict(textFileDictionary);
			}
			// The clear runs before the merge of this run's downloads.
			if (loadAllData)
			{
				print ("clear cache");
				if (fileCache != null)
				{
					fileCache.ClearCache();
				}
			}
			
			if (fileCache != null)
			{
				fileCache.MergeTemporaryCache();
			}
			
			// These values are compared against the server's values in GetCampaign and GetData on
			// the next run.
			PlayerPrefs.SetString("countryCodeKey", countryCode);
			PlayerPrefs.SetString("campaignIDKey", campaignID);
			PlayerPrefs.SetString("campaignNameKey", campaignName);
			PlayerPrefs.SetString("campaignInfoVersionKey", campaignInfoVersion);
			PlayerPrefs.SetString("currentDownloadedLanguageCodeKey", Localization.CurrentLanguage.ToString());
			print ("updated all files");
			
		}
		else
		{
			Debug.Log("PopulateLookupFromFile gotLanguage finalize no success");
			// On failure the lookup goes back to the stored text file, so downloaded strings are
			// not used.
			TextStorage.PopulateLookupFromFile();
			
			print("error updaing data, delete all");
			if (fileCache != null)
			{
				fileCache.ClearTemporaryCache();
			}
		}
		// Switches level only if WaitAndLoad has not already started the switch.
		if (Application.loadedLevel == 0 && !levelSwitchStarted)
		{
			Application.LoadLevelAsync(Application.loadedLevel + 1);
		}
		// Ends the object kept alive by DontDestroyOnLoad in Start.
		Destroy(this.gameObject);
		
	}
	
	IEnumerator GetCampaign()
	{
		print("Populate Lookup from existing/old text file");

		print ("GetCampaign()");
		
		// Stays false unless the request has no error and "success" is the string "true".
		bool result = false;	
		
		WWWForm form = new WWWForm();
		form.AddField("product", PRODUCT_NAME);

		
		WWW req = new WWW(campaingURL, form); 
		print ("GetCampaign() yield");
		yield return req;
		print ("GetCampaign() yield done");
		if (req.error == null)
		{
			string response = req.text;
			
			Debug.Log("campaign data: " + response);
			
			JsonReader jsonReader = new JsonReader(response);
			Dictionary<string, object> json = (Dictionary<string, object>) jsonReader.Deserialize();
			
			string success = (string) json["success"] ;
			if ("true".Equals(success)) 
			{
				// "0" is the default, meaning no text timestamp was ever saved.
				String storedTimestamp = PlayerPrefs.GetString("dataTimestampKey", "0");
				if (storedTimestamp.Equals("0"))
				{
					loadAllData = true;
				}
				
				countryCode = (string) json["countryCode"] ;
				
				// The defaults "XX", "-1" and "" act as "nothing stored". For example, a stored
				// "XX" against a returned "DE" sets loadAllData.
				String storedCountryCode = PlayerPrefs.GetString("countryCodeKey", "XX");
				if (!storedCountryCode.Equals(countryCode))
				{
					loadAllData = true;
				}
				
				campaignID = (string) json["campaignId"] ;
				String storedCampaignID = PlayerPrefs.GetString("campaignIDKey", "-1");
				if (!storedCampaignID.Equals(campaignID))
				{
					loadAllData = true;
				}
				
				campaignName = (string) json["campaignName"] ;
				String storedCampaignName = PlayerPrefs.GetString("campaignNameKey", "");
				if (!storedCampaignName.Equals(campaignName))
				{
					loadAllData = true;
				}
				
				campaignInfoVersion = (string) json["campaignInfoVersion"];
				String storedCampainInfoVersion = PlayerPrefs.GetString("campaignInfoVersionKey", "-1");
				if (!storedCampainInfoVersion.Equals(campaignInfoVersion))
				{
					loadAllData = true;
				}
				result = true;
			}
		}
		
		GotCampaign(result);
	}
	
	IEnumerator GetLanguageFile()
	{
		print ("GetLanguageFile()");
		
		// Resetting the stored timestamp to "0" makes the server's timestamp differ below, so the
		// whole text is treated as new.
		if (loadAllData)
		{
			PlayerPrefs.SetString("TEXT_DATE_TIMESTAMP", "0");
		}
		
		string curTimestamp = PlayerPrefs.GetString("TEXT_DATE_TIMESTAMP", "0");
		
		WWWForm f = new WWWForm();
		
		f.AddField("language", Localization.CurrentLanguage.ToString());
		f.AddField("product", PRODUCT_NAME);
		f.AddField("timestamp", curTimestamp);
		f.AddField("campaignId", campaignID); 
		// 3 or 4, as chosen in Start.
		f.AddField("textType", languageType);
		
		
		print("languageparams: " + Localization.CurrentLanguage.ToString() + " moskito" + " curTimestamp: " + curTimestamp + " campaignID: " + campaignID + " languageType: " + languageType);
		WWW w = new WWW(languageURL, f);
		yield return w;
	
		
		bool success = false;
		print ("yielded getLanguageFile");
		if (w.error == null)
		{
			print ("getLanguageFile no error");
			textfileContent = w.text;
			JsonReader reader = new JsonReader(textfileContent);
			Debug.Log("getLanguageFile content: " + textfileContent);
			Dictionary<string, object> json = (Dictionary<string, object>) reader.Deserialize();
			// ToString is used because the timestamp may not deserialize as a string.
			dataTimestamp = json["timestamp"].ToString();
			
			
			Debug.Log("curTimestamp: " + curTimestamp + " dataTimestamp: " + dataTimestamp);
			
			// For example, a stored "1400" and a returned "1500" mean new text, and images are
			// loaded again.
			if (!curTimestamp.Equals(dataTimestamp))
			{
				Debug.Log("using new text file");
				gotNewText = true;
				loadImages = true;
				// Only string values are copied; entries of any other JSON type are dropped.
				textFileDictionary = new Dictionary<string, string>(json.Count);
				foreach (KeyValuePair<string, object> kvp in json) 
				{
					if (kvp.Value is string)
					{
						textFileDictionary.Add(kvp.Key, (string) kvp.Value);
					}
					
				}
			}
			else
			{
				Debug.Log("not using new text file");
				// Null tells GotLanguageFile to take the stored lookup instead.
				textFileDictionary = null;
				gotNewText = false;
			}
			
			success = true;
		}
		else 
		{
			print ("getLanguage() got error: " + w.error);
		}
		GotLanguageFile(success);
	}
	
	
	/// <summary>
	/// Raised by FileCache when CacheFilesTemporary ends; its success flag decides how the update
	/// is finalized.
	/// </summary>
	private void FileCached(object sender, FilesCachedEventArgs args) {
		print ("fileCached(): " + args.urls.Length);
		FinalizeDataUpdate(args.success);
	}
	
	private void CacheImages()
	{
		Debug.Log ("CacheImages()");
		
		// first make a unique list so that dl_file_sponsor and _menu dont download the same image twice..
		List<string> imagesToCacheFromSlotMachine = new List<string> ();
		
		// The new FileCache is kept in the field, so FinalizeDataUpdate can merge, clear or drop
		// its temporary files.
		fileCache = new FileCache();

		Debug.Log("Cache Images textFileDictionary: " + textFileDictionary);
		Debug.Log("Cache Images textFileDictionary count: " + textFileDictionary.Count);
		foreach (KeyValuePair<string, string> entry in textFileDictionary) 
		{
			if (entry.Key.StartsWith("DL_FILE"))
			{
				// Every DL_FILE URL is downloaded under loadAllData, otherwise only uncached ones.
				// "notdisplay" values are skipped, and a URL used by two keys is added once.
				if ((loadAllData || !fileCache.IsFileCached(entry.Value.ToString())) 
						    && !"notdisplay".Equals(entry.Value) 
						    && !imagesToCacheFromSlotMachine.Contains(entry.Value))
				{
					imagesToCacheFromSlotMachine.Add(entry.Value);
				}			
			}
		}
	
		// The handler is attached before the coroutine starts, because the coroutine runs
		// synchronously up to its first yield and may report completion there, for example with an
		// empty list.
		fileCache.filesCachedEvent += new EventHandler<FilesCachedEventArgs>(FileCached);
		string[] dynamicURLsArray = imagesToCacheFromSlotMachine.ToArray();
		print ("urlList: " + imagesToCacheFromSlotMachine);
		print ("urlArray: " + dynamicURLsArray);
		StartCoroutine(fileCache.CacheFilesTemporary(dynamicURLsArray, this));
	}
}

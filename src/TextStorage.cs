using System.Collections.Generic;
using System.IO;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Keeps the downloaded language file as one JSON file under persistentDataPath and copies its
/// texts into Localization.textLookup.
/// </summary>
public static class TextStorage
{
    private const string TEXT_FILE_NAME = "localized_text.json";

    private static string TextFilePath
    {
        get { return Path.Combine(Application.persistentDataPath, TEXT_FILE_NAME); }
    }

    /// <summary>
    /// Copies the stored file's string values into the lookup; keys the file lacks keep their
    /// built-in text. Without a file nothing changes.
    /// </summary>
    public static void PopulateLookupFromFile()
    {
        if (!File.Exists(TextFilePath))
        {
            Debug.Log("no stored text file");
            return;
        }

        JsonReader reader = new JsonReader(File.ReadAllText(TextFilePath));
        Dictionary<string, object> json = (Dictionary<string, object>) reader.Deserialize();
        foreach (KeyValuePair<string, object> kvp in json)
        {
            if (kvp.Value is string)
                Localization.textLookup[kvp.Key] = (string) kvp.Value;
        }
    }

    public static void SaveNewTextContentToFile(string content)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(TextFilePath, content);
    }

    public static void PopulateLookupFromJSONDict(Dictionary<string, string> dict)
    {
        foreach (KeyValuePair<string, string> kvp in dict)
            Localization.textLookup[kvp.Key] = kvp.Value;
    }
}

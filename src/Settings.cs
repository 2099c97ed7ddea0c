/*
 * Keeps user preferences in a lazily created singleton that is stored as JSON through SavedData
 * under one key. Load replaces the singleton with the stored copy, or with defaults when nothing
 * is stored or the data fails to parse, so references taken before Load keep the old object.
 */
using System;
using System.Resources;
using JsonFx.Json;
using UnityEngine;

// Saving JSON Object, see:
// http://answers.unity3d.com/questions/15995/save-object-or-class-in-javascript.html

public class Settings
{
	private const string _key = "Settings";

	private static Settings _instance;
	
    /// <summary>
    /// Defaults to 0, the Red code in SplatterColors.
    /// </summary>
    public int splatterColor;
    public bool soundFxOn = true;
    public bool musicOn = true;
	public bool vibrationOn = true;
	public QualityLevel qualityLevel = QualityLevel.High;
    public string language = string.Empty;
    
    public Settings()
    {
    }

    public void Load()
    {
        SavedData savedData;        

        savedData = SavedData.Load(_key);
        if(savedData != null)
        {
            try
            {
                _instance = JsonReader.Deserialize<Settings>(savedData.decryptedData);
            }
            catch(Exception ex)
            {
                Debug.Log(ex);
                _instance = new Settings();
            }
        }
        else
        {
            _instance = new Settings();
        }
    }

    public void Save()
    {
        SavedData.Save(this, _key);
    }
	
	/// <summary>
	/// Replaces the singleton with defaults and saves them at once, overwriting what was stored.
	/// </summary>
	public void Reset()
	{
		_instance = new Settings();
		
		_instance.Save();
	}
	
	public static Settings instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new Settings();
			}
			
			return _instance;
		}
	}
}

using JsonFx.Json;
using UnityEngine;

// Game data kept as JSON in PlayerPrefs under its key.
public class SavedData
{
    public string decryptedData;

    // Null when nothing is saved under the key.
    public static SavedData Load(string key)
    {
        if (!PlayerPrefs.HasKey(key))
            return null;

        SavedData savedData = new SavedData();
        savedData.decryptedData = PlayerPrefs.GetString(key);
        return savedData;
    }

    public static void Save(object data, string key)
    {
        PlayerPrefs.SetString(key, JsonWriter.Serialize(data, new DateTimeConverter()));
    }
}

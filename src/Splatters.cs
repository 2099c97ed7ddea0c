/*
 * Load, Save and Reset work on the shared record reached through instance, not on the object they
 * are called on, so any Splatters object can be used to call them. A save that is missing or that
 * JsonFx cannot read gives a fresh record with only red unlocked.
 */
using System;
using JsonFx.Json;
using UnityEngine;

// Which splatter colours the player has unlocked; red is there from the start.
public class Splatters
{
    private const string _key = "Splatters";

    private static Splatters _instance;

    /// <summary>
    /// One slot per colour, indexed by the SplatterColors values.
    /// </summary>
    public bool[] unlocked = new bool[SplatterColors.nrOfSplatterColors];

    public Splatters()
    {
        unlocked[SplatterColors.Red] = true;
    }

    public void Load()
    {
        SavedData savedData = SavedData.Load(_key);
        if (savedData != null)
        {
            try
            {
                _instance = JsonReader.Deserialize<Splatters>(savedData.decryptedData);
            }
            catch (Exception exception)
            {
                Debug.Log(exception);
                _instance = new Splatters();
            }
        }
        else
        {
            _instance = new Splatters();
        }
    }

    public void Save()
    {
        SavedData.Save(_instance, _key);
    }

    public void Reset()
    {
        _instance = new Splatters();
    }

    public static Splatters instance
    {
        get
        {
            // Created with red unlocked if nothing has loaded yet. Load and Reset replace it, so a
            // reference taken earlier still points at the old record.
            if (_instance == null)
                _instance = new Splatters();
            return _instance;
        }
    }
}

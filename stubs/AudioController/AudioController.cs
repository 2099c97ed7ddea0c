// Stand-in for the audio toolkit's AudioController (a sound device): categories and items read from
// AudioItems.txt beside it, volumes, and play, pause and music calls. Playing prints what plays and at
// what volume; no sound is made.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class AudioSubItem
{
    public AudioClip Clip;
}

public class AudioItem
{
    public string category;
    public AudioSubItem[] subItems = { new AudioSubItem() };
}

public class AudioObject
{
    public float pitch = 1f;
    public float volume = 1f;
}

public class AudioController
{
    private static readonly Dictionary<string, AudioItem> _items = new Dictionary<string, AudioItem>();
    private static readonly Dictionary<string, float> _categoryVolumes = new Dictionary<string, float>();
    private static bool _musicEnabled = true;

    static AudioController()
    {
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "AudioItems.txt")).Where(l => !l.StartsWith("#")))
        {
            string[] parts = line.Split(':');
            _categoryVolumes[parts[0]] = 1f;
            foreach (string name in parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                _items[name] = new AudioItem { category = parts[0] };
            }
        }
    }

    public static AudioItem GetAudioItem(string itemName)
    {
        AudioItem item;
        return _items.TryGetValue(itemName, out item) ? item : null;
    }

    public static void SetCategoryVolume(string category, float volume)
    {
        _categoryVolumes[category] = volume;
        Debug.Log("AudioController: category " + category + " volume " + volume);
    }

    public static void EnableMusic(bool enabled)
    {
        _musicEnabled = enabled;
        Debug.Log("AudioController: music " + (enabled ? "enabled" : "disabled"));
    }

    public static AudioObject Play(string audioId, float volume = 1f, float delay = 0f)
    {
        AudioItem item = GetAudioItem(audioId);
        if (item == null)
        {
            Debug.Log("AudioController: no audio item " + audioId);
            return null;
        }
        AudioClip clip = item.subItems[0].Clip;
        Debug.Log("AudioController: play " + audioId + " (clip " + (clip != null ? clip.name : "none") + ") at volume "
            + volume * _categoryVolumes[item.category] + (delay > 0 ? " after " + delay + " s" : ""));
        // Setting pitch or volume on the returned object changes nothing here, whereas the
        // toolkit's AudioObject applies them to the sound that is playing.
        return new AudioObject { volume = volume };
    }

    public static void PlayMusic(string audioId, float volume, float delay)
    {
        if (_musicEnabled) Play(audioId, volume, delay);
    }

    /// <summary>
    /// The fade times are ignored here; the audio toolkit fades over them.
    /// </summary>
    public static void PauseMusic(float fadeOut) { Debug.Log("AudioController: music paused"); }
    public static void UnpauseMusic(float fadeIn) { Debug.Log("AudioController: music resumed"); }
    public static void StopMusic(float fadeOut) { Debug.Log("AudioController: music stopped"); }
    public static void PauseAll(float fadeOut) { Debug.Log("AudioController: all paused"); }
    public static void UnpauseAll(float fadeIn) { Debug.Log("AudioController: all resumed"); }
}

/*
 * Wraps AudioController playback and, at Init, swaps clips in configured audio items for sound
 * files found on disk. Init must run after the host GameObject is assigned, which the instance
 * getter does. It adds an AudioSource and AudioListener and scans the folder's top level, starting
 * one coroutine per .ogg or .wav file. Each coroutine waits for its clip, derives an item name and
 * sub-item index from the file name, and replaces that clip if AudioController knows the item.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
    private static SoundPlayer _instance;

    private FileInfo[] files;

    public GameObject _soundPlayerGameObject;

    private AudioSource _soundSource;

    /// <summary>
    /// Outside the editor the scan covers the working directory; Init switches it to Assets/ in the
    /// editor.
    /// </summary>
    private string absolutePath = "./";
    private string[] fileTypes = { "ogg", "wav" };

    public void Init()
    {
        _soundSource = _soundPlayerGameObject.AddComponent<AudioSource>();
		_soundPlayerGameObject.AddComponent<AudioListener>();

        if(Application.isEditor)
        {
            absolutePath = "Assets/";
        }

        ReloadSounds();
    }

    private void ReloadSounds()
    {
        DirectoryInfo info = new DirectoryInfo(absolutePath);
        files = info.GetFiles();
        foreach (FileInfo file in files)
        {
            if (ValidFileType(file.FullName))
            {
                Debug.Log("Start loading " + file.FullName);
                StartCoroutine(loadFile(file.FullName));
            }
        }
    }    

    /// <summary>
    /// Any path containing .meta is rejected; otherwise the path must end in a dot plus one of
    /// fileTypes.
    /// </summary>
    private bool ValidFileType(string filename)
    {
        foreach (string fileType in fileTypes)
        {
            if (filename.IndexOf(".meta") > -1)
            {
                return false;
            }

            if (filename.EndsWith("." + fileType))
            {
                return true; 
            }
        }
        return false;
    }

    private bool IsInt(string str)
    {
        int value;
        return Int32.TryParse(str, out value);
    }

    /// <summary>
    /// Yields the WWW until the clip reports ready, then takes the finished clip and disposes the
    /// request.
    /// </summary>
    private IEnumerator loadFile(string path)
    {
        WWW www = new WWW("file://" + path);
        AudioClip myAudioClip;
        myAudioClip = www.audioClip;
        while (!myAudioClip.isReadyToPlay)
        {
            yield return www; 
        }
        AudioClip clip = www.GetAudioClip(false);
        www.Dispose();

        // Strips folders split by either slash, and the extension: Assets/Sounds/hit_small_2.ogg
        // becomes hit_small_2.
        string[] parts = path.Split('\\');
        clip.name = parts[parts.Length-1];
        parts = clip.name.Split('.');
        clip.name = parts[parts.Length-2];
        parts = clip.name.Split('/');             
        clip.name = parts[parts.Length-1];
        parts = clip.name.Split('_');
        int number = 0;
        string name = null;
        
        // With three or more underscore parts, the two parts before the last form the name, and a
        // numeric last part gives the index. So hit_small_2 gives hit_small and 2, while a_b_c
        // gives a_b and index 0.
        if (parts.Length > 2)
        {
            if (this.IsInt(parts[parts.Length - 1]))
            {
                number = Convert.ToInt32(parts[parts.Length-1]);
            }            
            name = parts[parts.Length - 3] + "_" + parts[parts.Length - 2];
            Debug.Log("Replacing audio item: " + name + "_" + number);
        }
        else if (parts.Length > 1)
        {
            // Two parts: jump_3 gives name jump and index 3, while big_jump keeps the whole name
            // with index 0.
            if (this.IsInt(parts[parts.Length - 1]))
            {
                number = Convert.ToInt32(parts[parts.Length-1]);
                name = parts[parts.Length-2];
                Debug.Log("Replacing audio item: " + name + "_" + number);
            }
            else
            {
                name = parts[parts.Length - 2] + "_" + parts[parts.Length - 1];
                Debug.Log("Replacing audio item: " + name);
            }
        }
        else
        {
            number = 0;
            // No underscore: the whole base name is the item name, with index 0.
            name = parts[parts.Length - 1];
            Debug.Log("Replacing audio item: " + name);
        }

        // The name is matched first, with the index as a sub-item slot; if that item exists but
        // has too few slots, nothing is replaced. If no item has that name, name_index is tried as
        // a separate item and its first slot is replaced, so hit_small_2 falls back to an item
        // called hit_small_2.
        AudioItem item = AudioController.GetAudioItem(name);
        if (item != null)
        {
            if (number < item.subItems.Length)
            {
                item.subItems[number].Clip = clip;
                Debug.Log("Replacement succesful!");
            }
            else
            {
                Debug.Log("Can't find sub item: " + number);
            }
        }
        else
        {
            item = AudioController.GetAudioItem(name + "_" + number);
            if (item != null)
            {
                item.subItems[0].Clip = clip;
                Debug.Log("Replacement succesful!");
            }
            else
            {
                Debug.Log("Can't find audio item: " + name);
            }
        }
    }

    public void SetVolume(string categoryId, float volume)
    {
        AudioController.SetCategoryVolume(categoryId, volume);
    }

    public void Pause()
    {        
        AudioController.PauseAll(0.5f);
    }

    public void Resume()
    {        
        AudioController.UnpauseAll(0.5f);        
    }

    public void PlayMusic(string soundId, float delay = 0.0f)
    {        
        AudioController.PlayMusic(soundId, 1.0f, delay);        
    }

    public void PauseMusic()
    {
        AudioController.PauseMusic(0.5f);
    }

    public void ResumeMusic()
    {        
        AudioController.UnpauseMusic(0.5f);        
    }

    public void StopMusic()
    {
        AudioController.StopMusic(0.5f);
    }

    public void PlaySound(string soundId)
    {
        AudioController.Play(soundId);
    }

    public void PlaySound(string soundId, float pitch, float volume = 1.0f)
    {
        AudioObject obj = AudioController.Play(soundId);
        if (obj != null)
        {
            obj.pitch = pitch;
            obj.volume = volume;
        }
    }

    public void PlaySoundDelayed(string soundId, float delay)
    {
        AudioController.Play(soundId, 1.0f, delay);
    }

    /// <summary>
    /// Category names must match those configured in AudioController.
    /// </summary>
    public void SetSoundVolume(float volume)
    {
        AudioController.SetCategoryVolume("Sound FXs", volume);
    }

    public void SetMusicVolume(float volume)
    {
        AudioController.SetCategoryVolume("Music", volume);
    }

    public GameObject soundPlayerGameObject
    {
        get
        {
            return _soundPlayerGameObject;
        }
        set
        {
            _soundPlayerGameObject = value;
        }
    }

    /// <summary>
    /// Creates a GameObject named SoundPlayer hosting this component and assigns it as the host,
    /// which Init needs before it adds audio components.
    /// </summary>
    public static SoundPlayer instance
    {
        get
        {
            if(_instance == null)
            {
                GameObject soundPlayerObject = new GameObject("SoundPlayer");
                _instance = soundPlayerObject.AddComponent<SoundPlayer>();

                _instance.soundPlayerGameObject = soundPlayerObject;
            }

            return _instance;
        }
    }
}

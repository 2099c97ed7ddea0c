/*
 * Tracks atlases loaded from runtime textures, oldest load first, and on Purge unloads the oldest
 * until at most 32 names remain tracked.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdditionalTexturesManager
{
    private static AdditionalTexturesManager _instance;
    private List<string> _loadedTextures = new List<string>();

    public void LoadTexture(string name, Texture texture)
    {
        Futile.atlasManager.LoadAtlasFromTexture(name, texture);

        // Reloading a name already in the list moves it to the end, so it becomes the last to be
        // purged.
        if (_loadedTextures.Contains(name))
            _loadedTextures.Remove(name);
        
        _loadedTextures.Add(name);
    }

    public void Purge()
    {
        // Removes from the front, oldest first; with 35 entries the first three names are
        // unloaded.
        while (_loadedTextures.Count > 32)
        {
            string textureToRemove = _loadedTextures[0];
            Futile.atlasManager.UnloadAtlas(textureToRemove);
            Debug.Log("Unloading texture: " + textureToRemove);
            _loadedTextures.Remove(textureToRemove);
        }
    }

    public bool Contains(string name)
    {
        return _loadedTextures.Contains(name);
    }

    public static AdditionalTexturesManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new AdditionalTexturesManager();
            return _instance;
        }
    }
}

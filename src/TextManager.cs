/*
 * Keeps one shared TextManager, made on the first GetInstance call, which loads English at once.
 * LoadLanguage swaps in another language's texts, and GetText looks them up.
 */
using System.Collections.Generic;
using UnityEngine;

// Texts of the game by key, read from Resources/Texts/<Language>.txt ("KEY=Text" lines).
public class TextManager
{
    private const string _defaultLanguage = "English";

    private static TextManager _instance;

    private Dictionary<string, string> _texts = new Dictionary<string, string>();

    private TextManager()
    {
        LoadLanguage(_defaultLanguage);
    }

    public static TextManager GetInstance()
    {
        if (_instance == null)
            _instance = new TextManager();
        return _instance;
    }

    public void LoadLanguage(string language)
    {
        TextAsset asset = Resources.Load("Texts/" + language);
        // If the file is missing, the texts already loaded stay in place, so a failed switch keeps
        // the previous language.
        if (asset == null)
        {
            Debug.Log("TextManager: no texts for " + language);
            return;
        }

        Debug.Log("TextManager: loaded " + language);
        _texts.Clear();
        // Each line splits at its first '=': "TITLE=A=B" gives key TITLE and text "A=B". Lines
        // with no '=' or that start with '=' are skipped, and a later duplicate key replaces an
        // earlier one. Only trailing carriage returns are removed from the text.
        foreach (string line in asset.text.Split('\n'))
        {
            int split = line.IndexOf('=');
            if (split > 0)
                _texts[line.Substring(0, split)] = line.Substring(split + 1).TrimEnd('\r');
        }
    }

    // The key itself when the language lacks it.
    public string GetText(string key)
    {
        string text;
        return _texts.TryGetValue(key, out text) ? text : key;
    }
}

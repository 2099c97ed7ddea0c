// Stand-in for Futile itself: the screen, the stages, the atlas manager (element names and sizes read
// from Resources/Atlases/*.txt, no images), and the frame's work: the finger handed to touchables,
// then the update listeners of nodes on a stage. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Futile : MonoBehaviour
{
    public static Futile instance;
    public static FStage stage;
    public static FScreen screen;
    public static FAtlasManager atlasManager;
    public static FAtlasElement whiteElement;

    // Off while the game takes no input: a finger down is then let go of.
    public static bool touchEnabled = true;

    private readonly List<FStage> _stages = new List<FStage>();
    private readonly List<Action> _updateListeners = new List<Action>();
    private readonly HashSet<FNode> _touchables = new HashSet<FNode>();
    private FSingleTouchableInterface _touchOwner;
    private FTouch _touch;

    /// <summary>
    /// Takes no arguments here, unlike Futile's Init, which takes a FutileParams with resolution
    /// levels and origin. The screen size comes straight from Unity's Screen, with no resolution
    /// scaling.
    /// </summary>
    public void Init()
    {
        instance = this;
        screen = new FScreen(Screen.width, Screen.height);
        atlasManager = new FAtlasManager();
        whiteElement = atlasManager.AddElement("Futile_White", "Futile_White", 16, 16);
        stage = new FStage("Futile.stage");
        AddStage(stage);
    }

    public static void AddStage(FStage newStage)
    {
        instance._stages.Add(newStage);
        newStage.HandleAddedToStage();
    }

    internal void AddUpdateListener(Action handler)
    {
        if (!_updateListeners.Contains(handler)) _updateListeners.Add(handler);
    }

    internal void RemoveUpdateListener(Action handler)
    {
        _updateListeners.Remove(handler);
    }

    internal void AddTouchable(FNode node)
    {
        _touchables.Add(node);
    }

    internal void RemoveTouchable(FNode node)
    {
        _touchables.Remove(node);
        if (_touchOwner == node) _touchOwner = null;
    }

    private void Update()
    {
        UpdateTouch();
        foreach (Action handler in _updateListeners.ToArray())
        {
            if (_updateListeners.Contains(handler)) handler();
        }
    }

    private void UpdateTouch()
    {
        bool down = Input.fingerDown && touchEnabled;
        // Only the half-screen offset is applied, so positions are in pixels from the screen
        // centre; Futile's touch manager also scales them into its content units.
        Vector2 position = new Vector2(Input.fingerPosition.x - screen.halfWidth, Input.fingerPosition.y - screen.halfHeight);

        if (down && _touch == null)
        {
            _touch = new FTouch { position = position };
            // The top-most touchable (drawn last) is asked first; the first to take it keeps it.
            foreach (FNode node in _stages.SelectMany(s => s.Descendants()).Reverse().ToArray())
            {
                if (_touchables.Contains(node) && ((FSingleTouchableInterface)node).HandleSingleTouchBegan(_touch))
                {
                    _touchOwner = (FSingleTouchableInterface)node;
                    break;
                }
            }
        }
        else if (down && _touch.position != position)
        {
            _touch.position = position;
            if (_touchOwner != null) _touchOwner.HandleSingleTouchMoved(_touch);
        }
        else if (!down && _touch != null)
        {
            if (_touchOwner != null)
            {
                if (touchEnabled) _touchOwner.HandleSingleTouchEnded(_touch);
                else _touchOwner.HandleSingleTouchCanceled(_touch);
            }
            _touch = null;
            _touchOwner = null;
        }
    }
}

public class FScreen
{
    public readonly float width;
    public readonly float height;

    public FScreen(float width, float height)
    {
        this.width = width;
        this.height = height;
    }

    public float halfWidth { get { return width * 0.5f; } }
    public float halfHeight { get { return height * 0.5f; } }
}

public class FTouch
{
    public Vector2 position;
}

public interface FSingleTouchableInterface
{
    bool HandleSingleTouchBegan(FTouch touch);
    void HandleSingleTouchMoved(FTouch touch);
    void HandleSingleTouchEnded(FTouch touch);
    void HandleSingleTouchCanceled(FTouch touch);
}

// Marks a touchable that keeps the finger once it took it.
public interface FCapturedTouchableInterface
{
}

public class FAtlasElement
{
    public string name;
    public string atlasName;
    public Rect sourceRect;
}

// A font file holds "lineHeight=", "advance=" and "chars=" lines: every glyph has the same advance.
public class FFont
{
    public readonly float lineHeight;
    public readonly float advance;
    private readonly Dictionary<char, FAtlasElement> _glyphs = new Dictionary<char, FAtlasElement>();

    public FFont(string name, string config)
    {
        Dictionary<string, string> values = config.Split('\n')
            .Select(line => line.TrimEnd('\r'))
            .Where(line => line.Contains("=") && !line.StartsWith("#"))
            .ToDictionary(line => line.Substring(0, line.IndexOf('=')), line => line.Substring(line.IndexOf('=') + 1));
        lineHeight = float.Parse(values["lineHeight"]);
        // One advance serves every glyph here, whereas Futile's fonts read each character's size,
        // advance and kerning from the font's config file.
        advance = float.Parse(values["advance"]);
        foreach (char c in values["chars"])
        {
            _glyphs[c] = new FAtlasElement { name = name + "_" + (int)c, atlasName = name, sourceRect = new Rect(0, 0, advance, lineHeight) };
        }
    }

    public FAtlasElement GetElementForChar(char c)
    {
        FAtlasElement element;
        return _glyphs.TryGetValue(c, out element) ? element : null;
    }
}

public class FAtlasManager
{
    private readonly Dictionary<string, FAtlasElement> _elements = new Dictionary<string, FAtlasElement>();
    private readonly Dictionary<string, FFont> _fonts = new Dictionary<string, FFont>();

    internal FAtlasElement AddElement(string atlasName, string name, float width, float height)
    {
        FAtlasElement element = new FAtlasElement { name = name, atlasName = atlasName, sourceRect = new Rect(0, 0, width, height) };
        _elements[name] = element;
        return element;
    }

    // Each line of the list is "Name width height".
    public void LoadAtlas(string atlasPath)
    {
        Debug.Log("Futile: loading atlas " + atlasPath);
        foreach (string line in ReadResource(atlasPath).Split('\n'))
        {
            string[] parts = line.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 3) AddElement(atlasPath, parts[0], float.Parse(parts[1]), float.Parse(parts[2]));
        }
    }

    public void LoadAtlasFromTexture(string name, Texture texture)
    {
        AddElement(name, name, texture.width, texture.height);
    }

    public void UnloadAtlas(string atlasName)
    {
        foreach (FAtlasElement element in _elements.Values.Where(e => e.atlasName == atlasName).ToArray())
        {
            _elements.Remove(element.name);
        }
    }

    /// <summary>
    /// elementName and the offsets are ignored here; Futile uses the element as the font's image
    /// and shifts each glyph by the offsets.
    /// </summary>
    public void LoadFont(string name, string elementName, string configPath, float offsetX, float offsetY)
    {
        Debug.Log("Futile: loading font " + name + " from " + configPath);
        _fonts[name] = new FFont(name, ReadResource(configPath));
    }

    public FAtlasElement GetElementWithName(string elementName)
    {
        FAtlasElement element;
        if (!_elements.TryGetValue(elementName, out element)) throw new ArgumentException("Futile: no element named " + elementName);
        return element;
    }

    public FFont GetFontWithName(string fontName)
    {
        FFont font;
        if (!_fonts.TryGetValue(fontName, out font)) throw new ArgumentException("Futile: no font named " + fontName);
        return font;
    }

    private static string ReadResource(string path)
    {
        TextAsset asset = Resources.Load(path);
        if (asset == null) throw new ArgumentException("Futile: no resource " + path);
        return asset.text;
    }
}

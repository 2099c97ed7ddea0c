/*
 * Arranges the non-static children of a container in a row or a column around its origin.
 * UpdatePositions measures each laid-out child with SizeOf, sums their lengths plus the spacing,
 * and stores the resulting size in width and height. It then walks a cursor along the axis and
 * places each child by its centre.
 */
using System.Collections.Generic;
using UnityEngine;

public enum FSpacerType
{
    Horizontal,
    Vertical
}

/// <summary>
/// Lays out its children in a row or a column, centred on its origin, with spacing between them and
/// margins around them. Static children are held but left out of the layout.
/// </summary>
public class FSpacer : FContainer
{
    private FSpacerType _type;
    private HashSet<FNode> _staticChildren = new HashSet<FNode>();
    private float _width;
    private float _height;

    public bool autoUpdate;
    public float spacing;
    public float marginTop;
    public float marginBottom;
    public float marginRight;

    public FSpacer(FSpacerType type, bool autoUpdate)
    {
        _type = type;
        this.autoUpdate = autoUpdate;
    }

    public void AddStaticChild(FNode node)
    {
        _staticChildren.Add(node);
        base.AddChild(node);
    }

    public void UpdatePositions()
    {
        // Static children stay in _childNodes but are skipped here, so they keep whatever position
        // they were given.
        List<FNode> nodes = _childNodes.FindAll(node => !_staticChildren.Contains(node));
        bool horizontal = _type == FSpacerType.Horizontal;

        float length = 0;
        float thickness = 0;
        foreach (FNode node in nodes)
        {
            // length sums the sizes along the axis; thickness is the largest size across it.
            Vector2 size = SizeOf(node);
            length += horizontal ? size.x : size.y;
            thickness = Mathf.Max(thickness, horizontal ? size.y : size.x);
        }
        // Spacing goes only between children: three children get two gaps, and no children give no
        // gap rather than a negative one.
        length += spacing * Mathf.Max(0, nodes.Count - 1);

        // Example: a row of two 100x40 sprites with spacing 10, marginRight 20 and marginTop and
        // marginBottom 5 gives length 210, width 230 and height 50.
        _width = marginRight + (horizontal ? length : thickness);
        _height = marginTop + marginBottom + (horizontal ? thickness : length);

        // Rows run left to right, columns top to bottom.
        float cursor = horizontal ? -_width * 0.5f : _height * 0.5f - marginTop;
        // Continuing the example, the cursor starts at -115; the first child gets x -65 and the
        // cursor moves to -5; the second gets x 45. The row spans -115..95, so marginRight shifts
        // it left by 10. With equal top and bottom margins, y is 0.
        foreach (FNode node in nodes)
        {
            Vector2 size = SizeOf(node);
            if (horizontal)
            {
                node.x = cursor + size.x * 0.5f;
                node.y = (marginBottom - marginTop) * 0.5f;
                cursor += size.x + spacing;
            }
            else
            {
                // A column shifts left by half of marginRight, as a row shifts by half its margin
                // difference, so the margins added to the size fall on their own sides.
                node.x = 0f - marginRight * 0.5f;
                node.y = cursor - size.y * 0.5f;
                cursor -= size.y + spacing;
            }
        }
    }

    private static Vector2 SizeOf(FNode node)
    {
        // Only sprites and labels have a size, and any other node counts as 0 by 0, taking up only
        // spacing. A label's text rect is multiplied by its scale; a sprite's width and height are
        // used as they are.
        if (node is FSprite)
            return new Vector2(((FSprite)node).width, ((FSprite)node).height);
        if (node is FLabel)
            return new Vector2(((FLabel)node).textRect.width * node.scaleX, ((FLabel)node).textRect.height * node.scaleY);
        return new Vector2(0, 0);
    }

    /// <summary>
    /// Setting width or height changes only the stored size, which the next UpdatePositions
    /// overwrites.
    /// </summary>
    public float width
    {
        get { return _width; }
        set { _width = value; }
    }

    public float height
    {
        get { return _height; }
        set { _height = value; }
    }

    // From (0, 0) to the spacer's size.
    public Rect bounds
    {
        get { return new Rect(0, 0, _width, _height); }
    }
}

// Stand-in for the Futile 2D scene graph: nodes and containers with position, scale, rotation and
// alpha, stages, update listeners and single touch. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FNode
{
    public float x;
    public float y;
    public float scaleX = 1f;
    public float scaleY = 1f;
    public float rotation;
    /// <summary>
    /// Nothing here draws with alpha or isVisible; in Futile they change how a node and its
    /// children are drawn.
    /// </summary>
    public float alpha = 1f;
    public bool isVisible = true;

    protected FContainer _container;
    protected bool _isOnStage;
    private Action _updateHandler;
    private bool _singleTouchEnabled;

    public float scale
    {
        get { return scaleX; }
        set { scaleX = value; scaleY = value; }
    }

    public FContainer container
    {
        get { return _container; }
        internal set { _container = value; }
    }

    public void RemoveFromContainer()
    {
        if (_container != null) _container.RemoveChild(this);
    }

    public void MoveToBack()
    {
        if (_container != null) _container.MoveChild(this, 0);
    }

    public void MoveBehindOtherNode(FNode other)
    {
        if (_container != null && other.container == _container)
        {
            _container.MoveChild(this, _container.GetChildIndex(other));
        }
    }

    // The handler runs on every frame while this node is on a stage.
    public void ListenForUpdate(Action handler)
    {
        RemoveListenForUpdate();
        _updateHandler = handler;
        if (_isOnStage) Futile.instance.AddUpdateListener(_updateHandler);
    }

    public void RemoveListenForUpdate()
    {
        if (_updateHandler != null) Futile.instance.RemoveUpdateListener(_updateHandler);
        _updateHandler = null;
    }

    // While on a stage, the node (an FSingleTouchableInterface) is offered the finger.
    public void EnableSingleTouch()
    {
        _singleTouchEnabled = true;
        if (_isOnStage) Futile.instance.AddTouchable(this);
    }

    public void DisableSingleTouch()
    {
        _singleTouchEnabled = false;
        Futile.instance.RemoveTouchable(this);
    }

    public virtual void HandleAddedToStage()
    {
        _isOnStage = true;
        if (_updateHandler != null) Futile.instance.AddUpdateListener(_updateHandler);
        if (_singleTouchEnabled) Futile.instance.AddTouchable(this);
    }

    public virtual void HandleRemovedFromStage()
    {
        _isOnStage = false;
        if (_updateHandler != null) Futile.instance.RemoveUpdateListener(_updateHandler);
        Futile.instance.RemoveTouchable(this);
    }

    public bool isOnStage
    {
        get { return _isOnStage; }
    }

    // A point in stage coordinates seen in this node's own coordinates.
    public Vector2 GlobalToLocal(Vector2 globalPoint)
    {
        Vector2 p = _container == null ? globalPoint : _container.GlobalToLocal(globalPoint);
        p.x -= x;
        p.y -= y;
        float radians = rotation * Mathf.PI / 180f;
        float cos = Mathf.Cos(radians), sin = Mathf.Sin(radians);
        return new Vector2((p.x * cos - p.y * sin) / scaleX, (p.x * sin + p.y * cos) / scaleY);
    }
}

public class FContainer : FNode
{
    protected readonly List<FNode> _childNodes = new List<FNode>();

    public void AddChild(FNode node)
    {
        node.RemoveFromContainer();
        _childNodes.Add(node);
        node.container = this;
        if (_isOnStage) node.HandleAddedToStage();
    }

    public void RemoveChild(FNode node)
    {
        if (!_childNodes.Remove(node)) return;
        node.container = null;
        if (node.isOnStage) node.HandleRemovedFromStage();
    }

    internal void MoveChild(FNode node, int index)
    {
        _childNodes.Remove(node);
        _childNodes.Insert(index, node);
    }

    public int GetChildIndex(FNode node)
    {
        return _childNodes.IndexOf(node);
    }

    public int GetChildCount()
    {
        return _childNodes.Count;
    }

    public FNode GetChildAt(int index)
    {
        return _childNodes[index];
    }

    public override void HandleAddedToStage()
    {
        base.HandleAddedToStage();
        foreach (FNode child in _childNodes.ToArray()) child.HandleAddedToStage();
    }

    public override void HandleRemovedFromStage()
    {
        base.HandleRemovedFromStage();
        foreach (FNode child in _childNodes.ToArray()) child.HandleRemovedFromStage();
    }

    // Children in drawing order, this one first.
    internal IEnumerable<FNode> Descendants()
    {
        yield return this;
        foreach (FNode child in _childNodes.ToArray())
        {
            if (child is FContainer)
            {
                foreach (FNode node in ((FContainer)child).Descendants()) yield return node;
            }
            else
            {
                yield return child;
            }
        }
    }
}

public class FStage : FContainer
{
    public readonly string name;

    public FStage(string name)
    {
        this.name = name;
    }

    // The renderer would rebuild its draw lists here; nothing is drawn.
    public void HandleFacetsChanged()
    {
    }

    public override string ToString()
    {
        return "FStage(" + name + ")";
    }
}

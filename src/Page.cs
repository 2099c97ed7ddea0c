/*
 * Base container for a screen page: stores its type and the screen's top and bottom edges, and
 * registers HandleUpdate to run every frame; subclasses override the empty hooks.
 */
using UnityEngine;

public class Page : FContainer {

    public PageTypes type;

    protected float _topY;
    protected float _bottomY;

    public Page (PageTypes type) : base()
    {
        this.type = type;
        _topY = Futile.screen.halfHeight;
        _bottomY = -Futile.screen.halfHeight;
        this.ListenForUpdate(HandleUpdate);
    }

    public virtual void Destroy()
    {
        
    }

    public virtual void Start()
    {

    }

    public virtual void Begin()
    {

    }

    public virtual void HandleUpdate()
    {
        
    }

    public float topY
    {
        get { return _topY; }
    }

    public float bottomY
    {
        get { return _bottomY; }
    }
}

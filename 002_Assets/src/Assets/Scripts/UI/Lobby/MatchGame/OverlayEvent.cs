/*
 * An event carrying an overlay action type and, for object actions, the GameObject to act on.
 * Clone copies both and shares the same GameObject reference.
 */
using UnityEngine;

public class OverlayEvent : StateEvent
{
    private OverlayEventTypes mOverlayEventType;
    private GameObject mChild;

    /// <summary>
    /// Child stays null for mask-only events such as SHOW_MASK and HIDE_MASK.
    /// </summary>
    public OverlayEvent(OverlayEventTypes type)
        : base(type)
    {
        this.OverlayEventType = type;
        this.Child = null;
    }

    public OverlayEvent(OverlayEventTypes type, GameObject child)
        : base(type)
    {
        this.OverlayEventType = type;
        this.Child = child;
    }

    public OverlayEventTypes OverlayEventType
    {
        get { return this.mOverlayEventType; }
        private set { this.mOverlayEventType = value; }
    }

    public GameObject Child
    {
        get { return this.mChild; }
        private set { this.mChild = value; }
    }

    public override TEvent Clone()
    {
        return new OverlayEvent(this.OverlayEventType, this.Child);
    }

    public override string ToString()
    {
        return "[" + this.GetType().Name + " " + this.GetParamString() + "]";
    }

    protected override string GetParamString()
    {
        // Puts the child in front of the base parameter text.
        return " color= child=" + this.Child + " " + base.GetParamString();
    }
}

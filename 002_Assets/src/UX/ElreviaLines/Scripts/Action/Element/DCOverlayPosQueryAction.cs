/*
 * Runs a one-shot entrance animation for a text-art overlay. SetSpriteManager registers the
 * overlay sprite with the manager keyed by the sprite's tag and keeps it hidden. When the action
 * is attached to a 2D display object, the overlay slides up from half the display's height below
 * the display to its position. The action then removes itself from that element. Remove and both
 * Invoke overloads do nothing.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class DCOverlayPosQueryAction : IActionElement, ISpriteManaged
{
    private string mActionName;

    private TextArtOverlay mOverlay;

    public DCOverlayPosQueryAction(string name, TextArtOverlay overlay)
    {
        this.ActionName = name;
        this.Overlay = overlay;
    }

    private string ActionName
    {
        get { return this.mActionName; }
        set { this.mActionName = value; }
    }

    private TextArtOverlay Overlay
    {
        get { return this.mOverlay; }
        set { this.mOverlay = value; }
    }

    public GameObject OwningGameObject
    {
        get { return null; }
    }

    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        // If no manager uses the overlay's tag, the sprite is not registered and stays as it was.
        if (managers.ContainsKey(this.Overlay.Overlay.tag))
        {
            this.Overlay.Overlay.enabled = true;
            managers[this.Overlay.Overlay.tag].AddSprite(this.Overlay.Overlay);
            this.Overlay.Overlay.Hide(true);
        }

        yield return new WaitForEndOfFrame();
    }

    public void Attach(IDisplayElement ide)
    {
        IDisplayObject2D display = ide as IDisplayObject2D;

        if (display != null)
        {
            // The start point is half the display's height below its position. For example, a
            // display at (100, 40) with height 20 animates from (100, 30) to (100, 40).
            this.Overlay.Animate(new Vector2(display.X, display.Y - display.Height / 2f), new Vector2(display.X, display.Y));
            // The action detaches itself under its action name right after starting the animation,
            // so one attach gives one animation.
            ide.RemoveAction(this.ActionName, this);
        }
    }

    public void Remove(IDisplayElement ide)
    {
    }

    public void Invoke()
    {
        this.Invoke(null);
    }

    public void Invoke(object args)
    {
    }
}

/*
 * Shows a full-screen mask sprite on request and serves as the parent for objects added through
 * overlay events. The mask is sized to twice the screen and starts disabled. It is hidden once
 * loaded and on HIDE_MASK, and shown on SHOW_MASK. ADD_OBJECT reparents the event's child under
 * this transform, and REMOVE_OBJECT destroys it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Sprite2D))]
public class Overlay : DisplayElement
{
    private Sprite2D mSprite;

    private Sprite2D Sprite
    {
        get { return this.mSprite; }
        set { this.mSprite = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        this.Sprite = this.GetComponent<Sprite2D>();
        // Twice the screen size in each direction, for example 2048 by 1536 on a 1024 by 768
        // screen.
        this.Sprite.width = Screen.width * 2;
        this.Sprite.height = Screen.height * 2;
        this.Sprite.enabled = false;

        this.AddEventListener(DisplayEventTypes.LOADED, OnLoaded);
        this.AddEventListener(OverlayEventTypes.SHOW_MASK, OnOverlayEvent);
        this.AddEventListener(OverlayEventTypes.HIDE_MASK, OnOverlayEvent);
        this.AddEventListener(OverlayEventTypes.ADD_OBJECT, OnOverlayEvent);
        this.AddEventListener(OverlayEventTypes.REMOVE_OBJECT, OnOverlayEvent);
    }

    public override IEnumerator SetSpriteManager(System.Collections.Generic.Dictionary<string, SpriteManager> managers)
    {
        // Registers the mask only when a manager exists for its tag, and leaves it invisible until
        // SHOW_MASK.
        if (managers.ContainsKey(Sprite.tag))
        {
            Sprite.enabled = true;
            managers[Sprite.tag].AddSprite(Sprite);
            Sprite.Visible = false;
        }

        yield return new WaitForEndOfFrame();
    }

    private void EnableMask()
    {
        // Turns off auto sizing and pixel-perfect mode, then applies twice the current screen
        // size, so a screen size that changed since Awake is picked up.
        Sprite.autoResize = false;
        Sprite.pixelPerfect = false;
        Sprite.Width = Screen.width * 2;
        Sprite.Height = Screen.height * 2;
        this.Sprite.enabled = true;
        this.Sprite.Visible = true;
    }

    private void DisableMask()
    {
        this.Sprite.Visible = false;
    }

    private void OnLoaded(TEvent e)
    {
        DisableMask();
    }

    private void OnOverlayEvent(TEvent e)
    {
        OverlayEvent evt = e as OverlayEvent;
        switch (evt.OverlayEventType)
        {
            case OverlayEventTypes.SHOW_MASK:
                EnableMask();
                break;
            case OverlayEventTypes.HIDE_MASK:
                DisableMask();
                break;
            case OverlayEventTypes.ADD_OBJECT:
                // Keeps the child's local x and y after reparenting, but sets its local z to -0.1.
                evt.Child.transform.parent = this.transform;
                Vector3 position = evt.Child.transform.localPosition;
                position.z = -0.1f;
                evt.Child.transform.localPosition = position;
                break;
            case OverlayEventTypes.REMOVE_OBJECT:
                // Destroys the child's whole GameObject, not just one component.
                Destroy(evt.Child.gameObject);
                break;
        }
    }
}    

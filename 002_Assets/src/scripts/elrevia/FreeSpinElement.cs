/*
 * Shows the current free-spin count as white text over a background sprite, which also sets the
 * element's size. Awake sets the count to 0, listens for SET_CURFREE turn events and leaves the
 * component disabled. Each such event copies its Spin value into the count and the text. The
 * background is registered with the sprite manager matching its tag, and resizing goes through the
 * background only when it allows it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Elrevia free spin handler.
/// </summary>
public class FreeSpinElement : DisplayElement {

    // Components.
    public TextMesh freeSpinText;
    public Sprite2D background;

    // Free spin.
    private int mFreeSpin;

    private TextMesh FreeSpinText { 
        get { return freeSpinText; }
        set { freeSpinText = value; }
    }
    /// <summary>
    /// Assigning Spin rewrites the text at once; the setter is private, so only Awake and OnSpinSet
    /// change it here.
    /// </summary>
    public int Spin {
        get { return this.mFreeSpin; }
        private set {
            this.mFreeSpin = value;
            this.FreeSpinText.text = string.Empty + value;
        }
    }

    private Sprite2D Background {
        get { return background; }
        set { background = value; }
    }

    protected override void Awake() {
        // Error checking.
        if (FreeSpinText == null) throw new InvalidOperationException("Unable to create a " + GetType().Name + ", it requires serialized links to one NumberDisplay objects.");

        // Load.
        base.Awake();

        // Assigning through Spin rather than the field puts "0" on screen before any event
        // arrives.
        Spin = 0;

        this.FreeSpinText.renderer.material.SetColor("_Color", Color.white);

        // Only SET_CURFREE is subscribed, so OnSpinSet receives nothing else from this
        // registration.
        AddEventListener(TurnEventTypes.SET_CURFREE, OnSpinSet);
        
        // Default.
        enabled = false;
    }

    public override IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers) {
        // The background is attached only when a manager exists under its tag; the base
        // initialization runs either way.
        if (managers.ContainsKey(Background.tag)) {
            Background.enabled = true;
            managers[Background.tag].AddSprite(Background);
            Background.Visible = true;
        }
        
        // Continue initialization.
        yield return (SingletonMonoBehaviour<AssetLoader>.Instance).StartCoroutine(base.SetSpriteManager(managers));
    }
	
	public override bool CanSetWidth {
        get { return Background.CanSetWidth; }
    }
    public override float Width {
        get { return Background.width; }
        // The write is dropped silently when the background can't be resized.
        set { if (CanSetWidth) Background.width = value; }
    }
    public override bool CanSetHeight {
        get { return Background.CanSetHeight; }
    }
    public override float Height {
        get { return Background.height; }
        set { if (CanSetHeight) Background.height = value; }
    }

    /// <summary>
    /// The event is cast with as, and the switch acts only on SET_CURFREE; any other turn type does
    /// nothing.
    /// </summary>
    private void OnSpinSet(TEvent e) {
        TurnEvent evt = (e as TurnEvent);

        switch (evt.TurnEventType) {
        case TurnEventTypes.SET_CURFREE:
            Spin = evt.Spin;
            break;
        }
    }
}

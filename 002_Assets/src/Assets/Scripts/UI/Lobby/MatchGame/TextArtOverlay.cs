/*
 * Shows a piece of text art that moves and grows into place while fading in, then hides after a
 * hold time. Awake clones the prefab sprite under this object and sends ADD_OBJECT so an Overlay
 * listener can adopt it. Spawn enables the sprite and sends a GET_MATRIX_BOUNDS query toward the
 * matrix. Animate runs the move, scale and fade, then schedules DoFinish, which hides the sprite
 * and sends HIDE_MASK.
 */
using UnityEngine;
using System.Collections;

public class TextArtOverlay : MonoEventDispatcher
{
    /// <summary>
    /// Inspector defaults, copied into Fade and Ttl in Awake. Each Spawn call replaces them.
    /// </summary>
    public Sprite2D overlayPrefab;
    public float fade = 0.5f;
    public float ttl = 1.0f;

    private Sprite2D mOverlay;
    private float mFade;
    private float mTtl;
    private float mCounter;
    private float mDistance;
    private float mFadeStartTime;
    
    public Sprite2D Prefab
    {
        get { return this.overlayPrefab; }
        private set { this.overlayPrefab = value; }
    }

    public Sprite2D Overlay
    {
        get { return this.mOverlay; }
        set { this.mOverlay = value; }
    }

    private float Fade
    {
        get { return this.mFade; }
        set { this.mFade = value; }
    }

    private float Ttl
    {
        get { return this.mTtl; }
        set { this.mTtl = value; }
    }

    private float Counter
    {
        get { return this.mCounter; }
        set { this.mCounter = value; }
    }

    private float Distance
    {
        get { return this.mDistance; }
        set { this.mDistance = value; }
    }

    private float FadeStartTime
    {
        get { return this.mFadeStartTime; }
        set { this.mFadeStartTime = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        this.Fade = fade;
        this.Ttl = ttl;
        this.Counter = 0;
        this.Distance = 1;
        this.Overlay = Instantiate(this.Prefab) as Sprite2D;
        this.Overlay.Transform.parent = this.Transform;
        this.Overlay.enabled = false;

        DispatchEvent(new OverlayEvent(OverlayEventTypes.ADD_OBJECT, this.GameObject));
    }

    public void Spawn(float fade, float ttl)
    {
        this.Overlay.enabled = true;
        this.Overlay.Hide(false);
        Fade = fade;
        Ttl = ttl;

        // Spawn does not start the animation itself. It attaches a query action named
        // GET_MATRIX_BOUNDS, holding this overlay, to the "matrix" target.
        DispatchEvent(new ActionEvent(ActionEventTypes.ATTACH, "matrix", "GET_MATRIX_BOUNDS", new DCOverlayPosQueryAction("GET_MATRIX_BOUNDS", this)));
    }

    public void Animate(Vector2 from, Vector2 to)
    {
        Overlay.Visible = true;
        Overlay.X = from.x;
        Overlay.Y = from.y;
        // Starts at zero scale so the scale tween grows it to full size.
        this.Overlay.Transform.localScale = new Vector3(0, 0, 0);
        
        Hashtable moveArgs = new Hashtable();
        moveArgs.Add("x", to.x);
        moveArgs.Add("y", to.y);
        moveArgs.Add("time", Fade);
        moveArgs.Add("isLocal", true);
        moveArgs.Add("onupdatetarget", this.GameObject);
        moveArgs.Add("onupdate", "UpdateColor");

        iTween.MoveTo(Overlay.GameObject, moveArgs);
        FadeStartTime = Time.realtimeSinceStartup;

        // The same table is reused for scaling, so the scale tween also takes Fade seconds, runs
        // in local space and calls UpdateColor on each update.
        moveArgs.Remove("y");
        moveArgs.Remove("x");
        moveArgs.Add("x", 1);
        moveArgs.Add("y", 1);
        moveArgs.Add("z", 1);

        iTween.ScaleTo(Overlay.GameObject, moveArgs);

        Color mask = Color.white;
        mask.a = 0.25f;
        this.Overlay.SetColor(mask);
        
        // DoFinish is tied to Fade+Ttl, which is 0.5 + 1.0 = 1.5 seconds with the defaults.
        this.DispatchEvent(new FunctionCallbackEvent(DoFinish), Fade+Ttl);
    }

    public void UpdateColor()
    {
        Color mask = Color.white;
        // Uses real time, so Time.timeScale does not affect it. Lerp clamps its input, so alpha
        // rises from 0.25 to 1 over Fade seconds and then stays at 1. Halfway through a 0.5-second
        // fade, alpha is 0.625.
        mask.a = Mathf.Lerp(0.25f, 1.0f, (Time.realtimeSinceStartup - FadeStartTime)/Fade);
        this.Overlay.SetColor(mask);
    }

    private void DoFinish(object args)
    {
        this.Overlay.Visible = false;
        this.DispatchEvent(new OverlayEvent(OverlayEventTypes.HIDE_MASK));
    }
}    

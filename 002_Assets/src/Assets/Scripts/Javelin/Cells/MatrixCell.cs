/*
 * A grid cell that shows a number over a background sprite and reacts to touches and game actions.
 * LoadConfig reads an optional hex number colour, runs the base configuration, and only then
 * attaches the touch and action listeners, so these handlers are not attached until configuration
 * finishes. Touch feedback animates the background, and a completed tap dispatches a SELECT event.
 * MATCH, RESET and SOLUTION_ACTION actions drive a star sprite, a self-rescheduling glimmer loop
 * and a star spin. The Enable setter ties together clickability, the disable overlay's active
 * state and the number's visibility.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;  

public class MatrixCell : Cell
{
	// ===========================================================================
    //  XML
    // ===========================================================================
    private static readonly string XML_NODE_PARAM       = "param";
    private static readonly string XML_ATTRIBUTE_NUM_COLOR = "numcolor";
    
	// ===========================================================================
    //  Sprites
    // ===========================================================================
    public Sprite2D bgSprite;
    public Sprite2D disableSprite;
    public Sprite2D starSprite;
    
    /// <summary>
    /// Holds the cell's value as digits; Value, Configure, Enable and the colour getters below all
    /// read or write through this reference, so it must be assigned before Awake, which throws when
    /// it is missing.
    /// </summary>
    public ShadowNumberDisplay numberDisplay;       // Linked object
    
    /// <summary>
    /// Drives the glimmer sprite; it is switched on only while a glimmer plays and switched off
    /// again when the cell is enabled or the glimmer loop ends.
    /// </summary>
    public UnityEngine.Animation glimmerAnimation;
    public Sprite2D glimmerSprite;

    // ===========================================================================
    //  Properties
    // ===========================================================================
    private Sprite2D BGSprite { get { return bgSprite; } set { bgSprite = value; }}
    private Sprite2D DisableSprite { get { return disableSprite; } set { disableSprite = value; } }
    public Sprite2D StarSprite {get { return starSprite; } private set { starSprite = value; } }
    
    private Sprite2D GlimmerSprite { get { return glimmerSprite; } set { glimmerSprite = value; } }
    
	public ShadowNumberDisplay NumberDisplay
	{ get { return numberDisplay; } private set { numberDisplay = value; } }
    	
	public Color TextColor { get { return NumberDisplay.Color; } }
    public Color BlurColor { get { return NumberDisplay.ShadowColor; } }
    public bool BlurEnabled { get { return NumberDisplay.ShadowEnabled; } }
    
    private Animation GlimmerAnimation { get { return glimmerAnimation; } set { glimmerAnimation = value; } }
    // ===========================================================================
    //  Unity API
    // ===========================================================================
    protected override void Awake()
    {
        // Each of the four checked references must be set on the object; a missing one throws here
        // rather than surfacing later as a null dereference in Start or the setters.
        base.Awake();
        
        if (BGSprite == null) throw new System.Exception(name + " is missing reference to BgSprite!");
        if (DisableSprite == null) throw new System.Exception(name + " is missing reference to bottomBorderSprite!");
        if (StarSprite == null) throw new System.Exception(name + " is missing reference to topBorderSprite!");
        if (NumberDisplay == null) throw new System.Exception(name + " is missing reference to number display!");
    }

    protected override void Start()
    {
        base.Start();

        // Setting Enable to false makes the disable sprite's object active and hides the number,
        // so the following lines hide the overlay sprite explicitly to leave the cell blank until
        // an action arrives.
        Enable = false;
        Clickable = false;
        StarSprite.Visible = false;
        
        DisableSprite.Visible = false;
        
		Clickable = false;
		Enable = false;
		
		// Black text with the shadow off is the default look; a numcolor parameter in LoadConfig
		// replaces it.
		Configure(Color.black, Color.black, false);
		
		NumberDisplay.Visible = false;
    }

	// ===========================================================================
    //  Public API
    // ===========================================================================
    public override IEnumerator LoadConfig(XmlNode node)
	{
	    // The node must be a non-null element with children; otherwise an exception is thrown
	    // before any state changes.
	    if (node == null) throw new System.InvalidOperationException("Xml node cannot be null.");

        if (node.NodeType != XmlNodeType.Element)
        throw new XmlException("Found unexpected node type \"" + node.NodeType + "\".  Expected node type: \"" + XmlNodeType.Element + "\".");
        if (!node.HasChildNodes) throw new XmlException("Unable to finx exspected child nodes in node \"" + node.Name + "\".");
        
        
        XmlElement element = (XmlElement)node;
        
        // parameters          ===============================================================
        XmlNodeList paramaters = element.GetElementsByTagName(XML_NODE_PARAM);
        
        for (int i = 0; i < paramaters.Count; ++i)
	    {
	        XmlElement param = paramaters[i] as XmlElement;
	        
	        if (param.HasAttribute(XML_ATTRIBUTE_NUM_COLOR))
	        {
	            string colorValue = param.GetAttribute(XML_ATTRIBUTE_NUM_COLOR);
	            colorValue = colorValue.Replace("0x", string.Empty);
	            // The hex string is parsed into an int and split into bytes: "0xff8000" becomes
	            // 0xff8000, giving r = 255/255 = 1, g = 128/255 ≈ 0.502 and b = 0. Only the low 24
	            // bits are used, and alpha is fixed at 1.
	            int intValue = int.Parse(colorValue, System.Globalization.NumberStyles.HexNumber);
                
                
                Color color = new Color();
                color.r = ((intValue & 0xff0000) >> 16) / 255f;
                color.g = ((intValue & 0x00ff00) >> 8) / 255f;
                color.b = ((intValue & 0x0000ff)) / 255f;
                color.a = 1;
                
                // This is a matrix special case.
                Configure(color, color, false);

	            // One frame is yielded for each parameter that carries a colour; parameters
	            // without numcolor are skipped without yielding.
	            yield return new WaitForEndOfFrame();
	        }
	    }  
	    
	    // The base configuration runs to completion before the listeners below are added.
	    yield return AssetLoader.Instance.StartCoroutine(base.LoadConfig(node));
	    
	    
	    AddEventListener(ButtonEventTypes.UP, OnTouchOut);
        AddEventListener(ButtonEventTypes.DOWN, OnTouchOver);
        AddEventListener(ButtonEventTypes.ACTIVATED, OnTouchClick);
        // The action listener is registered with this cell's ID, unlike the three touch listeners.
        AddEventListener(ActionEventTypes.INVOKE, OnInvokeAction, ID);
	}

    /// <summary>
    /// Size cannot be set; Width and Height always report the background sprite's dimensions.
    /// </summary>
    public override bool CanSetWidth { get { return false; } }
    public override float Width
    {
        get { return BGSprite.width; }
    }
    
    public override bool CanSetHeight { get { return false; } }
    public override float Height
    {
        get { return BGSprite.height; }
    }
    
    /// <summary>
    /// Only the setter is overridden; each assigned value is stored by the base class and also
    /// copied to the number display.
    /// </summary>
    public override int Value
    {
        set 
        {
            base.Value = value;
            NumberDisplay.Value = value;
        }
    }
    
    public override bool Enable
    {
        set
        {
            base.Enable = value;
            
            // Clickable is copied from the Enable getter after the base class stores the new
            // value, so enabling the cell is what makes it respond to the touch handlers.
            Clickable = Enable;
            
            // Enabling clears any star and stops the glimmer. Disabling leaves the star untouched,
            // which lets a MATCH show the star on a disabled cell.
            if (value == true)
            {
                StarSprite.Visible = false;
                GlimmerSprite.Visible = false;
                GlimmerAnimation.enabled = false;
            }
             
            // The disable overlay's object is active only while the cell is disabled, and the
            // number is visible only while it is enabled.
            DisableSprite.GameObject.SetActiveRecursively(!Enable);
            
            NumberDisplay.Visible = Enable;
        }
    }
    
    public override Rect CalculateTouchBound()
    {
        // Converts a centre-origin, y-up position into a screen rect with a top-left origin and y
        // down. Example: on an 800×600 screen with a 100×100 background at (50, 20), x = 50 + 400
        // − 50 = 400 and y = 300 − 20 − 50 = 230. Screen.width / 2 is integer division, so odd
        // widths round down.
        Vector3 pos = Transform.position;
        Vector2 sz = new Vector2(BGSprite.width, BGSprite.height);
        pos.x += Screen.width / 2 - sz.x / 2;
        pos.y = Screen.height / 2 - pos.y - sz.y / 2;
        
        return new Rect(pos.x, pos.y,
            BGSprite.width,
            BGSprite.height);
    }
    // ===========================================================================
    //  Private API
    // ===========================================================================
    private void OnTouchOut(TEvent evt)
    {
        // All three touch handlers do nothing unless the cell is clickable, which the Enable
        // setter controls.
        if (!Clickable) return;
        
        BGSprite.StopAnim();
    }

    private void OnTouchOver(TEvent evt)
    {
        if (!Clickable) return;
        BGSprite.PlayAnim(0);
    }

    private void OnTouchClick(TEvent evt)
    {
        if (!Clickable) return;
        BGSprite.StopAnim();
        
        // A completed tap stops the press animation and announces the selection with this cell's
        // ID.
        DispatchEvent(new DisplayEvent(DisplayEventTypes.SELECT, ID, "CELL_SELECT"));
    }
    
    private void OnInvokeAction(TEvent e)
    {
        ActionEvent evt = e as ActionEvent;
        
        // MATCH disables the cell before showing the star; the order matters because setting
        // Enable to true would hide the star again. OnGlimmer is then called directly to start the
        // glimmer loop.
        if (evt.Action == Cell.MATCH)
        {
            DispatchEvent(new ParticleEvent("CellMatch", Transform.position));
            Clickable = false;
            Enable = false;
            StarSprite.enabled = true;
		    StarSprite.Visible = true;
		    OnGlimmer(null);
        }
        else if (evt.Action == Cell.RESET)
        {
            // RESET hides the star, which also stops the glimmer loop: OnGlimmerComplete sees the
            // star hidden and does not reschedule.
            GlimmerSprite.Visible = false;

		    StarSprite.Visible = false;
            BGSprite.StopAnim();
            Clickable = false;
            Enable = false;
        }
        else if (evt.Action == Cell.SOLUTION_ACTION)
        {
            DispatchEvent(new ParticleEvent("Solution", Transform.position));
            // Spin!
            if (StarSprite.Visible)
            {
                // Only a cell that already shows a star (a matched cell) spins, by one full turn
                // over 0.4 seconds.
                SpinStar(360.0f, 0.4f);
            }
        }
    }
    
    private void OnGlimmer(object args)
    {
        // Plays one glimmer if the star is still shown, then schedules OnGlimmerComplete after the
        // clip's length, passed as the second argument to DispatchEvent.
        if (StarSprite.Visible)
        {
            GlimmerAnimation.enabled = true;
            
            GlimmerSprite.Visible = true;
            
            GlimmerAnimation.Play(PlayMode.StopAll);
            
            DispatchEvent(new FunctionCallbackEvent(this.OnGlimmerComplete), GlimmerAnimation.clip.length);
        }
    }
    
    private void OnGlimmerComplete(object args)
    {
        if (StarSprite.Visible)
        {
            // Random.value lies in [0, 1], so the next glimmer starts 10 to 20 seconds later. The
            // two methods call each other until the star is hidden, at which point the glimmer is
            // switched off.
            float time = UnityEngine.Random.value * 10f + 10f;
            DispatchEvent(new FunctionCallbackEvent(this.OnGlimmer), time);
        }
        else
        {
            GlimmerAnimation.enabled = false;
            GlimmerSprite.Visible = false;
        }
    }
    
    private void SpinStar(float degrees, float ttl)
    {
        Hashtable args = new Hashtable();
        args.Add("name", name);
        args.Add("y", degrees);
        args.Add("time", ttl);
        args.Add("easetype", iTween.EaseType.easeInCirc);
        // iTween calls these completion and update callbacks by method name on this GameObject, so
        // SpinStarComplete and SpinStarUpdate must keep these exact names.
        args.Add("oncomplete", "SpinStarComplete");
        args.Add("oncompletetarget", GameObject);
        args.Add("onupdate", "SpinStarUpdate");
        args.Add("onupdatetarget", GameObject);
        
        iTween.RotateAdd(StarSprite.GameObject, args);
    }
    
    private void SpinStarComplete()
    {
        // After the spin, the rotation is reset to identity and the star is left gray.
        StarSprite.RevertToStatic();
        StarSprite.Transform.localRotation = Quaternion.identity;
        StarSprite.SetColor(Color.gray);
    }
    
    private void SpinStarUpdate()
    {
        float cos = Mathf.Cos(StarSprite.Transform.rotation.eulerAngles.y / 180 * Mathf.PI);
        // The factor runs from 1 at 0° (cos = 1) to 2 at 180° (cos = −1), so the star's RGB rises
        // from gray 0.5 to 1 at the half turn and falls back as the spin ends.
        float grayscale = 1f + ((1f - cos) / 2f);
        StarSprite.SetColor(Color.gray * grayscale);
    }
    
    public void SpawnParticle(GameObject particle)
    {
        var bloom = Instantiate(particle) as GameObject;
        bloom.transform.parent = transform;
        // The instance is centred on the cell in x and y; its z takes the instance's own world z
        // value as its local z.
        bloom.transform.localPosition = new Vector3(0, 0, bloom.transform.position.z);
    }
    public override IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers)
    {
        // Each sprite is registered only if a manager exists for its tag; sprites without a
        // manager are skipped and their visibility is left unchanged.
        if (managers.ContainsKey(BGSprite.tag))
		{
			BGSprite.enabled = true;
			managers[BGSprite.tag].AddSprite(BGSprite);
			BGSprite.Visible = true;
		}
		
		if (managers.ContainsKey(DisableSprite.tag))
		{
			DisableSprite.enabled = true;
			managers[DisableSprite.tag].AddSprite(DisableSprite);
			DisableSprite.Visible = true;
		}
		
		if (managers.ContainsKey(StarSprite.tag))
		{
			StarSprite.enabled = true;
			managers[StarSprite.tag].AddSprite(StarSprite);
			StarSprite.Visible = true;
		}
		
		if (managers.ContainsKey(GlimmerSprite.tag))
		{
			// The glimmer sprite is linked to its manager explicitly and registered while visible,
			// then hidden, so it stays hidden until OnGlimmer shows it.
			GlimmerSprite.Visible = true;
			GlimmerSprite.managed = true;
			GlimmerSprite.manager = managers[GlimmerSprite.tag];
			managers[GlimmerSprite.tag].AddSprite(GlimmerSprite);
			GlimmerSprite.Visible = false;
		}

		// The number display registers its own sprites before the base class registers the rest.
		yield return AssetLoader.Instance.StartCoroutine(NumberDisplay.SetSpriteManager(managers));

        yield return AssetLoader.Instance.StartCoroutine(base.SetSpriteManager(managers));
    }

    /// <summary>
    /// Sets the number's text colour, shadow colour and shadow switch; Start and LoadConfig both
    /// use it.
    /// </summary>
    public void Configure(Color textColor, Color blurColor, bool showBlurText)
    {
        NumberDisplay.Color = textColor;
        NumberDisplay.ShadowColor = blurColor;
        NumberDisplay.ShadowEnabled = showBlurText;
    }
}

/*
 * A pull lever that plays lever animations on press, release and tap, and dispatches a SPIN
 * selection when tapped while shown. Visibility is the lever's visibility, and showing the lever
 * also recomputes the touch rectangle. The "enable" display property maps directly onto Visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pull : DisplayElement
{
	#region Serialized Data
    public Sprite2D lever;
	#endregion
	
	#region Properities
	private Sprite2D Lever { get { return lever; } set { lever = value; } }
	#endregion

	#region Unity API
	protected override void Awake ()
	{
		base.Awake(); 
		
		Debug.Log(name + " lever: " + Lever);
		
		// Animation 1 plays on press, 0 on release, and 2 on a tap or when the lever is shown.
		AddEventListener(ButtonEventTypes.DOWN, OnButtonDown);
		AddEventListener(ButtonEventTypes.UP, OnButtonUp);
		AddEventListener(ButtonEventTypes.ACTIVATED, OnButtonClick);
	}
	
	protected void Start()
	{
	    Visible = true;
	}
	#endregion

	#region Public API
	public override IEnumerator SetSpriteManager (Dictionary<string, SpriteManager> managers)
	{
	    if (managers.ContainsKey(Lever.tag))
		{
			Lever.enabled = true;
			managers[Lever.tag].AddSprite(Lever);
			// Once registered with its manager, the lever is hidden until something sets Visible
			// to true.
			Visible = false;
		}
		
		yield return AssetLoader.Instance.StartCoroutine(base.SetSpriteManager(managers));
	}
	#endregion

	#region Properties
	public override float Width
	{
		get { return lever.width; }
	}

	public override float Height
	{
		get { return lever.height; }
	}

	public override bool Visible
	{
		get { return Lever.Visible; }
		set {
		    // Only showing the lever recomputes TouchBounds and restarts animation 2; hiding it
		    // just clears the sprite's visibility.
		    Lever.Visible = value;
		    
		    if (value)
		    {
		        TouchBounds = CalculateTouchBounds();
		        
		        Lever.enabled = true;
		        Lever.PlayAnim(2);
		    }
		}
	}	
	#endregion

	#region Protected API
	protected override bool SetDisplayElementProperty (string key, object value)
	{
	    bool success = false;
	    
	    if (key.Equals("enable"))
	    {    
            // The value must be a bool; any other type makes the cast throw. Keys other than
            // "enable" return false.
            Visible = (bool)value;
            success = true;
	    }
	    
	    return success;
	}
	#endregion

	#region Private API
	private void OnButtonDown(TEvent e)
	{
	    Lever.PlayAnim(1);
	}
	
	private void OnButtonUp(TEvent e)
	{
	    Lever.PlayAnim(0);  
	}
	
	private void OnButtonClick(TEvent e)
	{
	    // A tap on a hidden lever dispatches nothing.
	    if (Visible)
	    {
		    Lever.PlayAnim(2);
		    DispatchEvent(new DisplayEvent(DisplayEventTypes.SELECT, ID, "SPIN", true));
		}
	}
	
	protected Rect CalculateTouchBounds()
	{
		Rect bounds = new Rect();
		bounds.width = Width;
		bounds.height = Height;
		// Maps the centre-origin, y-up position to a top-left rect. Example: on an 800×600 screen
		// with a 100×80 lever at (30, 10), x = 400 + 30 − 50 = 380 and y = (600 − 80)/2 − 10 =
		// 250.
		bounds.y = (Screen.height - Height) / 2f - Transform.position.y;
		bounds.x = Screen.width / 2 + Transform.position.x - Width / 2f;
		
		return bounds;
	}
	#endregion
}

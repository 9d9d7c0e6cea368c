/*
 * A turn counter that shows the current and maximum spin counts in two text meshes over a
 * background sprite. Both counts start at zero in Awake. Each TurnEvent updates one of them: one
 * listener handles both SET_MAX and SET_CUR, and branches on the event's type. Each setter writes
 * its number straight to its text mesh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spin : DisplayElement
{
	#region Serialized Data
    public TextMesh currentSpinText;
    public TextMesh maxSpinText;
	public Sprite2D background;
	#endregion
	
	#region Private Variables
	// ---------------------------------------------------------------------
	private int mCurrentSpin;
	/// <summary>
	/// The private setters update the matching text mesh, so these values change only through Awake
	/// and OnSpinSet.
	/// </summary>
	private int mMaxSpin;
	
    #endregion
    
    #region Properities
    // ---------------------------------------------------------------------
    private TextMesh CurrentSpinText { get { return currentSpinText; } set { currentSpinText = value; } }
    private TextMesh MaxSpinText { get { return maxSpinText; } set { maxSpinText = value; } }
    
    // ---------------------------------------------------------------------
    public int CurrentSpin
    {
        get { return mCurrentSpin; }
        private set 
        { 
            mCurrentSpin = value;
            CurrentSpinText.text = string.Empty + value;
        }
    }
    
    public int MaxSpin
    {
        get { return mMaxSpin; }
        private set 
        { 
            mMaxSpin = value;
            MaxSpinText.text = string.Empty + value;
        }
    }
    
	// ---------------------------------------------------------------------
    private Sprite2D Background { get { return background; } set { background = value; } }
	#endregion
	
	#region Unity API
	protected override void Awake ()
	{
	    // Both text meshes are checked before base.Awake runs; if either is missing, the element
	    // throws.
	    if (CurrentSpinText == null || MaxSpinText == null)
		{
            throw new InvalidOperationException("Unable to create a " + this.GetType().Name + ", it requires serialized links to two NumberDisplay objects.");
        }
        
		base.Awake();

		// The counters are set through their setters so both texts show 0 right away.
		CurrentSpin = 0;
		MaxSpin = 0;
		
		// Both texts start white through their materials' _Color property.
		CurrentSpinText.renderer.material.SetColor("_Color", Color.white);
		MaxSpinText.renderer.material.SetColor("_Color", Color.white);
		
		// Event handlers
		AddEventListener(TurnEventTypes.SET_MAX,    OnSpinSet);
		AddEventListener(TurnEventTypes.SET_CUR,    OnSpinSet);
	}
	#endregion

	#region Public API
	public override IEnumerator SetSpriteManager (Dictionary<string, SpriteManager> managers)
	{
	    // The background is registered and shown only if a manager exists for its tag; otherwise
	    // it is left as it was.
	    if (managers.ContainsKey(Background.tag))
		{
			Background.enabled = true;
			managers[Background.tag].AddSprite(Background);
			Background.Visible = true;
		}
		
		yield return AssetLoader.Instance.StartCoroutine(base.SetSpriteManager(managers));
	}
	#endregion

	#region Properties
	public override bool CanSetWidth
	{
		get { return Background.CanSetWidth; }
	}

	public override float Width
	{
		get { return background.width; }
		set 
		{
		    if (CanSetWidth)
		    {
			    Background.width = value;
	        }
		}
	}

	public override bool CanSetHeight
	{
		get { return Background.CanSetHeight; }
	}

	public override float Height
	{
		get { return background.height; }
		set 
		{
		    if (CanSetHeight)
		    {
			    Background.height = value;
	        }
		}
	}
	#endregion

	#region Protected API
	/// <summary>
	/// Spin accepts no display properties and always reports failure.
	/// </summary>
	protected override bool SetDisplayElementProperty (string key, object value)
	{
		return false;
	}
	#endregion

	#region Private API
	private void OnSpinSet(TEvent e)
	{
	    TurnEvent evt = e as TurnEvent;
	    
	    // The same handler serves both event types, so the event's own type decides which counter
	    // changes. Any other type leaves both counters unchanged.
	    switch (evt.TurnEventType)
	    {
	        case TurnEventTypes.SET_MAX :
	            MaxSpin = evt.Spin;
	            break;
	            
	        case TurnEventTypes.SET_CUR :
	            CurrentSpin = evt.Spin;
	            break;
	            
	        default :
	            break;
	    }
	}
	#endregion
}

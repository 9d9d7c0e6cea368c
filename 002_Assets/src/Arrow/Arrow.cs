/*
 * Wraps a required Sprite2D as an arrow button on MovieClip. Awake caches the sprite, starts
 * disabled and routes button DOWN, UP and ACTIVATED events to handlers that play the sprite's
 * first animation, revert it to static, or do nothing; the first two are skipped while Enable is
 * false. Each X, Y, Width or Height write recomputes TouchBounds from the sprite size and the
 * screen centre.
 */
using UnityEngine;

[RequireComponent(typeof(Sprite2D))]
public class Arrow : MovieClip
{
	private bool mEnable;
	private Sprite2D mArrowSprite;
	
	public bool Enable
	{ 
		set 
		{ 
			if ( Enable != value )
			{
				mEnable = value;
			}
		} 
		get{ return mEnable; }
	}
	
	/// <summary>
	/// The arrow sprite.
	/// </summary>
	public Sprite2D ArrowSprite
	{
		get { return mArrowSprite; }	
		private set { mArrowSprite = value; }
	}
	
	protected override void Awake() 
	{
		base.Awake();	
		
		ArrowSprite = GetComponent(typeof(Sprite2D)) as Sprite2D;
		
		// init
		mEnable = true;
		// mEnable was just set true, so the setter's change check passes and the arrow starts
		// disabled.
		Enable = false; // initial state
		
		AddEventListener( ButtonEventTypes.DOWN, OnMouseOver );
		AddEventListener( ButtonEventTypes.UP, OnMouseOut );
		AddEventListener( ButtonEventTypes.ACTIVATED, OnMouseClick );
	}
	
	private void LayoutTouchBounds()
	{
		Vector3 trans = Transform.position;
		Vector2 size = new Vector2(ArrowSprite.width, ArrowSprite.height);

		// With an 800x600 screen, position (100, 50) and an unrotated 40x20 sprite, x becomes
		// 100+400 = 500 and y becomes 300-50-10 = 240.
		trans.x += (Screen.width / 2) + (ArrowSprite.Transform.rotation.z != 0 ? -size.x : 0);
		trans.y = (Screen.height/2) - trans.y - size.y / 2;				

		TouchBounds = new Rect( trans.x, trans.y, ArrowSprite.width, ArrowSprite.height );
	}
	
	/// <summary>
	/// Only the setter is overridden, so reading X uses the base getter.
	/// </summary>
	public override float X
	{
		set
		{
			base.X = value;
			
			LayoutTouchBounds();
		}	
	}
	
	public override float Y
	{
		set
		{
			base.Y = value;
			
			LayoutTouchBounds();
		}	
	}
	
	public override float Width 
	{ 
		get { return ArrowSprite.width; }
		set
		{
			ArrowSprite.width = value;
			
			LayoutTouchBounds();
		}
	}
	
	public override float Height 
	{ 
		get { return ArrowSprite.height; }
		set
		{
			ArrowSprite.height = value;
			
			LayoutTouchBounds();
		}
	}
	
    /// <summary>Sets the visible state.</summary>
	public override bool Visible
	{
		get { return !ArrowSprite.IsHidden(); }
		set { ArrowSprite.Hide( !value ); }
	}
	
	private void OnMouseOver(TEvent e)
	{
		if( Enable )
		{
			ArrowSprite.PlayAnim( 0 );
		}
	}
	
	private void OnMouseOut(TEvent e)
	{
		if( Enable )
		{
			ArrowSprite.RevertToStatic();
		}
	}
	
	private void OnMouseClick(TEvent e)
	{
	}
}

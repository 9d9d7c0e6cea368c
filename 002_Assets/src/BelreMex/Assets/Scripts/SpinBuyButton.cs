/*
 * A dialog button that pairs a background sprite with a TextMesh label and keeps a screen-space
 * touch rectangle in step with its position and size. Awake checks the background link, caches the
 * text and renderer components, enables the button and hooks DOWN and UP events so the background
 * plays a pressed animation and then returns to its static frame. While disabled, the button drops
 * its own button events at dispatch and shows background animation 0. Visibility changes also pass
 * to an optional child button.
 */
using UnityEngine;

/// <summary>
/// A button usesd in the SpinBuyDialog.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(TextMesh))]
public class SpinBuyButton : MovieClip
{
	#region -------- F I E L D S --------
	
	public Sprite2D background;
	#endregion
	
	#region -------- P R I V A T E   F I E L D S --------

	public Sprite2D Background
	{
		get { return this.background; }
		set { this.background = value; }
	}

	private TextMesh mText;

	public TextMesh Text
	{
		get { return this.mText; }
		private set	{ this.mText = value; }
	}

	private MeshRenderer mTextRenderer;

	private MeshRenderer TextRenderer
	{
		get { return this.mTextRenderer; }
		set	{ this.mTextRenderer = value; }
	}

	private bool mButtonEnabled;

	public bool ButtonEnabled
	{
		get { return this.mButtonEnabled; }
		set
		{
			// When the button is disabled while the pointer state is MOUSE_OVER, an UP event is
			// sent first, while mButtonEnabled is still true, so the dispatch filter lets it
			// through and the press animation is released before animation 0 starts.
			if(value == false && this.ButtonState == ButtonState.MOUSE_OVER) this.DispatchEvent(new ButtonEvent(ButtonEventTypes.UP, this.GameObject));
			this.mButtonEnabled = value;
            if (value) { Background.RevertToStatic(); } else { Background.PlayAnim(0); }
        }
	}
	
	private SpinBuyButtonOnShowCallback mOnShowCallback;
	
	public SpinBuyButtonOnShowCallback OnShowCallback
	{
		get { return this.mOnShowCallback; }
		private set	{ this.mOnShowCallback = value; }
	}
	
	private bool mIncludedInDialog;
	public bool IncludedInDialog
	{
		get { return this.mIncludedInDialog; }
		set { this.mIncludedInDialog = value; }
	}

	private SpinBuyButton mChildButton;
	public SpinBuyButton ChildButton
	{
		get { return this.mChildButton; }
		set { this.mChildButton = value; }
	}
	
	#endregion

	#region -------- M E T H O D S --------
	
	protected override void Awake()
    {
        if (this.Background == null)
		{
			// The background must be linked in the inspector, because Width, Height, Visible and
			// the ButtonEnabled setter all dereference it.
			throw new System.InvalidOperationException("Unable to create a SpinBuyButton, missing link to the background PackedSprite.");
		}
		
		this.Text = this.GetComponent(typeof(TextMesh)) as TextMesh;
		this.TextRenderer = this.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
		
		base.Awake();
		
		// Going through the setter also puts the background on its static frame.
		this.ButtonEnabled = true;
		
		this.AddEventListener(ButtonEventTypes.DOWN, this.OnMouseDown);
		this.AddEventListener(ButtonEventTypes.UP, this.OnMouseUp);
    }
	
	#endregion
	#region -------- S I Z I N G   V A R I A B L E S --------
	
	public override float X
	{
		set
		{
			base.X = value;
			
			// Touch bounds are screen-space values derived from the transform, so every move or
			// resize must recompute them.
			this.UpdateTouchBounds();
		}
	}
		
	public override float Y
	{
		set
		{
			base.Y = value;
			
			this.UpdateTouchBounds();
		}
	}
	
	public override float Width
	{
		get
		{
			// Size comes from the background sprite, not from the text.
			return this.Background.width;
		}

		set 
		{
			this.Background.width = value;
			
			this.UpdateTouchBounds();
		}
	}
	
	public override float Height
	{
		get
		{
			return this.Background.height;
		}

		set 
		{
			this.Background.height = value;
			
			this.UpdateTouchBounds();
		}
	}
	
	private bool mIsVisible;
	public override bool Visible
	{
	    get { return this.mIsVisible; }
	    set
	    {
			this.mIsVisible = value;
	        this.Background.Visible = value;
	        this.TextRenderer.enabled = value;
	        // In the dialog, the child is the price label under the buy button, so it is hidden
	        // and shown together with that button.
	        if (this.ChildButton != null) this.ChildButton.Visible = value;
	    }
	}

	#endregion

	#region -------- E V E N T   D I S P A T C H E R   M E T H O D S --------
	
	/// <summary>
	/// A false return means the event was not sent. Events that are not ButtonEvents, such as sound
	/// or display events, still go out while the button is disabled.
	/// </summary>
	public override bool DispatchEvent(TEvent evt)
    {
		// if this button is disabled, do not dispatch button events
		if (!(evt is ButtonEvent) || this.ButtonEnabled)
		{
	        return base.DispatchEvent(evt);
		}
		
		return false;
    }

	public override bool DispatchEvent(TEvent evt, float delay)
    {
        // if this button is disabled, do not dispatch button events
		if (!(evt is ButtonEvent) || this.ButtonEnabled)
		{
	        return base.DispatchEvent(evt, delay);
		}
		
		return false;
    }
	#endregion
	
	#region -------- C O N F I G U R A T I O N   M E T H O D S --------
	
	public void Configure(string name, string text, SpinBuyButtonOnShowCallback onShow)
	{
		this.name = name;
		// Setting Y also refreshes the touch bounds. The owning dialog sets the final Y later when
		// it restacks.
		this.Y = 0;
		this.Text.text = text;
		this.OnShowCallback = onShow;
	}
	#endregion
	#region -------- U P D A T I N G   P O S I T I O N   M E T H O D S --------
	
	private void UpdateTouchBounds()
    {
		Vector3 pos = this.Transform.position;
		pos = Camera.main.WorldToScreenPoint(pos);

		// WorldToScreenPoint measures y from the bottom of the screen, so y is flipped against
		// Screen.height to get a top-left rectangle centred on the button. Example: screen height
		// 768, centre at screen point (400, 500) and size 200 by 60 give Rect(300, 238, 200, 60).
		// This needs a Camera.main.
		this.TouchBounds = new Rect(pos.x - (this.Width / 2), Screen.height - pos.y - (this.Height / 2), this.Width, this.Height);
    }
	#endregion
	
	#region -------- E V E N T   H A N D L I N G   M E T H O D S --------

    private void OnMouseDown(TEvent e)
    {
        Background.PlayAnim(1);
    }
    private void OnMouseUp(TEvent e)
    {
        Background.RevertToStatic();
    }
	#endregion
}

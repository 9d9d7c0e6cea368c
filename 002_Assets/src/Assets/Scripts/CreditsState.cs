/*
 * Shows a scrolling credits text inside a clipped region, using a second orthographic camera that
 * renders only the scroll-view layer over the main camera. Touch drags move the text directly, and
 * a release starts a fling that slows to a stop. A thin scroll bar is drawn with OnGUI; it fades
 * in while scrolling and fades out once motion stops and no finger is down. Visible switches the
 * component and its objects on and off, so Update and OnGUI only run while the state is shown.
 */
using System.Collections;
using UnityEngine;

public class CreditsState : ElreviaMenuState
{
	public TextAsset m_CreditsText;
	public LayerMask m_ScrollViewLayer;
	
	private TextAsset CreditsText { get { return m_CreditsText; } }
	
	/// <summary>
	/// Fling slow-down in units per second squared; a 500 unit/s fling stops after 0.5 seconds.
	/// </summary>
	private static float _SCROLL_VELOCITY_DECAY_RATE = 1000f;
	/// <summary>
	/// Alpha change per second, so a full fade in either direction takes a quarter of a second.
	/// </summary>
	private static float _FADE_OUT_RATE = 4f;
	private static float _FADE_IN_RATE = 4f;
	
	private bool mVisible;
	private bool Visible { get { return mVisible; }
		set
		{
			enabled = value;
			mVisible = value;
			this.gameObject.SetActiveRecursively(value);
			CreditsLabel.Visible = true;
		}
	}
	
	private Text2D mCreditsLabel;
	private Text2D CreditsLabel { get { return mCreditsLabel; } set { mCreditsLabel = value; } }
	
	private Camera mCreditsCamera;
	private Camera CreditsCamera { get { return mCreditsCamera; } set { mCreditsCamera = value; } }
	
	private Vector2 mScrollBounds;
	private Vector2 ScrollBounds { get { return mScrollBounds; } set { mScrollBounds = value; } }
	
	private float mScrollOffset;
	/// <summary>
	/// Moving the offset moves the label and sets the bar position as a fraction of the scroll
	/// range. With bounds (200, 700), an offset of 450 gives 0.5.
	/// </summary>
	private float ScrollOffset { get { return mScrollOffset; }
		set
		{
			mScrollOffset = value;
			CreditsLabel.transform.position = new Vector3(0, value, 0);
			ScrollBarPercentage = (value - ScrollBounds.x)/Mathf.Abs(ScrollBounds.x - ScrollBounds.y);
		}
	}
	
	private float mScrollVelocity;
	private float ScrollVelocity { get { return mScrollVelocity; }
		set
		{
			mScrollVelocity = value;
			// A stop with no finger down sets the bar's target alpha to 0 so it fades out.
			if(value == 0f && !Touched)
			{
				ScrollBarAlpha = new Vector2(ScrollBarAlpha.x, 0f);
			}
		}
	}
	
	private TouchObject mScrollArea;
	private TouchObject ScrollArea { get { return mScrollArea; } set { mScrollArea = value; } }
	
	private GUIStyle mScrollBarStyle;
	private GUIStyle ScrollBarStyle { get { return mScrollBarStyle; } set { mScrollBarStyle = value; } }
	
	private GUIStyle mScrollBarThumbStyle;
	private GUIStyle ScrollBarThumbStyle { get { return mScrollBarThumbStyle; } set { mScrollBarThumbStyle = value; } }
	
	private Rect mScrollBarRect;
	private Rect ScrollBarRect { get { return mScrollBarRect; } set { mScrollBarRect = value; } }
	
	private float mScrollBarThumbHeight;
	private float ScrollBarThumbHeight { get { return mScrollBarThumbHeight; } set { mScrollBarThumbHeight = value; } }
	
	private float mScrollBarPercentage;
	private float ScrollBarPercentage { get { return mScrollBarPercentage; } set { mScrollBarPercentage = value; } }
	
	private Vector2 mScrollBarAlpha;
	/// <summary>
	/// x is the current bar alpha and y is the alpha it fades toward.
	/// </summary>
	private Vector2 ScrollBarAlpha { get { return mScrollBarAlpha; } set { mScrollBarAlpha = value; } }
	
	private bool mTouched;
	private bool Touched { get { return mTouched; } set { mTouched = value; } }
	
	protected override void Awake()
	{
		base.Awake();
		
		ScrollBarAlpha = new Vector2(0f, 0f);
		
		// Stays disabled until OnEnter or OnPop sets Visible, so Update and OnGUI don't run while
		// the credits are hidden.
		enabled = false;
	}

	protected void Update()
	{
		if(ScrollVelocity != 0f)
		{
			Scroll(ScrollVelocity * Time.deltaTime);
			if(ScrollVelocity > 0f)
			{
				ScrollVelocity -= _SCROLL_VELOCITY_DECAY_RATE * Time.deltaTime;
				
				// Clamps to zero so the decay can't overshoot and reverse the direction of the
				// fling.
				if(ScrollVelocity < 0f) ScrollVelocity = 0f;
			}
			else
			{
				ScrollVelocity += _SCROLL_VELOCITY_DECAY_RATE * Time.deltaTime;
				
				if(ScrollVelocity > 0f) ScrollVelocity = 0f;
			}
		}
		
		if(ScrollBarAlpha.x != ScrollBarAlpha.y)
		{
			Vector2 tmpAlpha = ScrollBarAlpha;
			if(tmpAlpha.x < tmpAlpha.y){
				tmpAlpha.x += Time.deltaTime * _FADE_IN_RATE;
				tmpAlpha.x = Mathf.Min(tmpAlpha.x, tmpAlpha.y);
			}
			else
			{
				tmpAlpha.x -= Time.deltaTime * _FADE_OUT_RATE;
				tmpAlpha.x = Mathf.Max(tmpAlpha.x, tmpAlpha.y);
			}
			
			ScrollBarAlpha = tmpAlpha;
		}
	}

	protected void OnGUI()
	{
		if(ScrollBarAlpha.x > 0f)
		{
			Color prevClr = GUI.color;
			GUI.color = new Color(1f, 1f, 1f, ScrollBarAlpha.x);
			GUI.Box(ScrollBarRect, string.Empty, ScrollBarStyle);
			// The thumb travels over the bar height minus its own height, so at a fraction of 1
			// its bottom meets the bar's bottom.
			Rect sliderRect = new Rect(ScrollBarRect.x, ScrollBarRect.y + ScrollBarPercentage * (ScrollBarRect.height - ScrollBarThumbHeight), ScrollBarRect.width, ScrollBarThumbHeight);
			GUI.Box(sliderRect, string.Empty, ScrollBarThumbStyle);
			// Restores the colour so later GUI drawing isn't tinted by the fade.
			GUI.color = prevClr;
		}
	}
	
	public override IEnumerator OnLoad()
	{
		AssetLoader loader = AssetLoader.Instance;
		
		yield return loader.StartCoroutine(base.OnLoad());

		ElreviaStateMachine machine = GameStateMachine.Instance as ElreviaStateMachine;
		
		ScrollBarStyle = machine.DefaultSkin.GetStyle("Custom Verticle Scroll Bar");
		ScrollBarThumbStyle = machine.DefaultSkin.GetStyle("Custom Verticle Scroll Bar Thumb");
		
		CreateSmallElreviaLogo();

		CreateHeader();

		CreateScrollCamera();
		CreateCreditsLabel();
		Layout();
	}
	
	public override void OnEnter(IGameState previous)
	{
		base.OnEnter(previous);
		
		// Starts the bar fully visible and fading out, which hints that the text can scroll.
		ScrollBarAlpha = new Vector2(1f, 0f);
		
		Visible = true;	
	}
	
	public override void OnExit()
	{
		base.OnExit();
		Visible = false;
	}

	public override void OnPush()
	{
		base.OnPush();
		Visible = false;
	}

	public override void OnPop(IGameState previous)
	{
		base.OnPop(previous);
		
		ScrollBarAlpha = new Vector2(1f, 0f);
		
		Visible = true;
	}

	protected void CreateScrollCamera()
	{
		Camera mainCam = Camera.main;
		
		GameObject go = new GameObject("Credits Camera");
		go.transform.parent = this.transform;
		
		CreditsCamera = go.AddComponent<Camera>();
		
		CreditsCamera.orthographic = true;
		CreditsCamera.transform.position = new Vector3(0, 0, -200f);
		// Draws after the main camera, and with clearFlags Nothing it keeps the main image
		// underneath.
		CreditsCamera.depth = mainCam.depth + 1;
		
		CreditsCamera.far = 300f;
		CreditsCamera.cullingMask = m_ScrollViewLayer.value;
		CreditsCamera.orthographicSize = mainCam.orthographicSize;
		
		CreditsCamera.clearFlags = CameraClearFlags.Nothing;
		
		// The touch handler sits on this state's own object; TouchBounds set in Layout limits it
		// to the scroll region.
		ScrollArea = this.gameObject.AddComponent<TouchObject>();
		ScrollArea.AddEventListener(TouchInteractionEventTypes.MOVED, OnScroll);
		ScrollArea.AddEventListener(TouchInteractionEventTypes.RELEASED, OnScrollReleased);
		ScrollArea.AddEventListener(TouchInteractionEventTypes.MOVED_OUTSIDE, OnScrollReleased);
		ScrollArea.AddEventListener(TouchInteractionEventTypes.DOWN_INSIDE, OnScrollStarted);
		ScrollArea.AddEventListener(TouchInteractionEventTypes.MOVED_INSIDE, OnScrollStarted);
	}
	
	protected void CreateCreditsLabel()
	{
		CreditsLabel = CreateLabel(CreditsText.text, "creditslabel");
		
		CreditsLabel.Text.anchor = TextAnchor.UpperCenter;
		
		// Placed on the ScrollView layer so the credits camera, whose culling mask comes from
		// m_ScrollViewLayer, can render it.
		CreditsLabel.gameObject.layer = LayerMask.NameToLayer("ScrollView");
	}

	protected void Layout()
	{
		Header.Y = Screen.height / 2;
		
		float topBoundary = Screen.height/2 + (2f * Logo.offset.y) - ButtonVerticalMargin;
		float bottomBoundary = -Screen.height/2 + ButtonVerticalMargin;
		
		float height = Mathf.Abs(topBoundary - bottomBoundary);
		
		Debug.Log("this.Watermark.BottomRight.y: " + Watermark.BottomRight.y);
		float controlsBoundary = -Watermark.BottomRight.y + ButtonVerticalMargin;

		// For the BINGO asset pack the bar starts at the top boundary instead of just below the
		// watermark.
		if(AssetLoader.GetAssetPack() == ElreviaAssetPacks.BINGO)
		{
			controlsBoundary = topBoundary;
		}

		ScrollBarRect = new Rect(Screen.width - ScrollBarStyle.fixedWidth - 5f,
		                    controlsBoundary,
		                    ScrollBarStyle.fixedWidth,
		                    height);
		
		CreditsCamera.pixelRect = new Rect(ButtonVerticalMargin, ButtonVerticalMargin, Screen.width - (2 * ButtonVerticalMargin), height);
		// Half the pixel height as orthographic size gives one world unit per screen pixel inside
		// the viewport.
		CreditsCamera.orthographicSize = CreditsCamera.pixelRect.height / 2f;
		
		CreditsCamera.transform.position = new Vector3(0,
		                                             ((CreditsCamera.rect.height + CreditsCamera.rect.y) - 1f) * Screen.height/2f,
		                                             -200f);
		
		ScrollArea.TouchBounds = new Rect(0f, topBoundary, Screen.width, height);
		
		CreditsLabel.transform.position = new Vector3(0, topBoundary, 0);
		
		// The range runs from the top boundary to the point where the label's remainder beyond the
		// viewport height has scrolled into view. A 1000-unit label in a 500-unit view gives a
		// range of 500.
		ScrollBounds = new Vector2(topBoundary, topBoundary + (CreditsLabel.renderer.bounds.size.y - CreditsCamera.orthographicSize * 2));
		ScrollOffset = topBoundary;

		// Thumb size is the visible height divided by the scroll range, times the bar height. A
		// 500 view with a 500 range gives a 500 thumb, the whole bar.
		ScrollBarThumbHeight = height/Mathf.Abs(ScrollBounds.y - ScrollBounds.x) * height;
	}

	private void Scroll(float delta)
	{
		// Negation followed by subtraction means newOffset = prevOffset + delta, so an upward drag
		// raises the offset and the label.
		delta *= -1f;
		
		float prevOffset = ScrollOffset;
		float newOffset = prevOffset - delta;
		
		float tmp = Mathf.Clamp(newOffset, ScrollBounds.x, ScrollBounds.y);
		
		// Hitting either end stops any fling so it doesn't keep pressing against the bound.
		if(tmp != newOffset)
		{
			newOffset = tmp;
			ScrollVelocity = 0f;
		}
		
		ScrollOffset = newOffset;
		
		ScrollBarAlpha = new Vector2(ScrollBarAlpha.x, 1f);
	}

	private void OnScroll(TEvent e)
	{
		TouchInteractionEvent ev = e as TouchInteractionEvent;
		TouchInfo touch = ev.PointerInfo;
		
		Scroll(touch.DeltaPosition.y);
	}

	private void OnScrollReleased(TEvent e)
	{
		Touched = false;
		
		TouchInteractionEvent ev = e as TouchInteractionEvent;
		TouchInfo touch = ev.PointerInfo;
		
		// Skips the fling when no time has passed, which avoids dividing by zero.
		if(touch.DeltaTime > 0f)
		{
			// Fling speed is the last drag step divided by its duration, in units per second, and
			// Update then slows it.
			ScrollVelocity = touch.DeltaPosition.y/touch.DeltaTime;
		}
	}

	private void OnScrollStarted(TEvent e)
	{
		Touched = true;
		
		// Touching stops any fling in progress, and because Touched is already true the bar does
		// not fade out.
		ScrollVelocity = 0f;
	}
}

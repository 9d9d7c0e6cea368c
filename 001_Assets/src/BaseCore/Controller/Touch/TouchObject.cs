/*
 * Screen-space touch area that owns a platform-specific touch dispatcher and exposes the
 * interaction state that dispatcher reads and writes. Awake picks mouse input in the editor and on
 * non-mobile players, and finger input on iPhone and Android. Touch-interaction listeners and
 * events are routed to that dispatcher, and all others go to the base dispatcher. Bounds tests
 * convert screen positions to coordinates relative to TouchBounds.
 */
using UnityEngine;

public class TouchObject : MonoEventDispatcher, IScreenInteractiveObject, ITouchInteractiveObject
{
	public Rect touchBounds;
	public Rect TouchBounds
	{
		get { return touchBounds; }
		set { touchBounds = value; }
	}
	private TouchEventDispatcher mTouchEventDispatcher;
	private TouchEventDispatcher TouchEventDispatcher
	{
		get { return mTouchEventDispatcher; }
		set { mTouchEventDispatcher = value; }
	}
	protected override void Awake()
	{
		base.Awake();
		// InteractingTouch is a struct property, so Clear here acts on the returned copy.
		InteractingTouch.Clear();
		if (UnityEngine.Application.isEditor)
		{
			TouchEventDispatcher = new MousePointerEventDispatcher(this);
		}
		else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ||
				 UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
		{
			TouchEventDispatcher = new TouchTouchEventDispatcher(this);
		}
		else
		{
			TouchEventDispatcher = new MousePointerEventDispatcher(this);
		}
		// This must come after the dispatcher is created, because the setter forwards the value to
		// TouchEventDispatcher.Enable.
		InteractiveEnabled = true;
	}
	protected virtual void OnDisable()
	{
		if (TouchEventDispatcher != null)
		{
			TouchEventDispatcher.Enable = false;
		}
	}
	protected virtual void OnEnable()
	{
		if (TouchEventDispatcher != null)
		{
			TouchEventDispatcher.Enable = true;
		}
	}

	public override void AddEventListener(System.Enum type, EventListenerCallback listener)
	{
		AddEventListener(type, listener, null);
	}
	public override void AddEventListener(System.Enum type, EventListenerCallback listener, object args)
	{
		if (type is TouchInteractionEventTypes)
		{
			TouchEventDispatcher.AddEventListener(type, listener, args);
		}
		else
		{
			base.AddEventListener(type, listener, args);
		}
	}
	public override bool DispatchEvent(TEvent evt)
	{
		if (evt is TouchInteractionEvent)
		{
			return TouchEventDispatcher.DispatchEvent(evt as TouchInteractionEvent);
		}
		return base.DispatchEvent(evt);
	}
	public override bool HasEventListener(System.Enum type)
	{
		if (type is TouchInteractionEventTypes)
		{
			return TouchEventDispatcher.HasEventListener(type);
		}
		return base.HasEventListener(type);
	}
	public override void RemoveEventListener(System.Enum type, EventListenerCallback listener)
	{
		RemoveEventListener(type, listener, null);
	}
	public override void RemoveEventListener(System.Enum type, EventListenerCallback listener, object args)
	{
		if (type is TouchInteractionEventTypes)
		{
			TouchEventDispatcher.RemoveEventListener(type, listener, args);
		}
		else
		{
			base.RemoveEventListener(type, listener, args);
		}
	}

	private bool mIsBeingInteractedWith;
	public bool IsBeingInteractedWith
	{
		get { return mIsBeingInteractedWith; }
		set { mIsBeingInteractedWith = value; }
	}
	private TouchInfo mInteractingTouch;
	public TouchInfo InteractingTouch
	{
		get { return mInteractingTouch; }
		set { mInteractingTouch = value; }
	}
	/// <summary>
	/// Subtracts the bounds origin. Example: bounds at x=100, y=50 map screen point (150,60) to
	/// (50,10).
	/// </summary>
	public Vector2 RelativePosition(Vector2 screenPosition)
	{
		screenPosition.x -= TouchBounds.x;
		screenPosition.y -= TouchBounds.y;
		return screenPosition;
	}
	public bool IsInsideInteractionBounds(Vector2 localPosition)
	{
		if (InteractiveEnabled)
		{
			// Right and bottom edges are excluded. With width 200, local x=200 is outside. All
			// positions count as outside while interaction is disabled.
			return ((localPosition.x >= 0 && localPosition.x < TouchBounds.width) && (localPosition.y >= 0 && localPosition.y < TouchBounds.height));
		}
		return false;
	}
	private bool mInteractiveEnabled;
	public virtual bool InteractiveEnabled
	{
		get { return mInteractiveEnabled; }
		set
		{
			mInteractiveEnabled = value;
			// Turning interaction off while a touch is active makes the dispatcher release it and
			// send CANCELLED.
			TouchEventDispatcher.Enable = value;
		}
	}
	private void OnDebugGUI()
	{
		Color tmp = GUI.color;
		Color color = tmp;
		// The box is drawn more opaque while a touch is active, and the previous GUI colour is
		// restored afterwards.
		color.a = IsBeingInteractedWith ? 0.5f : 0.25f;
		GUI.color = color;
		GUI.Box(TouchBounds, (string)null);
		GUI.color = tmp;
	}
}

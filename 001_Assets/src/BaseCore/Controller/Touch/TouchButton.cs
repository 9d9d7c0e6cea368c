/// <summary>
/// Touch area that behaves as a button, built on top of its inherited touch-interaction events.
/// Listeners and events typed as ButtonEventTypes go to a private ButtonEventDispatcher, and
/// everything else falls through to TouchObject. In Awake it subscribes to its own touch events and
/// translates them. DOWN_INSIDE and MOVED_INSIDE set Pressed and send DOWN. MOVED_OUTSIDE and
/// CANCELLED set Idle and send UP. RELEASED sends UP, then ACTIVATED, unless
/// activatesOnTouchDownUpInsideOnly is set and the press began by dragging in. Every button event
/// carries the interacting touch's tap count.
/// </summary>
public class TouchButton : TouchObject, IButton
{
	public bool activatesOnTouchDownUpInsideOnly;

	private ButtonState mButtonState;
	public ButtonState ButtonState 
	{ 
		get { return mButtonState; }
		private set { mButtonState = value; }
	}

	private ButtonEventDispatcher mButtonEventDispatcher;
	private ButtonEventDispatcher ButtonEventDispatcher
	{
		get { return mButtonEventDispatcher; }
		set { mButtonEventDispatcher = value; }
	}
	private bool mTouchDraggedIn;
	private bool TouchDraggedIn
	{
		get { return mTouchDraggedIn; }
		set { mTouchDraggedIn = value; }
	}

	protected override void Awake()
	{
		base.Awake();
		TouchDraggedIn = false;
		ButtonState = ButtonState.Idle;
		ButtonEventDispatcher = new ButtonEventDispatcher();
		AddEventListener(TouchInteractionEventTypes.DOWN_INSIDE, new EventListenerCallback(OnButtonDown));
		AddEventListener(TouchInteractionEventTypes.MOVED_INSIDE, new EventListenerCallback(OnButtonDraggedDown));
		AddEventListener(TouchInteractionEventTypes.MOVED_OUTSIDE, new EventListenerCallback(OnButtonDraggedUp));
		AddEventListener(TouchInteractionEventTypes.RELEASED, new EventListenerCallback(OnButtonUp));
		AddEventListener(TouchInteractionEventTypes.CANCELLED, new EventListenerCallback(OnButtonCancelled));
	}

	public override void AddEventListener(System.Enum type, EventListenerCallback listener)
	{
		AddEventListener(type, listener, null);
	}
	public override void AddEventListener(System.Enum type, EventListenerCallback listener, object args)
	{
		if (type is ButtonEventTypes)
		{
			ButtonEventDispatcher.AddEventListener(type, listener, args);
		}
		else
		{
			base.AddEventListener(type, listener, args);
		}
	}
	public override bool DispatchEvent(TEvent evt)
	{
		if (evt is ButtonEvent)
		{
			return ButtonEventDispatcher.DispatchEvent(evt as ButtonEvent);
		}
		return base.DispatchEvent(evt);
	}
	public override bool HasEventListener(System.Enum type)
	{
		if (type is ButtonEventTypes)
		{
			return ButtonEventDispatcher.HasEventListener(type);
		}
		return base.HasEventListener(type);
	}
	public override void RemoveEventListener(System.Enum type, EventListenerCallback listener)
	{
		RemoveEventListener(type, listener, null);
	}
	public override void RemoveEventListener(System.Enum type, EventListenerCallback listener, object args)
	{
		if (type is ButtonEventTypes)
		{
			ButtonEventDispatcher.RemoveEventListener(type, listener, args);
		}
		else
		{
			base.RemoveEventListener(type, listener, args);
		}
	}

	private void OnButtonDown(TEvent e)
	{
		TouchDraggedIn = false;
		ButtonState = ButtonState.Pressed;
		DispatchEvent(new ButtonEvent(ButtonEventTypes.DOWN, InteractingTouch.TapCount, GameObject));
	}
	private void OnButtonDraggedDown(TEvent e)
	{
		TouchDraggedIn = true;
		ButtonState = ButtonState.Pressed;
		DispatchEvent(new ButtonEvent(ButtonEventTypes.DOWN, InteractingTouch.TapCount, GameObject));
	}
	private void OnButtonDraggedUp(TEvent e)
	{
		TouchDraggedIn = false;
		ButtonState = ButtonState.Idle;
		DispatchEvent(new ButtonEvent(ButtonEventTypes.UP, InteractingTouch.TapCount, GameObject));
	}
	private void OnButtonUp(TEvent e)
	{
		ButtonState = ButtonState.Idle;
		DispatchEvent(new ButtonEvent(ButtonEventTypes.UP, InteractingTouch.TapCount, GameObject));
		if (!activatesOnTouchDownUpInsideOnly || !TouchDraggedIn)
		{
			DispatchEvent(new ButtonEvent(ButtonEventTypes.ACTIVATED, InteractingTouch.TapCount, GameObject));
		}
		TouchDraggedIn = false;
	}
	private void OnButtonCancelled(TEvent e)
	{
		TouchDraggedIn = false;
		ButtonState = ButtonState.Idle;
		DispatchEvent(new ButtonEvent(ButtonEventTypes.UP, InteractingTouch.TapCount, GameObject));
	}
}

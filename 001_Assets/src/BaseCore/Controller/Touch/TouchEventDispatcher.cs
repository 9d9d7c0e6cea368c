/// <summary>
/// Base for the dispatchers that turn raw pointer input into touch-interaction events for one
/// target object. Setting Touch first moves the old value into PreviousTouch, which subclasses use
/// to detect leaving the bounds. ActivateTouch marks the target as interacting and copies Touch
/// into InteractingTouch, and ReleaseTouch unmarks it. Setting Enable while an interaction is
/// active releases it and dispatches CANCELLED.
/// </summary>
public abstract class TouchEventDispatcher : LocalEventDispatcher
{
	protected TouchEventDispatcher(ITouchInteractiveObject targetTouchInteractiveObject)
	{
		TargetTouchInteractiveObject = targetTouchInteractiveObject;
		Touch.Clear();
		PreviousTouch.Clear();
	}

	private ITouchInteractiveObject mTargetTouchInteractiveObject;
	protected ITouchInteractiveObject TargetTouchInteractiveObject
	{
		get { return mTargetTouchInteractiveObject; }
		set { mTargetTouchInteractiveObject = value; }
	}
	private TouchInfo mTouchInfo;
	public TouchInfo Touch
	{
		get { return mTouchInfo; }
		set
		{
			PreviousTouch = Touch;
			mTouchInfo = value;
		}
	}
	private TouchInfo mPreviousTouchInfo;
	public TouchInfo PreviousTouch
	{
		get { return mPreviousTouchInfo; }
		set { mPreviousTouchInfo = value; }
	}
	public override bool Enable
	{
		set
		{
			base.Enable = value;
			if (TargetTouchInteractiveObject.IsBeingInteractedWith)
			{
				ReleaseTouch();
				DispatchEvent(new TouchInteractionEvent(TouchInteractionEventTypes.CANCELLED, Touch));
			}
		}
	}
	protected virtual void ActivateTouch()
	{
		TargetTouchInteractiveObject.IsBeingInteractedWith = true;
		TargetTouchInteractiveObject.InteractingTouch = Touch;
	}
	protected virtual void ReleaseTouch()
	{
		TargetTouchInteractiveObject.IsBeingInteractedWith = false;
		TargetTouchInteractiveObject.InteractingTouch.Clear();
		Touch.Clear();
		PreviousTouch.Clear();
	}
}

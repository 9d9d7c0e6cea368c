/*
 * Drives the touch-interaction events from device touches. Once a finger is interacting with the
 * target, that finger is followed by id until it ends, is cancelled or leaves the bounds.
 * Otherwise the current touches are scanned, and the first one pressing, resting or dragging
 * inside the bounds starts an interaction.
 */
using UnityEngine;

public class TouchTouchEventDispatcher : TouchEventDispatcher
{
	public TouchTouchEventDispatcher(ITouchInteractiveObject targetTouchInteractiveObject)
		: base(targetTouchInteractiveObject)
	{
	}
	
	protected override void ProcessEvents()
	{
		base.ProcessEvents();

		if (!Enable)
		{
			return;
		}

		if (TargetTouchInteractiveObject.IsBeingInteractedWith)
		{
			if (TargetTouchInteractiveObject.InteractingTouch.Id == Touch.Id)
			{
				UpdateTouchInside();
			}
		}
		// This is deliberately not an else, so a target released above can be claimed by another
		// touch in the same call.
		if (!TargetTouchInteractiveObject.IsBeingInteractedWith)
		{
			FindTouchInside();
		}
	}
	private void UpdateTouchInside()
	{
		int index = FindTouchByID((int)Touch.Id);
		// If the tracked finger is no longer among the current touches, the interaction ends
		// without any event.
		if (index < 0)
		{
			ReleaseTouch();
			return;
		}
		// Configure works on a copy returned by the getter, so its result is assigned back.
		Touch = Touch.Configure(Input.GetTouch(index));
		switch (Touch.Phase)
		{
			case TouchInteractionPhase.Stationary:
			{
				DispatchEvent(new TouchInteractionEvent(TouchInteractionEventTypes.STATIONARY, Touch));
			}
			break;
			case TouchInteractionPhase.Moved:
			{
				if (TargetTouchInteractiveObject.IsInsideInteractionBounds(
					TargetTouchInteractiveObject.RelativePosition(Touch.Position)))
				{
					DispatchEvent(new TouchInteractionEvent(TouchInteractionEventTypes.MOVED, Touch));
				}
				else if (TargetTouchInteractiveObject.IsInsideInteractionBounds(
					TargetTouchInteractiveObject.RelativePosition(PreviousTouch.Position)))
				{
					// The release comes before the MOVED_OUTSIDE event, so listeners already see
					// the target as not interacting.
					ReleaseTouch();
					DispatchEvent(new TouchInteractionEvent(TouchInteractionEventTypes.MOVED_OUTSIDE, Touch));
				}
			}
			break;
			case TouchInteractionPhase.Ended:
			{
				// The RELEASED event uses a copy taken before ReleaseTouch, with its delta taken
				// from PreviousTouch.
				TouchInfo t = Touch.Clone();
				ReleaseTouch();
				t.DeltaPosition = PreviousTouch.DeltaPosition;
				t.Phase = Touch.Phase;
				DispatchEvent(new TouchInteractionEvent(TouchInteractionEventTypes.RELEASED, t));
			}
			break;
			case TouchInteractionPhase.Canceled:
			{
				ReleaseTouch();
				DispatchEvent(new TouchInteractionEvent(TouchInteractionEventTypes.CANCELLED, Touch));
			}
			break;
		}
	}
	private void FindTouchInside()
	{
		// The loop stops as soon as one touch activates the target, so only the first qualifying
		// touch is used.
		for (int i = 0; i < Input.touchCount && !TargetTouchInteractiveObject.IsBeingInteractedWith; i++)
		{
			ProcessTouchForInteraction(Input.GetTouch(i));
		}
	}
	private void ProcessTouchForInteraction(Touch t)
	{
		Touch = Touch.Configure(t);
		Vector2 adjustedPosition = TargetTouchInteractiveObject.RelativePosition(Touch.Position);
		if (TargetTouchInteractiveObject.IsInsideInteractionBounds(adjustedPosition))
		{
			switch (Touch.Phase)
			{
				case TouchInteractionPhase.Began:
				{
					// Touch was just reassigned for each scanned finger, so PreviousTouch could
					// hold another finger's data. Resetting it makes the first Moved check compare
					// against this touch's own start position.
					PreviousTouch = Touch;
					ActivateTouch();
					DispatchEvent(new TouchInteractionEvent(TouchInteractionEventTypes.DOWN_INSIDE, Touch));
				}
				break;
				case TouchInteractionPhase.Stationary:
				{
					PreviousTouch = Touch;
					ActivateTouch();
					DispatchEvent(new TouchInteractionEvent(TouchInteractionEventTypes.DOWN_INSIDE, Touch));
				}
				break;
				case TouchInteractionPhase.Moved:
				{
					PreviousTouch = Touch;
					ActivateTouch();
					DispatchEvent(new TouchInteractionEvent(TouchInteractionEventTypes.MOVED_INSIDE, Touch));
				}
				break;
			}
		}
	}
	private int FindTouchByID(int id)
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (Input.GetTouch(i).fingerId == id)
			{
				return i;
			}
		}
		// -1 means no current touch has that finger id.
		return -1;
	}
}

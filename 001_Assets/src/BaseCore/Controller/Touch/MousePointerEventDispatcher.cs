/*
 * Turns the left mouse button into touch-interaction events for a target object, treating the
 * mouse as a single touch with a fixed id. Each ProcessEvents call first rebuilds the current
 * TouchInfo from the mouse state. It then either advances an interaction the mouse already holds,
 * or checks whether a press, hold or drag inside the bounds should start a new one.
 */
using UnityEngine;

public class MousePointerEventDispatcher : TouchEventDispatcher
{
	public MousePointerEventDispatcher(ITouchInteractiveObject targetTouchInteractiveObject)
		: base(targetTouchInteractiveObject)
	{
		// TouchInfo is a struct, so it is copied, changed and assigned back. PreviousTouch is set
		// after Touch because the Touch setter copies the older value into PreviousTouch.
		TouchInfo t = Touch;
		t.Id = TouchID.Mouse;
		Touch = t;
		PreviousTouch = t;
	}
	protected override void ProcessEvents()
	{
		base.ProcessEvents();

		if (!Enable)
		{
			return;
		}

		UpdateTouchWithMouseInfo();
		if (TargetTouchInteractiveObject.IsBeingInteractedWith)
		{
			if (TargetTouchInteractiveObject.InteractingTouch.Id == Touch.Id)
			{
				UpdateTouchInside();
			}
		}
		// This is deliberately not an else. After a release above, the same call checks again for
		// a new start, although an Ended phase or an outside position starts nothing.
		if (!TargetTouchInteractiveObject.IsBeingInteractedWith)
		{
			UpdateNoTouch();
		}
	}
	protected override void ReleaseTouch()
	{
		base.ReleaseTouch();
		
		TouchInfo t = Touch;
		// Stamps the mouse id back onto the touch so that later interactions are recorded under
		// that id.
		t.Id = TouchID.Mouse;
		Touch = t;
		PreviousTouch = t;
	}
	private void UpdateTouchInside()
	{
		switch (Touch.Phase)
		{
			case TouchInteractionPhase.Stationary:
				{
					DispatchEvent(new TouchInteractionEvent(TouchInteractionEventTypes.STATIONARY, Touch));
				}
				break;
			// Inside the bounds the event is MOVED. Crossing from inside to outside ends the
			// interaction with MOVED_OUTSIDE. If both the current and previous positions are
			// outside, nothing is sent.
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
						ReleaseTouch();
						DispatchEvent(new TouchInteractionEvent(TouchInteractionEventTypes.MOVED_OUTSIDE, Touch));
					}
				}
				break;
			case TouchInteractionPhase.Ended:
				{
					// The RELEASED event is built from a copy taken before ReleaseTouch, so it
					// reports where the press ended.
					TouchInfo t = Touch.Clone();
					ReleaseTouch();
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
	private void UpdateNoTouch()
	{
		Vector2 adjustedPosition = TargetTouchInteractiveObject.RelativePosition(Touch.Position);
		if (TargetTouchInteractiveObject.IsInsideInteractionBounds(adjustedPosition))
		{
			switch (Touch.Phase)
			{
				// Began and Stationary both count as a press inside. Moved means a held button was
				// dragged into the bounds.
				case TouchInteractionPhase.Began:
					{
						ActivateTouch();
						DispatchEvent(new TouchInteractionEvent(TouchInteractionEventTypes.DOWN_INSIDE, Touch));
					}
					break;
				case TouchInteractionPhase.Stationary:
					{
						ActivateTouch();
						DispatchEvent(new TouchInteractionEvent(TouchInteractionEventTypes.DOWN_INSIDE, Touch));
					}
					break;
				case TouchInteractionPhase.Moved:
					{
						ActivateTouch();
						DispatchEvent(new TouchInteractionEvent(TouchInteractionEventTypes.MOVED_INSIDE, Touch));
					}
					break;
			}
		}
	}
	private void UpdateTouchWithMouseInfo()
	{
		TouchInfo t = Touch;
		Vector2 position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		// Flips y so the origin is top-left, matching TouchInfo.Configure and the Rect bounds.
		// Example with screen height 600: mouse y moving from 100 to 120 gives positions 500 then
		// 480, a delta of -20, and negating it yields +20 (upward positive).
		position.y = Screen.height - position.y;
		Vector2 delta = (position - t.Position);
		delta.y *= -1;
		t.DeltaPosition = delta;
		if (Input.GetMouseButtonDown(0))
		{
			t.Phase = TouchInteractionPhase.Began;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			t.Phase = TouchInteractionPhase.Ended;
		}
		else if (Input.GetMouseButton(0))
		{
			// A held button counts as Moved whenever the position changed since the last frame,
			// even by a single pixel.
			t.Phase = t.DeltaPosition.sqrMagnitude == 0 ? TouchInteractionPhase.Stationary : TouchInteractionPhase.Moved;
		}
		else
		{
			// With no button activity the phase is Unknown, which UpdateNoTouch ignores, so
			// hovering sends nothing.
			t.Phase = TouchInteractionPhase.Unknown;
		}
		t.DeltaTime = Time.deltaTime;
		t.Position = position;
		Touch = t;
	}
}

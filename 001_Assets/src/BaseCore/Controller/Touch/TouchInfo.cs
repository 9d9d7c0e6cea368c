/*
 * Value type describing one pointer for a single frame: id, top-left-origin position, movement
 * delta, time delta, tap count and phase. Dispatchers fill it either from a Unity Touch or from
 * mouse state, and pass copies into events.
 */
using UnityEngine;

public struct TouchInfo
{
	private TouchID mId;
	public TouchID Id
	{
		get { return mId; }
		set { mId = value; }
	}
	private Vector2 mPosition;
	public Vector2 Position
	{
		get { return mPosition; }
		set { mPosition = value; }
	}
	private Vector2 mDeltaPosition;
	public Vector2 DeltaPosition
	{
		get { return mDeltaPosition; }
		set { mDeltaPosition = value; }
	}
	private float mDeltaTime;
	public float DeltaTime
	{
		get { return mDeltaTime; }
		set { mDeltaTime = value; }
	}
	private int mTapCount;
	public int TapCount
	{
		get { return mTapCount; }
		set { mTapCount = value; }
	}
	private TouchInteractionPhase mPhase;
	public TouchInteractionPhase Phase
	{
		get { return mPhase; }
		set { mPhase = value; }
	}
	public void Clear()
	{
		Id = TouchID.None;
		Position = new Vector2(0, 0);
		DeltaPosition = new Vector2(0, 0);
		DeltaTime = 0;
		TapCount = 0;
		Phase = TouchInteractionPhase.Unknown;
	}
	/// <summary>
	/// This mutates the instance it is called on and then returns a copy. When it is called on a
	/// property getter, only the returned value holds the result, so it must be assigned back.
	/// </summary>
	public TouchInfo Configure(Touch t)
	{
		// Finger ids are offset from TouchID.Finger, keeping them apart from the mouse id.
		Id = (TouchID)((int)(TouchID.Finger) + t.fingerId);
		Position = new Vector2(t.position.x, Screen.height - t.position.y);
		DeltaPosition = t.deltaPosition;
		DeltaTime = t.deltaTime;
		TapCount = t.tapCount;
		// A direct enum cast, so TouchInteractionPhase must keep the same numeric values as
		// UnityEngine.TouchPhase.
		Phase = (TouchInteractionPhase)t.phase;
		return this;
	}
	public TouchInfo Clone()
	{
		return new TouchInfo
		{
			Id = Id,
			Position = Position,
			DeltaPosition = DeltaPosition,
			DeltaTime = DeltaTime,
			TapCount = TapCount,
			Phase = Phase,
		};
	}
	public override string ToString()
	{
		return "{Id: " + Id + ", Position: " + Position +
				", PressCount: " + TapCount + ", Phase: " + Phase +
				", Delta: " + DeltaPosition + ", Delta Time: " + DeltaTime + "}";
	}
}

/*
 * Event raised by a touch button. It carries the GameObject that sent it and the tap count of the
 * touch involved. The constructor without a count sets the count to 0.
 */
using UnityEngine;

public class ButtonEvent : TEvent
{
	public ButtonEvent(ButtonEventTypes type, GameObject sender)
		: base(type)
	{
		ButtonEventType = type;
		PressCount = 0;
		Sender = sender;
	}
	public ButtonEvent(ButtonEventTypes type, int tapCount, GameObject sender)
		: base(type)
	{
		ButtonEventType = type;
		PressCount = tapCount;
		Sender = sender;
	}
	private GameObject mSender;
	public GameObject Sender
	{
		get { return mSender; }
		private set { mSender = value; }
	}
	private ButtonEventTypes mButtonEventType;
	private ButtonEventTypes ButtonEventType
	{
		get { return mButtonEventType; }
		set { mButtonEventType = value; }
	}
	private int mPressCount;
	public int PressCount
	{
		get { return mPressCount; }
		set { mPressCount = value; }
	}
	/// <summary>
	/// The copy is built from the stored type, count and sender, so it refers to the same sender
	/// GameObject.
	/// </summary>
	public override TEvent Clone()
	{
		return new ButtonEvent(ButtonEventType, PressCount, Sender);
	}
	public override string ToString()
	{
		// Example output shape: "[ButtonEvent pressCount=1 ...]", followed by the base parameters.
		return "[" + (GetType()).Name + " " + GetParamString() + "]";
	}
	protected override string GetParamString()
	{
		return "pressCount=" + PressCount + " " + base.GetParamString();
	}
}

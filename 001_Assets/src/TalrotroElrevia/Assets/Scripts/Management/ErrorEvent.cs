/*
 * Adds a numeric error id and an ErrorEventTypes value to TextEvent's text event. Public
 * constructors take an ErrorEventTypes value and record it. Protected ones accept any Enum so
 * subclasses can use their own event types, and they record DERIVED_EVENT instead. The id stays 0
 * unless one of the two five-argument constructors supplies it.
 */
using System;

public class ErrorEvent : TextEvent
{
	private ErrorEventTypes mErrorEventType;
	private int mErrorID;

#region Constructors
	public ErrorEvent(ErrorEventTypes type)
		: base(type)
	{
		this.ErrorEventType = type;
		this.ErrorID = 0;
	}
	
	public ErrorEvent(ErrorEventTypes type, bool bubbles)
		: base(type, bubbles)
	{
		this.ErrorEventType = type;
		this.ErrorID = 0;
	}
	
	public ErrorEvent(ErrorEventTypes type, bool bubbles, bool cancelable)
		: base(type, bubbles,cancelable)
	{
		this.ErrorEventType = type;
		this.ErrorID = 0;
	}
	
	public ErrorEvent(ErrorEventTypes type, bool bubbles, bool cancelable, string text)
		: base(type, bubbles,cancelable, text)
	{
		this.ErrorEventType = type;
		this.ErrorID = 0;
	}
	
	public ErrorEvent(ErrorEventTypes type, bool bubbles, bool cancelable, string text, int id)
		: base(type, bubbles, cancelable, text)
	{
		this.ErrorEventType = type;
		this.ErrorID = id;
	}
	
	protected ErrorEvent(Enum type)
		: base(type)
	{
		this.ErrorID = 0;
	}
	
	protected ErrorEvent(Enum type, bool bubbles)
		: base(type, bubbles)
	{
		this.ErrorEventType = ErrorEventTypes.DERIVED_EVENT;
		this.ErrorID = 0;
	}
	
	protected ErrorEvent(Enum type, bool bubbles, bool cancelable)
		: base(type, bubbles,cancelable)
	{
		this.ErrorEventType = ErrorEventTypes.DERIVED_EVENT;
		this.ErrorID = 0;
	}
	
	protected ErrorEvent(Enum type, bool bubbles, bool cancelable, string text)
		: base(type, bubbles,cancelable, text)
	{
		this.ErrorEventType = ErrorEventTypes.DERIVED_EVENT;
		this.ErrorID = 0;
	}
	
	protected ErrorEvent(Enum type, bool bubbles, bool cancelable, string text, int id)
		: base(type, bubbles, cancelable, text)
	{
		this.ErrorEventType = ErrorEventTypes.DERIVED_EVENT;
		this.ErrorID = id;
	}
	#endregion
	
	#region Public Properties
	/// <summary>
	/// Private, so it is only read back by Clone.
	/// </summary>
	private ErrorEventTypes ErrorEventType
	{
		get { return mErrorEventType;}
		set { mErrorEventType = value;}
	}
	
	public int ErrorID
	{
		get { return this.mErrorID;}
		private set { this.mErrorID = value;}
	}	
	#endregion
	
#region Implement implemented abstract members of TEvent
	
	/// <summary>
	/// Builds a plain ErrorEvent from the recorded value, so cloning an instance whose constructor
	/// recorded DERIVED_EVENT gives type DERIVED_EVENT rather than the subclass's Enum value.
	/// </summary>
	public override TEvent Clone ()
	{
		return new ErrorEvent(this.ErrorEventType, this.Bubbles, this.Cancelable,this.Text, this.ErrorID);
	}
	
	public override string ToString ()
	{
		return "[" + this.GetType().Name + " " + this.GetParamString() + "]";
	}
	
	
#endregion
	
	#region implemented abstract members of TEvent
	/// <summary>
	/// Puts the id ahead of the parameters the base class reports.
	/// </summary>
	protected override string GetParamString ()
	{
		return "id=" + this.mErrorID + " " + base.GetParamString ();
	}
	#endregion
}

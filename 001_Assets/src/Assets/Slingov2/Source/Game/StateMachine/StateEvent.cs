/*
 * Base for events that record which game state was current when they were created, held in Scope
 * and fixed from then on, since its setter is private.
 */
using System;

public abstract class StateEvent : TEvent
{
	#region Protected Constructors

	protected StateEvent(Enum type) : base(type)
	{
		// Reads the raw _Instance field rather than Instance, whose getter would create a new
		// GameStateMachine object; when no machine exists yet, Scope stays null.
		if (SingletonMonoBehaviour<GameStateMachine>._Instance != null)
		{
			Scope = SingletonMonoBehaviour<GameStateMachine>.Instance.CurrentState;
		}
	}

	protected StateEvent(Enum type, bool bubbles) : base(type, bubbles)
	{
		if (SingletonMonoBehaviour<GameStateMachine>._Instance != null)
		{
			Scope = SingletonMonoBehaviour<GameStateMachine>.Instance.CurrentState;
		}
	}

	protected StateEvent(Enum type, bool bubbles, bool cancelable) : base(type, bubbles, cancelable)
	{
		if (SingletonMonoBehaviour<GameStateMachine>._Instance != null)
		{
			Scope = SingletonMonoBehaviour<GameStateMachine>.Instance.CurrentState;
		}
	}

	protected StateEvent(Enum type, bool bubbles, bool cancelable, IEventDispatcher target, EventPhase phase) : base(type, bubbles, cancelable, target, phase)
	{
		if (SingletonMonoBehaviour<GameStateMachine>._Instance != null)
		{
			Scope = SingletonMonoBehaviour<GameStateMachine>.Instance.CurrentState;
		}
	}
	#endregion

	#region Public Fields

	/// <summary>
	/// Captured once at construction, so later state changes do not update an existing event.
	/// </summary>
	public IGameState Scope
	{
		get { return mScope; }
		private set { mScope = value; }
	}
	#endregion

	#region Private Fields

	private IGameState mScope;

	#endregion
}

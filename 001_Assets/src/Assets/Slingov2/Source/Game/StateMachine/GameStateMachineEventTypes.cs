/// <summary>
/// Names the game state machine's event types; each member's TEvent attribute pairs a
/// "GameStateMachineEvent." name with the GameStateMachineEvent class. The loaded callback takes no
/// arguments.
/// </summary>
public delegate void GameStateMachineEventLoadedCallback();

/// <summary>
/// Each attribute repeats its own member as the third argument, and a new member follows the same
/// pattern.
/// </summary>
public enum GameStateMachineEventTypes
{
	[TEvent("GameStateMachineEvent.CLEAR", typeof(GameStateMachineEvent), GameStateMachineEventTypes.CLEAR)]CLEAR,
	[TEvent("GameStateMachineEvent.RESET", typeof(GameStateMachineEvent), GameStateMachineEventTypes.RESET)]RESET,
	[TEvent("GameStateMachineEvent.BACK", typeof(GameStateMachineEvent), GameStateMachineEventTypes.BACK)]BACK,
	[TEvent("GameStateMachineEvent.BACK_BUTTON", typeof(GameStateMachineEvent), GameStateMachineEventTypes.BACK_BUTTON)]BACK_BUTTON,
	[TEvent("GameStateMachineEvent.GOTO_STATE", typeof(GameStateMachineEvent), GameStateMachineEventTypes.GOTO_STATE)]GOTO_STATE,
	[TEvent("GameStateMachineEvent.PRELOAD_STATE", typeof(GameStateMachineEvent), GameStateMachineEventTypes.PRELOAD_STATE)]PRELOAD_STATE,
};

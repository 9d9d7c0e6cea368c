public delegate void GameStateMachineEventLoadedCallback();

public enum GameStateMachineEventTypes
{
	[TEvent("GameStateMachineEvent.CLEAR", typeof(GameStateMachineEvent), GameStateMachineEventTypes.CLEAR)]CLEAR,
	[TEvent("GameStateMachineEvent.RESET", typeof(GameStateMachineEvent), GameStateMachineEventTypes.RESET)]RESET,
	[TEvent("GameStateMachineEvent.BACK", typeof(GameStateMachineEvent), GameStateMachineEventTypes.BACK)]BACK,
	[TEvent("GameStateMachineEvent.BACK_BUTTON", typeof(GameStateMachineEvent), GameStateMachineEventTypes.BACK_BUTTON)]BACK_BUTTON,
	[TEvent("GameStateMachineEvent.GOTO_STATE", typeof(GameStateMachineEvent), GameStateMachineEventTypes.GOTO_STATE)]GOTO_STATE,
	[TEvent("GameStateMachineEvent.PRELOAD_STATE", typeof(GameStateMachineEvent), GameStateMachineEventTypes.PRELOAD_STATE)]PRELOAD_STATE,
	// other spellings: push a state like GOTO_STATE
	[TEvent("GameStateMachineEvent.GOTO_STATE", typeof(GameStateMachineEvent), GameStateMachineEventTypes.PUSH)]PUSH,
	[TEvent("GameStateMachineEvent.GOTO_STATE", typeof(GameStateMachineEvent), GameStateMachineEventTypes.PUSH_STATE)]PUSH_STATE,
	[TEvent("GameStateMachineEvent.GOTO_STATE", typeof(GameStateMachineEvent), GameStateMachineEventTypes.SWITCH)]SWITCH,
	// replace the stack like CLEAR
	[TEvent("GameStateMachineEvent.CLEAR", typeof(GameStateMachineEvent), GameStateMachineEventTypes.CHANGE_STATE)]CHANGE_STATE,
	[TEvent("GameStateMachineEvent.CLEAR", typeof(GameStateMachineEvent), GameStateMachineEventTypes.CHANGE)]CHANGE,
	[TEvent("GameStateMachineEvent.CLEAR", typeof(GameStateMachineEvent), GameStateMachineEventTypes.LOAD)]LOAD,
	[TEvent("GameStateMachineEvent.CLEAR", typeof(GameStateMachineEvent), GameStateMachineEventTypes.PURGE)]PURGE,
	// go back like BACK
	[TEvent("GameStateMachineEvent.BACK", typeof(GameStateMachineEvent), GameStateMachineEventTypes.POP)]POP,
	[TEvent("GameStateMachineEvent.BACK", typeof(GameStateMachineEvent), GameStateMachineEventTypes.Main)]Main,
	[TEvent("GameStateMachineEvent.BACK", typeof(GameStateMachineEvent), GameStateMachineEventTypes.TERMINATE)]TERMINATE,
	[TEvent("GameStateMachineEvent.BACK_BUTTON", typeof(GameStateMachineEvent), GameStateMachineEventTypes.BACK_BUTTON_EXIT)]BACK_BUTTON_EXIT,
};

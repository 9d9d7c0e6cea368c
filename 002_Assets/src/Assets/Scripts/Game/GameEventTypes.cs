/*
 * Game INIT event name, carried by the GameEvent type.
 */
using UnityEngine;

public enum GameEventTypes {
	[TEvent("GameEvent.INIT", typeof(GameEvent), GameEventTypes.INIT)]INIT
};

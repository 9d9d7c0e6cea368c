/*
 * Score event names for resetting, setting, changing, adding and popping up a score, each tagged
 * with a ScoreEvent-prefixed string and the ScoreEvent type.
 */
using UnityEngine;

public enum ScoreEventTypes {
	[TEvent("ScoreEvent.RESET", typeof(ScoreEvent), ScoreEventTypes.RESET)]RESET,
	[TEvent("ScoreEvent.SET", typeof(ScoreEvent), ScoreEventTypes.SET)]SET,
	[TEvent("ScoreEvent.CHANGE", typeof(ScoreEvent), ScoreEventTypes.CHANGE)]CHANGE,
	[TEvent("ScoreEvent.POPUP", typeof(ScoreEvent), ScoreEventTypes.POPUP)]POPUP,
	[TEvent("ScoreEvent.ADD", typeof(ScoreEvent), ScoreEventTypes.ADD)]ADD
};

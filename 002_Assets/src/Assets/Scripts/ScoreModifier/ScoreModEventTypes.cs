/*
 * Event names for adding and removing score modifiers, carried by ScoreModEvent.
 */
using UnityEngine;

public enum ScoreModEventTypes
{
	[TEvent("ScoreModEvent.ADD_MODIFIER", typeof(ScoreModEvent), ScoreModEventTypes.ADD_MODIFIER)]ADD_MODIFIER,
	[TEvent("ScoreModEvent.REMOVE_MODIFIER", typeof(ScoreModEvent), ScoreModEventTypes.REMOVE_MODIFIER)]REMOVE_MODIFIER
};

/*
 * A single SPAWN event name for floating text, carried by FloatingTextEvent.
 */
using UnityEngine;

public enum FloatingTextEventTypes
{
	[TEvent("FloatingTextEventTypes.SPAWN", typeof(FloatingTextEvent), FloatingTextEventTypes.SPAWN)]SPAWN
};

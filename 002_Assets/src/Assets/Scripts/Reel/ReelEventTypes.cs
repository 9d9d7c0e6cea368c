/*
 * A single reel LOAD event name, carried by ReelEvent.
 */
using UnityEngine;

public enum ReelEventTypes {
	[TEvent("ReelEvent.LOAD", typeof(ReelEvent), ReelEventTypes.LOAD)]LOAD
};

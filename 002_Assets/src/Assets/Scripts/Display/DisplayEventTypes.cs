/*
 * Display event names LOADED, START, SELECT, SETPROP and REQUEST, each tagged with a
 * DisplayEvent-prefixed string and the DisplayEvent type, so they are told apart by member rather
 * than by class.
 */
using UnityEngine;

public enum DisplayEventTypes {
	[TEvent("DisplayEvent.LOADED", typeof(DisplayEvent), DisplayEventTypes.LOADED)]LOADED,
	[TEvent("DisplayEvent.START", typeof(DisplayEvent), DisplayEventTypes.START)]START,
	[TEvent("DisplayEvent.SELECT", typeof(DisplayEvent), DisplayEventTypes.SELECT)]SELECT,
	[TEvent("DisplayEvent.SETPROP", typeof(DisplayEvent), DisplayEventTypes.SETPROP)]SETPROP,
	[TEvent("DisplayEvent.REQUEST", typeof(DisplayEvent), DisplayEventTypes.REQUEST)]REQUEST
};

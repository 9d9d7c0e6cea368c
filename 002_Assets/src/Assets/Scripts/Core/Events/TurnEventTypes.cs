/*
 * Turn counter event names: SET_MAX and SET_CUR, plus SET_MAXFREE and SET_CURFREE as their
 * FREE-suffixed counterparts, all carried by TurnEvent.
 */
using UnityEngine;

public enum TurnEventTypes {
	[TEvent("TurnEvent.SET_MAX", typeof(TurnEvent), TurnEventTypes.SET_MAX)]SET_MAX,
	[TEvent("TurnEvent.SET_CUR", typeof(TurnEvent), TurnEventTypes.SET_CUR)]SET_CUR,
	[TEvent("TurnEvent.SET_MAXFREE", typeof(TurnEvent), TurnEventTypes.SET_MAXFREE)]SET_MAXFREE,
	[TEvent("TurnEvent.SET_CURFREE", typeof(TurnEvent), TurnEventTypes.SET_CURFREE)]SET_CURFREE
};

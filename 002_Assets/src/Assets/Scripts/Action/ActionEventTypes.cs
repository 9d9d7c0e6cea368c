/*
 * Action event names for attaching, removing and invoking actions; each member's TEvent attribute
 * pairs a string name with ActionEvent.
 */
using UnityEngine;

public enum ActionEventTypes {
	[TEvent("ActionEvent.ATTACH", typeof(ActionEvent), ActionEventTypes.ATTACH)]ATTACH,
	[TEvent("ActionEvent.REMOVE", typeof(ActionEvent), ActionEventTypes.REMOVE)]REMOVE,
	[TEvent("ActionEvent.INVOKE", typeof(ActionEvent), ActionEventTypes.INVOKE)]INVOKE
};

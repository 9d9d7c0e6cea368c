/*
 * Turn-event INIT name for the ElreviaTurnEvent type.
 */
using UnityEngine;

public enum ElreviaTurnEventTypes {
	[TEvent("ElreviaTurnEvent.INIT", typeof(ElreviaTurnEvent), ElreviaTurnEventTypes.INIT)]INIT
};

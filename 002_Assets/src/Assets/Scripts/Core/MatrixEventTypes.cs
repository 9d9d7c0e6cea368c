/*
 * Matrix LOAD, ENABLE and DISABLE event names, each tagged with a string name and the MatrixEvent
 * type.
 */
using UnityEngine;

public enum MatrixEventTypes
{
	[TEvent("AnimationEvent.LOAD", typeof(MatrixEvent), MatrixEventTypes.LOAD)]LOAD,
	[TEvent("AnimationEvent.ENABLE", typeof(MatrixEvent), MatrixEventTypes.ENABLE)]ENABLE,
	[TEvent("AnimationEvent.DISABLE", typeof(MatrixEvent), MatrixEventTypes.DISABLE)]DISABLE
}

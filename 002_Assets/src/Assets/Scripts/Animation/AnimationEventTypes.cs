/*
 * Animation START and DONE event names, each tagged with a string name and the AnimationEvent
 * type.
 */
using UnityEngine;

public enum AnimationEventTypes {
	[TEvent("AnimationEvent.START", typeof(AnimationEvent), AnimationEventTypes.START)]START,
	[TEvent("AnimationEvent.DONE", typeof(AnimationEvent), AnimationEventTypes.DONE)]DONE
};

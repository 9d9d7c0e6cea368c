/*
 * Solution event names INIT and DONE, each tagged with its string name and the SolutionEvent type.
 */
using UnityEngine;

public enum SolutionEventTypes
{
	[TEvent("SolutionEventTypes.INIT", typeof(SolutionEvent), SolutionEventTypes.INIT)]INIT,
	[TEvent("SolutionEventTypes.DONE", typeof(SolutionEvent), SolutionEventTypes.DONE)]DONE
};

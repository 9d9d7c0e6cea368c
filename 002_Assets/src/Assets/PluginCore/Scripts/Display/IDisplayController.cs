/*
 * Display controller contract: an event-dispatching display element with Ready and GameIsOver
 * flags and an Init step.
 */
using UnityEngine;

public interface IDisplayController : IGenericEventDispatcher<TEvent>, IDisplayElement
{
	bool Ready {get;set;}
	bool GameIsOver {get;set;}
	void Init();
}

/*
 * Checks delivery timing on the EventSystem singleton and on LocalEventDispatcher after a
 * simulation reset. Delayed dispatches take a delay in seconds, and a FunctionCallbackEvent calls
 * its function with its argument. Local dispatchers deliver only to their own listeners, and they
 * deliver on the EventSystem's update, not at dispatch. The last test changes listeners from
 * inside a listener during delivery.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EventTests
{
	[Fact]
	public void DelayedEventsAndCallbacksArriveAfterTheirDelay()
	{
		Simulation.Reset(Harness.NewDataDir(), Harness.NewDataDir());
		EventSystem events = SingletonMonoBehaviour<EventSystem>.Instance;
		List<object> heard = new List<object>();
		events.AddEventListener(GameStateMachineEventTypes.BACK, e => heard.Add(e.Type));

		// BACK is due at 0.5 s and the callback at 1.0 s. Running 0.4 s hears nothing, 0.6 s hears
		// BACK, and 1.1 s hears "called back", the argument passed to the function.
		events.DispatchEvent(new GameStateMachineEvent(GameStateMachineEventTypes.BACK), 0.5f);
		events.DispatchEvent(new FunctionCallbackEvent(args => heard.Add(args), "called back"), 1.0f);
		Simulation.Run(0.4f);
		Assert.Empty(heard);
		Simulation.Run(0.2f);
		Assert.Equal(new object[] { GameStateMachineEventTypes.BACK }, heard);
		Simulation.Run(0.5f);
		Assert.Equal(new object[] { GameStateMachineEventTypes.BACK, "called back" }, heard);
	}

	// A local dispatcher keeps its own listeners, runs them when the EventSystem updates, delayed ones too.
	[Fact]
	public void LocalDispatcherDeliversItsOwnEventsOnly()
	{
		Simulation.Reset(Harness.NewDataDir(), Harness.NewDataDir());
		EventSystem events = SingletonMonoBehaviour<EventSystem>.Instance;
		LocalEventDispatcher local = new LocalEventDispatcher();
		List<string> heard = new List<string>();
		local.AddEventListener(ButtonEventTypes.DOWN, e => heard.Add("local " + e.Type));
		// Never heard: a local dispatch does not reach the EventSystem's listeners.
		events.AddEventListener(ButtonEventTypes.DOWN, e => heard.Add("global " + e.Type));

		local.DispatchEvent(new ButtonEvent(ButtonEventTypes.DOWN, null));
		local.DispatchEvent(new ButtonEvent(ButtonEventTypes.DOWN, null), 0.5f);
		// No listener takes UP, so it adds nothing.
		local.DispatchEvent(new ButtonEvent(ButtonEventTypes.UP, null));
		Simulation.Step();
		Assert.Equal(new[] { "local DOWN" }, heard);
		Simulation.Run(0.6f);
		Assert.Equal(new[] { "local DOWN", "local DOWN" }, heard);
	}

	// A local listener gives another dispatcher its first listener and takes its own last one away: the dispatchers
	// after it still run in that frame, and its own has no listener left.
	[Fact]
	public void LocalDispatchersGainAndLoseListenersWhileTheyRun()
	{
		Simulation.Reset(Harness.NewDataDir(), Harness.NewDataDir());
		LocalEventDispatcher first = new LocalEventDispatcher();
		LocalEventDispatcher added = new LocalEventDispatcher();
		LocalEventDispatcher last = new LocalEventDispatcher();
		List<string> heard = new List<string>();
		// Declared before it is assigned so that the lambda can name itself when it removes
		// itself.
		EventListenerCallback once = null;
		once = e =>
		{
			heard.Add("first");
			added.AddEventListener(ButtonEventTypes.UP, u => heard.Add("added"));
			first.RemoveEventListener(ButtonEventTypes.DOWN, once);
		};
		first.AddEventListener(ButtonEventTypes.DOWN, once);
		last.AddEventListener(ButtonEventTypes.DOWN, e => heard.Add("last"));

		first.DispatchEvent(new ButtonEvent(ButtonEventTypes.DOWN, null));
		last.DispatchEvent(new ButtonEvent(ButtonEventTypes.DOWN, null));
		Simulation.Step();
		// "added" is absent because nothing dispatches UP on that dispatcher.
		Assert.Equal(new[] { "first", "last" }, heard);
		Assert.False(first.HasEventListener(ButtonEventTypes.DOWN));
	}
}

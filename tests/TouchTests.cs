/*
 * Tests that a TouchButton reports touches as DOWN, UP and ACTIVATED events in order. A shared
 * helper resets the simulation, places a button at fixed bounds and returns the list its listeners
 * append to. Each test drives touches through BootScene.Tap or the Simulation touch calls, then
 * checks that list and the button state.
 */
using System.Collections.Generic;
using ElreviaPlayer;
using UnityEngine;
using Xunit;

public class TouchTests
{
	private static List<ButtonEventTypes> Button(out TouchButton button)
	{
		Simulation.Reset(Harness.NewDataDir(), Harness.NewDataDir());
		button = new GameObject("Button").AddComponent<TouchButton>();
		// Bounds cover x 100 to 180 and y 200 to 240, so the point (140, 220) lies inside.
		button.TouchBounds = new Rect(100, 200, 80, 40);
		List<ButtonEventTypes> heard = new List<ButtonEventTypes>();
		foreach (ButtonEventTypes type in new[] { ButtonEventTypes.DOWN, ButtonEventTypes.UP, ButtonEventTypes.ACTIVATED })
		{
			// Each listener captures its own copy, so every recorded entry names the event type it
			// was registered for.
			ButtonEventTypes t = type;
			button.AddEventListener(type, e => heard.Add(t));
		}
		return heard;
	}

	[Fact]
	public void TouchDownAndUpInsideActivatesTheButton()
	{
		TouchButton button;
		List<ButtonEventTypes> heard = Button(out button);
		BootScene.Tap(140, 220);
		Assert.Equal(new[] { ButtonEventTypes.DOWN, ButtonEventTypes.UP, ButtonEventTypes.ACTIVATED }, heard);
		Assert.Equal(ButtonState.Idle, button.ButtonState);
	}

	[Fact]
	public void TouchOutsideOrOnADisabledButtonDoesNothing()
	{
		TouchButton button;
		List<ButtonEventTypes> heard = Button(out button);
		// y 260 is past the bottom edge at 240, and the next tap's x 90 is left of 100.
		BootScene.Tap(140, 260);
		BootScene.Tap(90, 220);
		button.InteractiveEnabled = false;
		BootScene.Tap(140, 220);
		Assert.Empty(heard);
	}

	[Fact]
	public void DraggingOutReleasesWithoutActivating()
	{
		TouchButton button;
		List<ButtonEventTypes> heard = Button(out button);
		Simulation.TouchDown(0, 140, Simulation.ScreenHeight - 220);
		Simulation.Run(0.1f);
		Assert.Equal(ButtonState.Pressed, button.ButtonState);
		Simulation.TouchMove(0, 300, Simulation.ScreenHeight - 220);
		// The step lets the move to x 300, outside the bounds, be processed before release, so UP
		// fires without ACTIVATED.
		Simulation.Step();
		Simulation.TouchUp(0);
		Simulation.Run(0.1f);
		Assert.Equal(new[] { ButtonEventTypes.DOWN, ButtonEventTypes.UP }, heard);
	}
}

using ElreviaPlayer;
using UnityEngine;
using Xunit;

public class StateMachineTests
{
	[Fact]
	public void PushBackAndClearKeepTheStackOfScreens()
	{
		Harness.Boot(offline: true);
		Simulation.Step();
		Assert.Equal("SplashScreenState", Harness.CurrentStateName);
		GameObject splash = Harness.Machine.CurrentState.GameObject;

		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, Harness.PlainStatePrefab("A")));
		Simulation.Run(0.1f);
		Assert.Equal("PlainState", Harness.CurrentStateName);
		// Pushing deactivates the screen below instead of destroying it, so BACK can show that
		// same object again.
		Assert.False(splash.activeSelf);
		GameObject pushed = Harness.Machine.CurrentState.GameObject;
		Assert.True(pushed.transform.Find("Content").gameObject.activeSelf);

		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.BACK));
		Simulation.Run(0.1f);
		Assert.Equal("SplashScreenState", Harness.CurrentStateName);
		Assert.True(splash.activeSelf);
		// The popped screen is deactivated, not destroyed.
		Assert.False(pushed.activeSelf);

		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.CLEAR, Harness.PlainStatePrefab("B")));
		Simulation.Run(0.2f);
		Assert.Equal("PlainState", Harness.CurrentStateName);
		// Unity's == reports destroyed objects as null, so these check that CLEAR destroyed every
		// screen on the stack rather than hiding them.
		Assert.True(splash == null);
		Assert.True(pushed == null);

		// the splash screen ignores the back key; on the last screen BACK asks to quit
		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.BACK));
		Simulation.Run(0.1f);
		// With one screen left, BACK opens the confirmation popup instead of emptying the stack.
		Assert.True(Harness.Machine.ConfirmationPopup.Visible);
	}

	[Fact]
	public void BackOnTheLastScreenAsksToQuitAndNoStaysThere()
	{
		Harness.Boot(offline: true);
		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.CLEAR, Harness.PlainStatePrefab("A")));
		Simulation.Run(0.2f);
		GameObject asked = Harness.Machine.CurrentState.GameObject;

		BootScene.Back();
		Assert.Contains("gui label: Are you sure you wish to quit?", BootScene.Screen());
		BootScene.Press("NO");
		Simulation.Run(0.2f);
		Assert.False(Harness.Machine.ConfirmationPopup.Visible);
		// NO keeps the very same screen object, not a rebuilt one.
		Assert.Same(asked, Harness.Machine.CurrentState.GameObject);
		Assert.False(Simulation.QuitRequested);
	}

	// Online, the exit ad is asked for; the stand-in suppresses it, so the game quits at once.
	[Fact]
	public void YesQuitsTheGame()
	{
		Harness.Boot();
		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.CLEAR, Harness.PlainStatePrefab("A")));
		Simulation.Run(0.2f);

		BootScene.Back();
		BootScene.Press("YES");
		Assert.True(Simulation.QuitRequested);
	}

	// Back past two copies of one screen, and a reset under a screen that refuses the back key, both end on the
	// first screen.
	[Fact]
	public void BackAndResetReturnToTheFirstScreen()
	{
		string[] pushed = { "B", "C" };
		Harness.Boot(offline: true);
		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.CLEAR, Harness.PlainStatePrefab("A")));
		Simulation.Run(0.2f);
		GameObject first = Harness.Machine.CurrentState.GameObject;
		foreach (string name in pushed)
		{
			Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, Harness.PlainStatePrefab(name)));
			Simulation.Run(0.1f);
		}
		// Both BACKs are queued before the simulation runs, so the second must be handled after
		// the first rather than dropped.
		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.BACK));
		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.BACK));
		Simulation.Run(0.1f);
		Assert.Same(first, Harness.Machine.CurrentState.GameObject);
		Assert.True(first.activeSelf);

		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, Harness.PlainStatePrefab("D")));
		Simulation.Run(0.1f);
		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, Harness.Prefab("<GameObject name=\"E\"><Component type=\"RefusingBackState\"/></GameObject>")));
		Simulation.Run(0.1f);
		// E refuses the back key, so RESET has to unwind the stack without E agreeing; a machine
		// that keeps asking makes E throw.
		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.RESET));
		Simulation.Run(0.1f);
		Assert.Same(first, Harness.Machine.CurrentState.GameObject);
		Assert.True(first.activeSelf);
	}
}

// A screen that refuses the back key, as the game screen does (it opens its pause menu instead). It gives up after
// many refusals, so that a machine that keeps asking fails the test instead of hanging it.
public class RefusingBackState : GameState
{
	private int mRefusals;

	public override bool OnBack(bool button)
	{
		// Calls 1 to 100 return false; the 101st throws.
		if (++mRefusals > 100)
		{
			throw new System.InvalidOperationException("asked to go back " + mRefusals + " times");
		}
		return false;
	}
}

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

		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.PUSH_STATE, Harness.PlainStatePrefab("A")));
		Simulation.Run(0.1f);
		Assert.Equal("PlainState", Harness.CurrentStateName);
		Assert.False(splash.activeSelf);
		GameObject pushed = Harness.Machine.CurrentState.GameObject;
		Assert.True(pushed.transform.Find("Content").gameObject.activeSelf);

		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.POP));
		Simulation.Run(0.1f);
		Assert.Equal("SplashScreenState", Harness.CurrentStateName);
		Assert.True(splash.activeSelf);
		Assert.False(pushed.activeSelf);

		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.CHANGE_STATE, Harness.PlainStatePrefab("B")));
		Simulation.Run(0.2f);
		Assert.Equal("PlainState", Harness.CurrentStateName);
		Assert.True(splash == null);
		Assert.True(pushed == null);

		// the splash screen ignores the back key; on the last screen BACK asks to quit
		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.BACK));
		Simulation.Run(0.1f);
		Assert.True(Harness.Machine.ConfirmationPopup.Visible);
	}

	[Fact]
	public void BackOnTheLastScreenAsksToQuitAndNoStaysThere()
	{
		Harness.Boot(offline: true);
		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.CHANGE, Harness.PlainStatePrefab("A")));
		Simulation.Run(0.2f);
		GameObject asked = Harness.Machine.CurrentState.GameObject;

		BootScene.Back();
		Assert.Contains("gui label: Are you sure you wish to quit?", BootScene.Screen());
		BootScene.Press("NO");
		Simulation.Run(0.2f);
		Assert.False(Harness.Machine.ConfirmationPopup.Visible);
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
}

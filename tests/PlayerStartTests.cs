/*
 * Checks the splash screen's timing: it is still up after 2.5 simulated seconds and has given way
 * to the launcher by 3.5, clearing the state stack exactly once. A tap on it skips straight to the
 * launcher within 0.2 seconds.
 */
using ElreviaPlayer;
using UnityEngine;
using Xunit;

public class PlayerStartTests
{
	[Fact]
	public void TheSplashScreenShowsThenGoesToTheLauncher()
	{
		Harness.Boot(offline: true);
		Simulation.Step();
		string screen = BootScene.Screen();
		Assert.Contains("state: SplashScreenState", screen);
		Assert.Contains("image SplashScreenState: splash", screen);

		int clears = 0;
		SingletonMonoBehaviour<EventSystem>.Instance.AddEventListener(GameStateMachineEventTypes.CLEAR, e => clears++);
		Simulation.Run(2.5f);
		Assert.Equal("SplashScreenState", Harness.CurrentStateName);
		Simulation.Run(1.0f);
		Assert.Equal("SDCLauncherState", Harness.CurrentStateName);
		Assert.Equal(1, clears);
		Assert.DoesNotContain("image SplashScreenState", BootScene.Screen());
	}

	[Fact]
	public void ATapSkipsTheSplashScreen()
	{
		Harness.Boot(offline: true);
		Simulation.Step();
		Assert.True(BootScene.Tap("SplashScreenState"));
		Simulation.Run(0.2f);
		Assert.Equal("SDCLauncherState", Harness.CurrentStateName);
	}
}

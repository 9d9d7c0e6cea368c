/*
 * Checks that offline, a request for a state bundle that is not on disk makes the Player say the
 * assets are out of date, drop ASSET_VERSION and quit once OK is pressed.
 */
using ElreviaPlayer;
using UnityEngine;
using Xunit;

public class AssetLoaderTests
{
	[Fact]
	public void AMissingBundleSaysTheAssetsAreOutOfDateAndQuits()
	{
		Harness.Boot(offline: true);
		PlayerPrefs.SetInt("ASSET_VERSION", 3);

		Harness.Dispatch(new GameStateMachineEvent(GameStateMachineEventTypes.GOTO_STATE, "states.unity3d", "MainMenuState"));
		Simulation.Run(0.2f);
		Assert.Contains("gui label: Assets are out of date.  Please restart the application with a network connection to update the assets.", BootScene.Screen());
		Assert.False(PlayerPrefs.HasKey("ASSET_VERSION"));
		BootScene.Press("OK");
		Assert.True(Simulation.QuitRequested);
	}
}

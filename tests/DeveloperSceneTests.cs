/*
 * Drives developer scenes that BootScene.Build opens by the name in its fourth argument, and
 * checks screen text, PlayerPrefs, ad state and console output. The cheat test signs a player in,
 * chooses settings in the cheat scene, then restarts the server and boots again on the same player
 * data folder to see the choice reach a game. The JSON test captures the console while two test
 * screens each send a request. xUnit disposes the mServer field after each test, including the
 * server the cheat test swaps in.
 */
using System;
using ElreviaPlayer;
using UnityEngine;
using Xunit;

// The developer scenes the Player starts with its scene option: the cheat menu and the JSON test screens.
public class DeveloperSceneTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test starts its own server and Dispose
	/// closes it.
	/// </summary>
	private ElreviaServer.Server mServer = new ElreviaServer.Server();

	public void Dispose()
	{
		mServer.Dispose();
	}

	[Fact]
	public void TheCheatMenuSavesThePowerupsThatTheNextGameLoads()
	{
		// Kept so that the restarted server below works on the same folder, where StartServer
		// overwrites challenges.json with the power-up-less challenge.
		string serverData = Harness.NewDataDir();
		string data = Harness.SignIn(mServer, "{ \"score\": 500, \"powerups\": [\"PLATINUM_COIN\"], \"rewards\": {} }", serverData);

		// Reuses the data folder SignIn booted with; false is the offline flag that Boot also
		// passes.
		BootScene.Build(mServer.BaseUrl, data, false, "MenuCheats");
		Simulation.Run(2.0f);
		Assert.Contains("text Cheats/label @20,365: Cheats Enabled", BootScene.Screen());
		Assert.Matches("text FPSDisplay\\(Clone\\): [0-9]+", BootScene.Screen());
		Assert.True(BootScene.Tap("ADS"));
		Assert.False(SDCActivity._Instance.getAdsEnabled());
		Assert.True(BootScene.Tap("Cheats"));
		Assert.True(BootScene.Tap("PLATINUM_COIN"));
		Assert.Equal(1, PlayerPrefs.GetInt("PPK_CHEATS_ENABLED"));
		Assert.Equal("PLATINUM_COIN", PlayerPrefs.GetString("PPK_CHEAT_POWERUPS"));

		// today's challenge no longer offers it: the cheat configuration does
		mServer.Dispose();
		// Assigned to the field so that Dispose closes this second server rather than the disposed
		// one.
		mServer = new ElreviaServer.Server();
		Harness.StartServer(mServer, "{ \"score\": 500, \"powerups\": [], \"rewards\": {} }", serverData);
		// Boots on the signed-in player's data folder, so ads are still off before the six
		// simulated seconds run.
		Harness.Boot(mServer.BaseUrl, false, data);
		Assert.False(SDCActivity._Instance.getAdsEnabled());
		Simulation.Run(6.0f);
		Harness.PlayChallenge();
		Assert.NotNull(GameObject.Find("PLATINUM_COIN"));
	}

	[Fact]
	public void AJsonTestScreenSendsItsRequestAndLogsTheReply()
	{
		string data = Harness.SignIn(mServer, "{ \"score\": 500, \"powerups\": [], \"rewards\": {} }");
		// Assertions inside still throw out of Logged, whose finally puts the console back first.
		string text = Harness.Logged(() =>
		{
			BootScene.Build(mServer.BaseUrl, data, false, "ElreviaJSONUserLBTestScript");
			Simulation.Run(0.5f);
			Assert.Contains("gui button: Send", BootScene.Screen());
			BootScene.Press("Send");
			Simulation.Run(1.0f);
			BootScene.Back();
			BootScene.Build(mServer.BaseUrl, data, false, "ElreviaJSONAssetListTestGUI");
			Simulation.Run(0.5f);
			BootScene.Press("Send");
			Simulation.Run(1.0f);
		});
		// The log must hold the USER_LB request body (10 records from offset 0) and the three
		// message markers, with no error line.
		Assert.DoesNotContain("Error: ", text);
		Assert.Contains("\"USER_LB\":{\"rec_count\":10,\"offset\":0,\"msg_type\":\"USER_LB\"}", text);
		Assert.Contains("[ ElreviaJSONUserAuthMessage ]", text);
		Assert.Contains("[ ElreviaJSONUserLBMessage ]", text);
		Assert.Contains("[ ElreviaJSONAssetMessage ]", text);
	}
}

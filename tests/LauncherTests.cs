/*
 * Drives the launcher end to end: each test gets its own test server, which serves a states bundle
 * from a fresh directory. The test boots the Player against the server's URL, advances simulated
 * time, then reads and presses what the screen shows. FirstRun is the shared first step: it signs
 * in through the web page and returns the data directory. Later boots in the same test reuse that
 * directory, so the stored sign-in and bundles carry over between boots.
 */
using System;
using System.IO;
using ElreviaPlayer;
using UnityEngine;
using Xunit;

// The launcher's paths, each run as the Player runs it, against the server stand-in.
public class LauncherTests : IDisposable
{
	private ElreviaServer.Server mServer = new ElreviaServer.Server();
	private string mAssets = Harness.NewDataDir();

	public LauncherTests()
	{
		// The bundle's marker text becomes the name of the main menu's first child, which
		// MainMenuContent reads; the tests expect "Menu" unless they rewrite it.
		Harness.WriteStatesBundle(mAssets, "Menu");
		mServer.Start(0, mAssets, null);
	}

	public void Dispose()
	{
		mServer.Dispose();
	}

	private string FirstRun()
	{
		string data = Harness.Boot(mServer.BaseUrl);
		// Four seconds clear the splash screen, which hands over to the launcher between 2.5 and
		// 3.5 seconds, and reach the web sign-in.
		Simulation.Run(4.0f);
		Assert.Contains("web: Sign in", BootScene.Screen());
		BootScene.Press("Sign in");
		Simulation.Run(2.0f);
		return data;
	}

	private static string MainMenuContent
	{
		get
		{
			Assert.Equal("MainMenuState", Harness.CurrentStateName);
			// The state check comes first, so a wrong screen fails on its name rather than on a
			// missing child.
			return Harness.Machine.CurrentState.GameObject.transform.GetChild(0).name;
		}
	}

	[Fact]
	public void AFirstRunSignsInDownloadsTheBundlesAndGetsTodaysChallenge()
	{
		string data = FirstRun();
		ElreviaChallengeManager manager = ElreviaChallengeManager.Instance;
		Assert.True(manager.HasUserFingerprint);
		Assert.Equal(ElreviaGameMode.ONLINE, manager.GameMode);
		Assert.True(File.Exists(Path.Combine(data, "AssetBundles", "medium", "states.unity3d")));
		// The stored version must match what the server computes from its bundle files; later
		// boots compare against it.
		Assert.Equal(mServer.BundleVersion(mServer.BundleFiles()), PlayerPrefs.GetInt("ASSET_VERSION"));
		Assert.Equal(DateTime.Now.Date, manager.Current.DateTime.Date);
		Assert.True(manager.Current.Score > 0);
		Assert.Equal("Menu", MainMenuContent);
	}

	[Fact]
	public void ASecondRunKeepsTheSignInAndTheBundlesUntilTheServerHasNewOnes()
	{
		string data = FirstRun();
		// Rewriting the downloaded copy shows whether a boot reloads it: an unchanged server
		// version keeps "Kept", and rewriting the server's own bundle changes the version and
		// brings "Updated".
		Harness.WriteStatesBundle(Path.Combine(data, "AssetBundles", "medium"), "Kept");

		Harness.Boot(mServer.BaseUrl, false, data);
		Simulation.Run(4.0f);
		Assert.Equal("Kept", MainMenuContent);

		Harness.WriteStatesBundle(mAssets, "Updated");
		Harness.Boot(mServer.BaseUrl, false, data);
		Simulation.Run(4.0f);
		Assert.Equal("Updated", MainMenuContent);
	}

	[Fact]
	public void OfflineAfterAFirstRunOffersOfflineMode()
	{
		string data = FirstRun();

		Harness.Boot(mServer.BaseUrl, true, data);
		Simulation.Run(4.0f);
		Assert.Contains("Do you wish to play in \"Offline Mode\"", BootScene.Screen());
		BootScene.Press("YES");
		Simulation.Run(0.5f);
		Assert.Equal(ElreviaGameMode.OfflineMode, ElreviaChallengeManager.Instance.GameMode);
		Assert.Equal("Menu", MainMenuContent);

		Harness.Boot(mServer.BaseUrl, true, data);
		Simulation.Run(4.0f);
		BootScene.Press("NO");
		Assert.True(Simulation.QuitRequested);
	}

	[Fact]
	public void NoToTheQuitQuestionCarriesTheLaunchOnOnce()
	{
		string data = FirstRun();
		mServer.Dispose();
		// Nothing answers on port 1, so only the stored sign-in and bundles can carry the launch
		// on.
		Harness.Boot("http://localhost:1/", false, data);
		Simulation.Run(3.5f);
		// Logged captures the log of the actions inside, so any error logged along the way fails
		// the test.
		string log = Harness.Logged(() =>
		{
			BootScene.Back();
			BootScene.Press("YES");
			BootScene.Back();
			Assert.Contains("gui label: Are you sure you wish to quit?", BootScene.Screen());
			BootScene.Press("NO");
			Simulation.Run(12.0f);
		});
		Assert.DoesNotContain("Error: ", log);
		Assert.Equal("Menu", MainMenuContent);
	}

	[Fact]
	public void OfflineWithNothingStoredSaysTheNetworkIsRequired()
	{
		Harness.Boot(mServer.BaseUrl, true);
		Simulation.Run(4.0f);
		Assert.Contains("gui label: Internet access unavailable and is required to login/register a Elrevia account.  Please setup a network connection and restart the application.", BootScene.Screen());
		BootScene.Press("OK");
		Assert.True(Simulation.QuitRequested);
	}

	[Fact]
	public void CancellingTheSignInOffersGuestMode()
	{
		Harness.Boot(mServer.BaseUrl);
		Simulation.Run(4.0f);
		BootScene.Press("Cancel");
		Simulation.Run(0.5f);
		Assert.Contains("Do you wish to play in \"Guest Mode\" and play a generic challenge, with no score submission?", BootScene.Screen());
		BootScene.Press("YES");
		Simulation.Run(2.0f);
		Assert.Equal(ElreviaGameMode.GUEST, ElreviaChallengeManager.Instance.GameMode);
		Assert.Equal("Menu", MainMenuContent);
	}

	[Fact]
	public void TheServerDownWithoutBundlesEndsInTheDownloadError()
	{
		string data = Harness.Boot("http://localhost:1/");
		// Setting a fingerprint before time runs lets the launcher go on to the bundle download,
		// which fails with nothing stored.
		ElreviaChallengeManager.Instance.Fingerprint = "known";
		Simulation.Run(4.0f);
		Assert.Contains("Asset download failed with error", BootScene.Screen());
		BootScene.Press("OK");
		Assert.True(Simulation.QuitRequested);
	}
}

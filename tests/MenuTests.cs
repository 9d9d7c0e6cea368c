/*
 * Exercises the main menu and the screens behind it using the game's own bundles. Each test signs
 * in against a test server whose challenge offers chosen power-ups, then taps named buttons and
 * checks screen text, state names and stored preferences. Buttons reads only visible, interactive
 * buttons in hierarchy order, so the expected lists are exact sequences. Tap waits a simulated
 * second after each tap so the transition can settle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using ElreviaPlayer;
using UnityEngine;
using Xunit;

// The main menu and its screens, from the game's own bundles served by the server stand-in, run as the Player runs them.
public class MenuTests : IDisposable
{
	private ElreviaServer.Server mServer = new ElreviaServer.Server();
	private string mServerData = Harness.NewDataDir();

	public void Dispose()
	{
		mServer.Dispose();
	}

	// Signs in on a first run against a server whose every day's challenge offers these power-ups; ends on the main menu.
	private string ToMainMenu(params string[] powerups)
	{
		// Builds the challenge JSON from the names: ToMainMenu("JOKER", "NUDGE") gives "powerups":
		// ["JOKER","NUDGE"], and no names give an empty list, which also hides PowerupsButton.
		return Harness.SignIn(mServer, "{ \"score\": 25000, \"powerups\": [" + string.Join(",", powerups.Select(p => "\"" + p + "\"")) + "], \"rewards\": {} }", mServerData);
	}

	// The buttons the current screen shows, by name.
	private static List<string> Buttons
	{
		get
		{
			return Harness.Machine.CurrentState.GameObject.GetComponentsInChildren<Sprite2DButton>()
				.Where(b => b.Visible && b.InteractiveEnabled).Select(b => b.name).ToList();
		}
	}

	private static void Tap(string name)
	{
		// BootScene.Tap returns false when nothing of that name can be tapped; the message names
		// it.
		Assert.True(BootScene.Tap(name), "no " + name + " to tap");
		Simulation.Run(1.0f);
	}

	[Fact]
	public void TheMainMenuLogsOutToGuestModeAndLogsInAgainThroughTheWebLogin()
	{
		ToMainMenu("JOKER");
		Assert.Equal(new[] { "PlayChallengeButton", "OptionsButton", "PowerupsButton", "FriendsLeaderboardsButtons", "LogoutButton" }, Buttons);
		Assert.Contains("text GameModeLabel @475,0: ONLINE / Mode", BootScene.Screen());

		Tap("LogoutButton");
		Assert.Contains("gui label: Are you sure you wish to logout", BootScene.Screen());
		BootScene.Press("Yes");
		// Logging out clears the stored fingerprint and moves the menu to guest mode, where the
		// leaderboard and logout buttons give way to login.
		Assert.Null(ElreviaChallengeManager.Instance.Fingerprint);
		Assert.Equal(new[] { "PlayChallengeButton", "OptionsButton", "PowerupsButton", "LoginButton" }, Buttons);
		Assert.Contains("GameModeLabel @475,0: GUEST / Mode", BootScene.Screen());

		// a cancelled login leaves the menu answering, in guest mode
		Tap("LoginButton");
		BootScene.Press("Cancel");
		Assert.Equal(new[] { "PlayChallengeButton", "OptionsButton", "PowerupsButton", "LoginButton" }, Buttons);
		Tap("LoginButton");
		Assert.Contains("web: Sign in", BootScene.Screen());
		BootScene.Press("Sign in");
		Simulation.Run(1.0f);
		Assert.Equal(ElreviaGameMode.ONLINE, ElreviaChallengeManager.Instance.GameMode);
		Assert.Contains("LogoutButton", Buttons);
		Assert.Contains("GameModeLabel @475,0: ONLINE / Mode", BootScene.Screen());
	}

	[Fact]
	public void TheMainMenuButtonSetFollowsTheGameModeAndTheChallenge()
	{
		string data = ToMainMenu();
		// With no power-ups offered the menu shows no PowerupsButton, unlike the JOKER test above.
		Assert.Equal(new[] { "PlayChallengeButton", "OptionsButton", "FriendsLeaderboardsButtons", "LogoutButton" }, Buttons);

		// offline: no leaderboard and no login, the logout stays
		Harness.Boot(mServer.BaseUrl, true, data);
		// Four seconds on the same signed-in data with the network off reach the offline-mode
		// question; YES plays on.
		Simulation.Run(4.0f);
		BootScene.Press("YES");
		Simulation.Run(3.0f);
		Assert.Equal(new[] { "PlayChallengeButton", "OptionsButton", "LogoutButton" }, Buttons);
		Tap("LogoutButton");
		BootScene.Press("Yes");
		Assert.Equal(new[] { "PlayChallengeButton", "OptionsButton" }, Buttons);
	}

	[Fact]
	public void TheFirstVisitOffersToSubmitTheCachedScores()
	{
		// StartServer is used instead of SignIn, so cached scores can be saved before the launcher
		// signs in and asks about them.
		Harness.StartServer(mServer, "{ \"score\": 25000, \"powerups\": [], \"rewards\": {} }", mServerData);
		Harness.Boot(mServer.BaseUrl);
		// One cached score gives the count 1 in the question below.
		ElreviaChallengeManager.Instance.Scores = new ElreviaMatchScore[] { new ElreviaMatchScore(1200, 25000) };
		ElreviaChallengeManager.Instance.Save();
		Simulation.Run(4.0f);
		BootScene.Press("Sign in");
		Simulation.Run(3.0f);
		Assert.Contains("gui label: You have 1 challenges score cached.  Would you like to submit them now?", BootScene.Screen());
		BootScene.Press("Yes");
		Simulation.Run(1.0f);
		Assert.Equal("ScoreSubmissionResultsState", Harness.CurrentStateName);
	}

	[Fact]
	public void OptionsTogglesSoundAndMusicAndResetsToDefaults()
	{
		ToMainMenu();
		// A nonzero games-played count lets the reset be seen zeroing it.
		PlayerPrefs.SetInt("STATISTIC.GAMES_PLAYED", 3);
		AudioSource theme = Camera.main.GetComponent<AudioSource>();
		// NO on the quit question leaves the menu answering
		BootScene.Back();
		BootScene.Press("NO");
		Tap("OptionsButton");
		Assert.Equal("OptionsState", Harness.CurrentStateName);

		Tap("soundtoggle");
		Tap("musictoggle");
		Assert.Equal(1, PlayerPrefs.GetInt("SOUND_ENABLED"));
		Assert.Equal(1, PlayerPrefs.GetInt("MUSIC_ENABLED"));
		Assert.True(theme.isPlaying);
		Tap("musictoggle");
		Assert.Equal(0, PlayerPrefs.GetInt("MUSIC_ENABLED"));
		Assert.False(theme.isPlaying);
		// Sprite animation 0 shows music off and 1 shows it on, as the reset below confirms.
		Assert.Contains("sprite musictoggle (anim 0)", BootScene.Screen());

		Tap("resetbutton");
		BootScene.Press("YES");
		Assert.Equal(1, PlayerPrefs.GetInt("MUSIC_ENABLED"));
		Assert.Equal(0, PlayerPrefs.GetInt("STATISTIC.GAMES_PLAYED"));
		Assert.True(theme.isPlaying);
		Assert.Contains("sprite musictoggle (anim 1)", BootScene.Screen());

		BootScene.Back();
		Simulation.Run(1.0f);
		Assert.Equal("MainMenuState", Harness.CurrentStateName);
	}

	[Fact]
	public void StatisticsShowsTheStoredFiguresAndCreditsScrollWithADrag()
	{
		ToMainMenu();
		PlayerPrefs.SetInt("STATISTIC.GAMES_PLAYED", 7);
		PlayerPrefs.SetInt("STATISTIC.HIGHEST_SCORE", 4100);
		Tap("OptionsButton");
		Tap("statisticsbutton");
		string screen = BootScene.Screen();
		Assert.Contains(": Games Played", screen);
		Assert.Contains("text Value 0 @", screen);
		// The pattern skips the position, printed as digits and commas, and ties each figure to
		// its row: games played in row 0, highest score in row 3.
		Assert.Matches("text Value 0 @[0-9,]+: 7", screen);
		Assert.Matches("text Value 3 @[0-9,]+: 4100", screen);
		BootScene.Back();
		Simulation.Run(1.0f);

		Tap("creditbutton");
		Transform label = Harness.Machine.CurrentState.GameObject.transform.Find("creditslabel");
		Assert.StartsWith("ELREVIA", label.GetComponent<TextMesh>().text);
		float top = label.position.y;
		BootScene.Drag(240, 600, 240, 300);
		Simulation.Run(1.0f);
		Assert.True(label.position.y > top + 300);
		BootScene.Back();
		Simulation.Run(1.0f);
		Assert.Equal("OptionsState", Harness.CurrentStateName);
	}

	[Fact]
	public void PowerupsListsTheStandardOnesAndTodaysPagedWithItsButtons()
	{
		ToMainMenu("JOKER", "NUDGE", "GOLD_COIN", "FULL_CARD", "FREE_SPIN");
		Tap("PowerupsButton");
		// Only titles whose renderer is enabled count, so the list holds just the slots currently
		// shown.
		Func<List<string>> titles = () => Harness.Machine.CurrentState.GameObject.GetComponentsInChildren<TextMesh>()
			.Where(t => t.name == "title" && t.renderer.enabled).Select(t => t.text).ToList();
		// The standard vision entry comes first, then today's power-ups in offer order; FREE SPIN,
		// the sixth, stays off screen until one scroll step shifts the window by one.
		Assert.Equal(new[] { "ELREVIA VISION", "JOKER", "NUDGE", "GOLD COIN", "FULL CARD" }, titles());
		Assert.Contains("Daub any open number in the joker's", BootScene.Screen());

		Tap("scroll down button");
		Assert.Equal(new[] { "JOKER", "NUDGE", "GOLD COIN", "FULL CARD", "FREE SPIN" }, titles());
		Tap("top button");
		Assert.Equal("ELREVIA VISION", titles()[0]);
	}

	[Fact]
	public void APowerupDescriptionWithAWordWiderThanItsSlotKeepsTheWord()
	{
		ToMainMenu("JOKER");
		Tap("PowerupsButton");
		// The slot type is looked up by name in the game's assembly and driven through reflection.
		Type type = typeof(MainMenuState).Assembly.GetType("ElreviaPowerUpSlot");
		Component shown = UnityEngine.Object.FindObjectOfType(type) as Component;
		// A copy is configured, leaving the slot on screen untouched, while the real icon object
		// is handed to LoadConfig.
		Component slot = UnityEngine.Object.Instantiate(shown) as Component;
		XmlDocument doc = new XmlDocument();
		doc.LoadXml("<param name=\"tooltip\"><title>RULES</title><description>www.slingodailychallenge.elrevia.com/powerups has the rules</description></param>");
		// Wait(5000) returns false if LoadConfig has not finished within five seconds, so a
		// wrapping loop that never ends fails the test instead of blocking it.
		Assert.True(Task.Run(() => type.GetMethod("LoadConfig").Invoke(slot, new object[] { shown.transform.Find("icon").gameObject, doc.DocumentElement })).Wait(5000));
		// The over-wide word is kept whole on its own line, followed by a line break, rather than
		// split or dropped.
		Assert.StartsWith("www.slingodailychallenge.elrevia.com/powerups\n", slot.transform.Find("description").GetComponent<TextMesh>().text);
	}
}

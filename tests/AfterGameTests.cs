using System;
using System.IO;
using System.Linq;
using ElreviaPlayer;
using UnityEngine;
using Xunit;

// Pausing, the end of a game by game mode, cached scores and the friends leaderboard, as the Player runs them.
public class AfterGameTests : IDisposable
{
	/// <summary>
	/// The challenge config the tests serve has a target score of 500, no powerups and two rewards,
	/// which the results screen shows as "Challenge: 500" and "Rewards / coins : 50 / badge :
	/// Star". Its only "[]" is the powerups list, so replacing "[]" adds a JOKER powerup.
	/// </summary>
	private const string Challenge = "{ \"score\": 500, \"powerups\": [], \"rewards\": { \"coins\": \"50\", \"badge\": \"Star\" } }";

	private ElreviaServer.Server mServer = new ElreviaServer.Server();
	private string mServerData = Harness.NewDataDir();

	public void Dispose()
	{
		mServer.Dispose();
	}

	// Ends the game now with that score; the house-ad stand-in screen shows (ads are on), then the summary.
	private static void EndGame(ElreviaGameCore game, int score)
	{
		// The game clock counts down (the pause test sees it fall), so a time of 1 lets the game
		// end, with the score just set, within the 6 seconds run next.
		game.CurrentScore = score;
		game.CurrentTime = 1;
		Simulation.Run(6.0f);
		Assert.Equal("InterstitialStandinState", Harness.CurrentStateName);
		Assert.Contains("gui texture: HouseAd", BootScene.Screen());
		Simulation.Run(10.0f);
		Assert.Equal("GameplaySummaryState", Harness.CurrentStateName);
	}

	// Signs in, then restarts offline in Offline Mode and plays a game that ends with that score: it is cached.
	private string CacheAScore(int score)
	{
		// SignIn gives back the Player's data folder, and booting with it again keeps what the
		// first run saved. The true argument starts this run offline.
		string data = Harness.SignIn(mServer, Challenge, mServerData);
		Harness.Boot(mServer.BaseUrl, true, data);
		Simulation.Run(4.0f);
		// YES accepts Offline Mode at the prompt shown while offline.
		BootScene.Press("YES");
		Simulation.Run(3.0f);
		EndGame(Harness.PlayChallenge(), score);
		// Offline, the summary warns that the score is cached for 3 days; the date that follows is
		// left out of the check.
		Assert.Contains("Your score will be cached for 3 days.  It must be submitted before", BootScene.Screen());
		BootScene.Press("OK");
		Simulation.Run(2.0f);
		Assert.Equal("MainMenuState", Harness.CurrentStateName);
		// The returned folder lets a test reboot the Player with the cached score still on disk.
		return data;
	}

	[Fact]
	public void PauseStopsTheClockResumesAndQuitsToTheMainMenu()
	{
		Harness.SignIn(mServer, Challenge.Replace("[]", "[\"JOKER\"]"), mServerData);
		ElreviaGameCore game = Harness.PlayChallenge();
		BootScene.Back();
		// Back during gameplay opens the pause screen.
		Simulation.Run(1.0f);
		Assert.Equal("PauseState", Harness.CurrentStateName);
		// While paused the countdown holds, so after 3 more seconds the clock still shows the same
		// value.
		int time = game.CurrentTime;
		Simulation.Run(3.0f);
		Assert.Equal(time, game.CurrentTime);
		BootScene.Tap("soundtoggle");
		// The toggle writes straight to PlayerPrefs, and one tap leaves SOUND_ENABLED at 1.
		Assert.Equal(1, PlayerPrefs.GetInt("SOUND_ENABLED"));
		BootScene.Tap("powerups button");
		Simulation.Run(1.0f);
		Assert.Equal("PowerupsState", Harness.CurrentStateName);
		// The powerups screen lists the JOKER added to the challenge config, and Back from there
		// returns to the pause screen, not to the game.
		Assert.Contains(": JOKER", BootScene.Screen());
		BootScene.Back();
		Simulation.Run(1.0f);
		Assert.Equal("PauseState", Harness.CurrentStateName);

		BootScene.Tap("resume button");
		Simulation.Run(2.5f);
		Assert.Equal("GameplayState", Harness.CurrentStateName);
		// Once resumed, the clock runs again and drops below the value it held while paused.
		Assert.True(game.CurrentTime < time);

		BootScene.Back();
		Simulation.Run(1.0f);
		BootScene.Tap("quit button");
		// Quitting asks first and warns that progress and scores are lost; YES ends the game and
		// returns to the main menu.
		Assert.Contains("all game progress and scores will be lost", BootScene.Screen());
		BootScene.Press("YES");
		Simulation.Run(3.0f);
		Assert.Equal("MainMenuState", Harness.CurrentStateName);
	}

	[Fact]
	public void OnlineTheScoreIsSubmittedAndTheResultsShowItsRewards()
	{
		Harness.SignIn(mServer, Challenge, mServerData);
		// 700 beats the challenge's 500, so the summary shows the success sprite and the
		// configured rewards.
		EndGame(Harness.PlayChallenge(), 700);
		string screen = BootScene.Screen();
		Assert.Contains("Score: 700", screen);
		Assert.Contains("Challenge: 500", screen);
		Assert.Contains("sprite success", screen);
		Assert.Contains("Rewards / coins : 50 / badge : Star", screen);

		BootScene.Tap("ScoreSubmissionResultButton");
		Simulation.Run(3.0f);
		Assert.Equal("MainMenuState", Harness.CurrentStateName);
		// After an online submission the cached score list is empty.
		Assert.Empty(ElreviaChallengeManager.Instance.Scores);
	}

	[Fact]
	public void AGuestScoreIsNeitherSubmittedNorCached()
	{
		Harness.StartServer(mServer, Challenge, mServerData);
		Harness.Boot(mServer.BaseUrl);
		Simulation.Run(4.0f);
		// Cancel skips signing in, and YES goes on to play as a guest.
		BootScene.Press("Cancel");
		Simulation.Run(0.5f);
		BootScene.Press("YES");
		Simulation.Run(2.0f);
		EndGame(Harness.PlayChallenge(), 700);
		Assert.Contains("Your score cannot be submitted or cached.", BootScene.Screen());
		BootScene.Press("OK");
		Simulation.Run(2.0f);
		Assert.Equal("MainMenuState", Harness.CurrentStateName);
		// A guest's score is dropped altogether: no current score is left waiting and none is
		// cached.
		Assert.Null(ElreviaChallengeManager.Instance.CurrentScore);
		Assert.Empty(ElreviaChallengeManager.Instance.Scores);
	}

	[Fact]
	public void CachedScoresAreListedAndSubmittedFromOptions()
	{
		// CacheAScore leaves exactly one cached score of 300 in the data folder.
		string data = CacheAScore(300);
		Assert.Single(ElreviaChallengeManager.Instance.Scores);

		// The Player boots online with the same folder. No answers the prompt shown after
		// start-up, and the score stays cached so that it can be reached from Options.
		Harness.Boot(mServer.BaseUrl, false, data);
		Simulation.Run(6.0f);
		BootScene.Press("No");
		BootScene.Tap("OptionsButton");
		Simulation.Run(1.0f);
		BootScene.Tap("OfflineScoresButton");
		Simulation.Run(1.0f);
		Assert.Equal("CachedScoreState", Harness.CurrentStateName);
		string screen = BootScene.Screen();
		Assert.Contains("Slot 0/score @40,160: Score: 300", screen);
		// Each cached score gets a slot showing its score and an expiry date 3 days after it was
		// played, in the machine's short date format.
		Assert.Contains("Slot 0/expire @40,210: Expires: " + DateTime.Now.AddDays(3).ToShortDateString(), screen);

		BootScene.Tap("submit button");
		Simulation.Run(3.0f);
		Assert.Equal("ScoreSubmissionResultsState", Harness.CurrentStateName);
		// 300 is below the challenge's 500, so the result shows the fail sprite, yet submitting
		// still empties the cache.
		Assert.Contains("sprite fail", BootScene.Screen());
		Assert.Empty(ElreviaChallengeManager.Instance.Scores);

		// back in the options, which still offer the offline scores: the list opens empty
		BootScene.Back();
		BootScene.Back();
		BootScene.Tap("OfflineScoresButton");
		Simulation.Run(1.0f);
		Assert.Equal("CachedScoreState", Harness.CurrentStateName);
		// An empty list draws no slot text.
		Assert.DoesNotContain("Slot 0/score", BootScene.Screen());
	}

	[Fact]
	public void ResultsPagedFromRewardsToNoneAndBackShowEachResultsOwnRewards()
	{
		// Builds 14 rewards, from "r1": "1" up to "r14": "14", so the results screen has to page
		// through them.
		string rewards = string.Join(", ", Enumerable.Range(1, 14).Select(i => "\"r" + i + "\": \"" + i + "\""));
		Harness.StartServer(mServer, "{ \"score\": 500, \"powerups\": [], \"rewards\": { " + rewards + " } }", mServerData);
		Harness.Boot(mServer.BaseUrl);
		// Three offline scores (800, 300 and 700, each against 500) are saved before the Player
		// starts, so after signing in, Yes submits them and one result is shown for each score.
		ElreviaChallengeManager.Instance.Scores = new ElreviaMatchScore[] { new ElreviaMatchScore(800, 500), new ElreviaMatchScore(300, 500), new ElreviaMatchScore(700, 500) };
		ElreviaChallengeManager.Instance.Save();
		Simulation.Run(4.0f);
		BootScene.Press("Sign in");
		Simulation.Run(3.0f);
		BootScene.Press("Yes");
		Simulation.Run(1.0f);
		Assert.Contains("Rewards / r1 : 1 / r2 : 2 /", BootScene.Screen());
		BootScene.Tap("NextResultButton");
		// NextResultButton moves the reward list on by one entry within the same result.
		Assert.Contains("Rewards / r2 : 2 / r3 : 3 /", BootScene.Screen());
		BootScene.Tap("NextChallengeButton");
		Assert.Contains("Score: 300", BootScene.Screen());
		// The second result, 300, missed its target and shows no rewards.
		Assert.DoesNotContain("Rewards", BootScene.Screen());
		BootScene.Tap("NextChallengeButton");
		// The third result starts its rewards at r1 again, so the offset from paging the first
		// result does not carry over.
		Assert.Contains("Rewards / r1 : 1 / r2 : 2 /", BootScene.Screen());
	}

	[Fact]
	public void TheFriendsLeaderboardPagesWithTheOwnRankHighlighted()
	{
		string others = "";
		for (int i = 0; i < 12; i++)
		{
			// Twelve other players, Friend0 to Friend11, with scores from 1000 down to 450 in
			// steps of 50.
			others += (i > 0 ? "," : "") + "{ \"user\": \"u" + i + "\", \"user_name\": \"Friend" + i + "\", \"score\": " + (1000 - i * 50) + ", \"received\": \"2026-01-01 00:00:00\" }";
		}
		// This is written into the server's data file before SignIn, which is given the same
		// folder.
		File.WriteAllText(Path.Combine(mServerData, "elrevia-server.json"), "{ \"users\": [], \"scores\": [" + others + "] }");
		Harness.SignIn(mServer, Challenge, mServerData);
		// The player's 700 is submitted; it ties with Friend6 and comes below Friend0 to Friend5.
		EndGame(Harness.PlayChallenge(), 700);
		BootScene.Tap("ScoreSubmissionResultButton");
		Simulation.Run(3.0f);

		BootScene.Tap("FriendsLeaderboardsButtons");
		Simulation.Run(2.0f);
		Assert.Equal("FriendLeaderboardState", Harness.CurrentStateName);
		string screen = BootScene.Screen();
		Assert.Contains("Slot 0/name @120,165: Friend0", screen);
		Assert.Contains("Slot 6/name @120,559: Friend6", screen);
		Assert.Matches("sprite Slot 7 \\(anim 0\\)", screen);
		// The first page holds Friend0 to Friend6 in slots 0 to 6 and the player in slot 7, whose
		// slot sprite is checked as the highlight.
		Assert.Matches("text Slot 7/name @[0-9,]+: Player1", screen);

		BootScene.Tap("scroll down button");
		Simulation.Run(2.0f);
		// After scrolling down, the first slot shows Friend8.
		Assert.Contains("Slot 0/name @120,165: Friend8", BootScene.Screen());
	}

	[Fact]
	public void AnEmptyLeaderboardSaysSoAndReturnsToTheMainMenu()
	{
		Harness.SignIn(mServer, Challenge, mServerData);
		BootScene.Tap("FriendsLeaderboardsButtons");
		Simulation.Run(2.0f);
		// With no scores on the server, the leaderboard shows a message instead of a list, and OK
		// returns to the main menu.
		Assert.Contains("There are no scores submitted.", BootScene.Screen());
		BootScene.Press("OK");
		Simulation.Run(2.0f);
		Assert.Equal("MainMenuState", Harness.CurrentStateName);
	}
}

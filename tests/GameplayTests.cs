using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ElreviaPlayer;
using UnityEngine;
using Xunit;

// Playing a game: PLAY CHALLENGE from the main menu, the game's own bundles from the server stand-in, taps on the screen.
public class GameplayTests : IDisposable
{
	private ElreviaServer.Server mServer = new ElreviaServer.Server();

	public void Dispose()
	{
		mServer.Dispose();
	}

	// Signs in, plays the challenge and waits until the card is dealt and the first spin can start.
	private ElreviaGameCore StartGame()
	{
		Harness.SignIn(mServer, "{ \"score\": 5000, \"powerups\": [], \"rewards\": {} }");
		// the same card and spins every run
		UnityEngine.Random.seed = 1;
		return Harness.PlayChallenge();
	}

	// Signs in to a server whose gameplay config has each pattern (a regular expression) replaced by the text after it,
	// and plays the challenge with those power-ups.
	private ElreviaGameCore StartGame(string powerups, params string[] edits)
	{
		// A fresh folder on every call, so one test's edits never reach another test's bundles.
		string assets = Harness.NewDataDir();
		foreach (string file in Directory.GetFiles(Harness.BundlesDir()))
		{
			string text = File.ReadAllText(file);
			// The edits come in pairs, a pattern and then its replacement, so their count must be
			// even or edits[i + 1] reads past the end.
			for (int i = 0; i < edits.Length; i += 2)
			{
				// Singleline lets "." match newlines, so a pattern such as
				// <spinconfig>.*?</spinconfig> spans lines. The lazy .*? stops at the first
				// closing tag. A pattern that matches nothing leaves the file as it was.
				text = Regex.Replace(text, edits[i], edits[i + 1], RegexOptions.Singleline);
			}
			File.WriteAllText(Path.Combine(assets, Path.GetFileName(file)), text);
		}
		string serverData = Harness.NewDataDir();
		// The challenge is written here rather than through Harness.StartServer, because the
		// server must start with the edited assets folder.
		File.WriteAllText(Path.Combine(serverData, "challenges.json"), "[{ \"score\": 5000, \"powerups\": [" + powerups + "], \"rewards\": {} }]");
		mServer.Start(0, assets, serverData);
		Harness.Boot(mServer.BaseUrl);
		Simulation.Run(4.0f);
		BootScene.Press("Sign in");
		Simulation.Run(3.0f);
		// The seed is set after sign-in and just before the card is dealt, so the card and spins
		// are the same every run.
		UnityEngine.Random.seed = 1;
		return Harness.PlayChallenge();
	}

	// The cells that the reels now show, not yet daubed.
	private static List<string> Matching(ElreviaGameCore game)
	{
		List<string> cells = new List<string>();
		for (int c = 0; c < 5; c++)
		{
			for (int r = 0; r < 5; r++)
			{
				// Only a reel's own column is compared with it, and a disabled reel daubs nothing.
				// The name built below is the tap target of the cell.
				if (game.Reels.GetEnable(c) && game.Matrix.Cell[c][r].State != "MATCH" && game.Matrix.Cell[c][r].Value == game.Reels.GetValue(c))
				{
					cells.Add("matrix." + c + "." + r);
				}
			}
		}
		return cells;
	}

	// Pulls the lever, waits for the reels, daubs what matches and waits for the turn to end.
	private static void PlayTurn(ElreviaGameCore game)
	{
		// Tap reports whether there was something of that name to tap.
		Assert.True(BootScene.Tap("spinbtn"));
		Simulation.Run(3.0f);
		foreach (string cell in Matching(game))
		{
			BootScene.Tap(cell);
			Simulation.Run(0.5f);
		}
		// Lets the turn end before the caller spins again.
		Simulation.Run(2.0f);
	}

	[Fact]
	public void AWholeGameIsPlayedThroughTheScreenToTheSummary()
	{
		ElreviaGameCore game = StartGame();
		for (int c = 0; c < 5; c++)
		{
			for (int r = 0; r < 5; r++)
			{
				// Column c holds numbers from 1 + 15c to 15(c + 1): column 0 holds 1 to 15, and
				// column 4 holds 61 to 75.
				Assert.InRange(game.Matrix.Cell[c][r].Value, 1 + 15 * c, 15 * (c + 1));
			}
			Assert.Equal(5, game.Matrix.Cell[c].Select(cell => cell.Value).Distinct().Count());
		}
		// The spin counter reads 1 before the first spin.
		Assert.Contains("text DisplayCore(Clone)/spins/current @280,25: 1", BootScene.Screen());

		PlayTurn(game);
		Assert.Equal(2, game.CurrentTurn);
		// Each daub is worth 200 on a first turn that completes no line.
		Assert.Equal(200 * game.Matrix.Cell.Sum(column => column.Count(cell => cell.State == "MATCH")), game.CurrentScore);

		while (game.CurrentTurn < 7)
		{
			PlayTurn(game);
		}
		// after the 7th spin a spin is offered for the score it costs; CASH OUT ends the game with the score it has
		game.CurrentScore += 1000;
		PlayTurn(game);
		Assert.Contains("CASH OUT", BootScene.Screen());
		int score = game.CurrentScore;
		// PASS declines the offered spin; the unchanged score shows nothing was charged.
		BootScene.Tap("PASS");
		Simulation.Run(1.0f);
		Assert.True(game.GameOver);
		Assert.Equal(score, game.CurrentScore);
		Simulation.Run(15.0f);
		Assert.Equal("GameplaySummaryState", Harness.CurrentStateName);
		Assert.Equal(1, PlayerPrefs.GetInt("STATISTIC.GAMES_PLAYED"));
		Assert.Equal(game.CurrentScore, PlayerPrefs.GetInt("STATISTIC.HIGHEST_SCORE"));
	}

	// Spins, and marks daubed every cell but the given one of the given row and column, whose number is set to that of its reel.
	private static void SpinWithOneTapLeft(ElreviaGameCore game, int col, int row, IEnumerable<int[]> daubed)
	{
		Assert.True(BootScene.Tap("spinbtn"));
		Simulation.Run(3.0f);
		foreach (int[] cell in daubed)
		{
			game.Matrix.Cell[cell[0]][cell[1]].State = "MATCH";
		}
		// This runs after the loop because daubed may include this very cell (AFullCardEndsTheGame
		// passes all 25).
		game.Matrix.Cell[col][row].State = "";
		// Gives the cell its reel's number, so the next tap on it matches.
		game.Matrix.Cell[col][row].Value = game.Reels.GetValue(col);
	}

	private static List<string> SolutionsHeard()
	{
		List<string> heard = new List<string>();
		// The listener must be added before the daub. Each entry reads Name=Value.
		SingletonMonoBehaviour<EventSystem>.Instance.AddEventListener(SolutionEventTypes.INIT,
			e => heard.Add(((SolutionEvent)e).Solution.Name + "=" + ((SolutionEvent)e).Solution.Value));
		return heard;
	}

	[Fact]
	public void ATapDaubsOnlyANumberThatItsReelShows()
	{
		ElreviaGameCore game = StartGame();
		Assert.True(BootScene.Tap("spinbtn"));
		Simulation.Run(3.0f);
		Assert.Matches("number DisplayCore\\(Clone\\)/reelbar/reel.0 @[0-9,]+: " + game.Reels.GetValue(0), BootScene.Screen());
		// This picks the first column whose reel shows no number of that column. First throws if
		// every column has one, which the fixed seed rules out.
		int col = Enumerable.Range(0, 5).First(c => game.Matrix.Cell[c].All(cell => cell.Value != game.Reels.GetValue(c)));
		BootScene.Tap("matrix." + col + ".0");
		Simulation.Run(0.5f);
		// A tap on a number the reel does not show changes neither the cell nor the score.
		Assert.Equal("", game.Matrix.Cell[col][0].State);
		Assert.Equal(0, game.CurrentScore);

		// The same cell, given its reel's number, is daubed by the same tap.
		game.Matrix.Cell[col][0].Value = game.Reels.GetValue(col);
		BootScene.Tap("matrix." + col + ".0");
		Simulation.Run(0.5f);
		Assert.Equal("MATCH", game.Matrix.Cell[col][0].State);
		Assert.Equal(200, game.CurrentScore);
		Assert.Contains("sprite DisplayCore(Clone)/matrix/matrix." + col + ".0/star", BootScene.Screen());
	}

	[Fact]
	public void ADaubThatCompletesTwoLinesScoresBothWithTheMultiBonus()
	{
		ElreviaGameCore game = StartGame();
		List<string> heard = SolutionsHeard();
		// row 2 and column 1 full but for cell 1,2
		SpinWithOneTapLeft(game, 1, 2, Enumerable.Range(0, 5).SelectMany(i => new[] { new[] { i, 2 }, new[] { 1, i } }));
		BootScene.Tap("matrix.1.2");
		Simulation.Run(3.0f);
		// Names are 1-based: row index 2 is "ROW 3" and column index 1 is "COLUMN 2". The second
		// line of one daub pays 1500, so 200 + 1000 + 1500 = 2700.
		Assert.Equal(new[] { "ROW 3=1000", "COLUMN 2=1500" }, heard);
		Assert.Equal(200 + 1000 + 1500, game.CurrentScore);
		Assert.False(game.GameOver);
	}

	[Fact]
	public void AFullCardEndsTheGame()
	{
		ElreviaGameCore game = StartGame();
		List<string> heard = SolutionsHeard();
		// i % 5 and i / 5 run over all 25 cells, (4,4) included, which is reopened afterwards.
		SpinWithOneTapLeft(game, 4, 4, Enumerable.Range(0, 25).Select(i => new[] { i % 5, i / 5 }));
		BootScene.Tap("matrix.4.4");
		Simulation.Run(5.0f);
		// 12 lines (5 rows, 5 columns and 2 diagonals) and then the FULL CARD last.
		Assert.Equal(13, heard.Count);
		Assert.StartsWith("FULL CARD=", heard.Last());
		Assert.True(game.GameOver);
		Assert.Equal(1, PlayerPrefs.GetInt("STATISTIC.GAMES_PLAYED"));
	}

	[Fact]
	public void TheGameClockEndsTheGame()
	{
		ElreviaGameCore game = StartGame();
		// With 2 seconds left, the clock reads 0:01 after 1.5 s and the game is over by 2.5 s.
		game.CurrentTime = 2;
		Simulation.Run(1.5f);
		Assert.Contains("timer/text @415,25: 0:01", BootScene.Screen());
		Assert.False(game.GameOver);
		Simulation.Run(1.0f);
		Assert.True(game.GameOver);
	}

	[Fact]
	public void TheLastSpinsAreBoughtForTheirPriceOnlyWithTheScoreToPayForThem()
	{
		ElreviaGameCore game = StartGame();
		// After this turn the spin is offered at 1000, and 1500 can pay for it.
		game.CurrentTurn = 7;
		game.CurrentScore = 1500;
		PlayTurn(game);
		Assert.Matches("BUY/pay_bg @[0-9,]+: 1000 POINTS", BootScene.Screen());
		int score = game.CurrentScore;
		BootScene.Tap("BUY");
		Simulation.Run(3.0f);
		Assert.Equal(8, game.CurrentTurn);
		Assert.Equal(score - 1000, game.CurrentScore);

		// One point short of the price.
		game.CurrentScore = 999;
		// States are set directly instead of tapped, since each daub would add 200 and lift the
		// score back over the price.
		foreach (string[] cell in Matching(game).Select(name => name.Split('.')))
		{
			game.Matrix.Cell[int.Parse(cell[1])][int.Parse(cell[2])].State = "MATCH";
		}
		Simulation.Run(3.0f);
		Assert.True(game.GameOver);
		Assert.DoesNotContain("BUY A SPIN", BootScene.Screen());
	}

	[Fact]
	public void AConfigWithoutSpinConfigOrRevealPatternsDealsSpinsAndEndsTheGame()
	{
		// No power-ups. The lazy patterns remove each <spinconfig> and <reveal> element on its
		// own.
		ElreviaGameCore game = StartGame("", "<spinconfig>.*?</spinconfig>", "", "<reveal>.*?</reveal>", "");
		Assert.Contains("number DisplayCore(Clone)/matrix/matrix.0.0 @76,430: " + game.Matrix.Cell[0][0].Value, BootScene.Screen());
		PlayTurn(game);
		Assert.Equal(2, game.CurrentTurn);
		game.CurrentTime = 1;
		Simulation.Run(20.0f);
		Assert.True(game.GameOver);
		Assert.Equal("GameplaySummaryState", Harness.CurrentStateName);
	}

	[Fact]
	public void APluginLoadsOnAnyOfItsConditionsAndPluginsMayShareAPriority()
	{
		// the joker loads for its second condition; the super joker's UIRESOLUTION priority (its match weight) is vision's
		ElreviaGameCore game = StartGame("\"JOKER\", \"SUPER_JOKER\"",
			"id=\"JOKER\"><loadcondition value=\"JOKER\"/>", "id=\"JOKER\"><loadcondition value=\"NUDGE\"/><loadcondition value=\"JOKER\"/>",
			"(id=\"SUPER_JOKER\">.*?\"matchweight\" value=)\"10\"", "$1\"1\"");
		// The JOKER object exists only if its second condition loaded it, since its first now
		// names NUDGE, which the challenge does not offer.
		Assert.NotNull(GameObject.Find("JOKER"));
		bool processed = false;
		SingletonMonoBehaviour<EventSystem>.Instance.AddEventListener(ElreviaEventTypes.REELSPROCESSED, e => processed = true);
		Assert.True(BootScene.Tap("spinbtn"));
		Simulation.Run(3.0f);
		// With two plugins at one priority, a spin still gets through to REELSPROCESSED.
		Assert.True(processed);
	}

	[Fact]
	public void ReloadedReelsFinishTheirActions()
	{
		ElreviaGameCore game = StartGame();
		string log = Harness.Logged(() =>
		{
			// the reloaded reels end the turn as a spin does once their numbers are daubed
			Harness.Dispatch(new ElreviaEvent(ElreviaEventTypes.RELOAD_REELS));
			Simulation.Run(3.0f);
			foreach (string cell in Matching(game))
			{
				BootScene.Tap(cell);
				Simulation.Run(0.5f);
			}
			Simulation.Run(2.0f);
		});
		Assert.Equal(2, game.CurrentTurn);
		// The marker is logged exactly once over the reload and its daubs.
		Assert.Single(Regex.Matches(log, ">>> HERE <<<"));
	}

	[Fact]
	public void AnActionEventReachesItsBroadcastListenersWhenNoElementListensForIt()
	{
		StartGame();
		List<string> heard = new List<string>();
		SingletonMonoBehaviour<EventSystem>.Instance.AddEventListener(ActionEventTypes.INVOKE, e => heard.Add(((ActionEvent)e).Element));
		// No element is named "nothing"; the listener registered on the event system must still
		// get the event.
		Harness.Dispatch(new ActionEvent(ActionEventTypes.INVOKE, "nothing", "SHOW"));
		Simulation.Step();
		Assert.Contains("nothing", heard);
	}
}

/*
 * Plays a challenge whose offer lists chosen power-ups, with the random seed fixed at 1 so the
 * card and spins repeat. Tests drive the game by tapping the spin button and card cells, then read
 * the game core's reels, card matrix and score. Cells are [column, row] on a 5×5 card, and reel c
 * serves column c. Many tests set card numbers or reel states directly to force a particular
 * match, then tap so the plugins react. Events such as SCORE_CHANGE are counted through listeners
 * added after the game has started.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElreviaPlayer;
using UnityEngine;
using Xunit;

// Power-ups in a game: today's challenge offers them, the plugins load from the bundles, the reels and the taps of the
// Player's scene play them.
public class PowerupTests : IDisposable
{
	private ElreviaServer.Server mServer = new ElreviaServer.Server();
	/// <summary>
	/// Set by PlayWithConfig; every helper below reads it, so each test calls Play or
	/// PlayWithConfig first.
	/// </summary>
	private ElreviaGameCore mGame;

	public void Dispose()
	{
		mServer.Dispose();
	}

	private ElreviaGameCore Play(params string[] powerups)
	{
		return PlayWithConfig(null, null, powerups);
	}

	// The same with that text of the gameplay config replaced in the bundle the phone downloaded, the game started again.
	private ElreviaGameCore PlayWithConfig(string text, string edited, params string[] powerups)
	{
		// The power-up names become the challenge's JSON array, e.g. Play("JOKER", "NUDGE") offers
		// ["JOKER","NUDGE"].
		string data = Harness.SignIn(mServer, "{ \"score\": 500, \"powerups\": [" + string.Join(",", powerups.Select(p => "\"" + p + "\"")) + "], \"rewards\": {} }");
		if (text != null)
		{
			string states = Path.Combine(data, "AssetBundles", "medium", "states.unity3d");
			// Checking that the text is present first keeps a changed bundle from turning the edit
			// into a silent no-op.
			Assert.Contains(text, File.ReadAllText(states));
			File.WriteAllText(states, File.ReadAllText(states).Replace(text, edited));
			// Booting again on the same data, with the server's bundle unchanged, keeps the edited
			// local copy, so the game runs with the edited config.
			Harness.Boot(mServer.BaseUrl, false, data);
			Simulation.Run(8.0f);
		}
		// the same card and spins every run
		UnityEngine.Random.seed = 1;
		mGame = Harness.PlayChallenge();
		return mGame;
	}

	private IEnumerable<int> ReelsShowing(string state)
	{
		return Enumerable.Range(0, 5).Where(c => mGame.Reels.GetState(c) == state);
	}

	// Spins until a reel shows that symbol (daubing what matches in between); the first reel that shows it.
	private int SpinUntil(string state)
	{
		// Eight spins bound the search; daubing between spins lets each turn end before the next
		// spin.
		for (int turn = 0; turn < 8; turn++)
		{
			Assert.True(BootScene.Tap("spinbtn"));
			Simulation.Run(3.0f);
			if (ReelsShowing(state).Any())
			{
				return ReelsShowing(state).First();
			}
			DaubAll();
		}
		throw new InvalidOperationException("no " + state + " in 8 spins");
	}

	// Taps every cell the reels let the player daub, then lets the turn end.
	private void DaubAll()
	{
		// Cells is collected again on each of three passes, so a cell whose CheckForMatch answer
		// changes after earlier taps is still reached.
		for (int pass = 0; pass < 3; pass++)
		{
			foreach (int[] cell in Cells(cell => mGame.CheckForMatch(cell[0], cell[1])))
			{
				Tap(cell[0], cell[1]);
			}
		}
		Simulation.Run(3.0f);
	}

	private List<int[]> Cells(Func<int[], bool> which)
	{
		List<int[]> cells = new List<int[]>();
		for (int c = 0; c < 5; c++)
		{
			for (int r = 0; r < 5; r++)
			{
				// Daubed cells are skipped before the filter runs, so the filter only ever sees
				// open cells.
				if (mGame.Matrix.Cell[c][r].State != "MATCH" && which(new[] { c, r }))
				{
					cells.Add(new[] { c, r });
				}
			}
		}
		return cells;
	}

	// An open cell of that column that no reel's number matches.
	private int[] PlainCell(int column)
	{
		// First throws if every open cell of the column matches some reel's number.
		return Cells(cell => cell[0] == column && Enumerable.Range(0, 5).All(c => mGame.Reels.GetValue(c) != mGame.Matrix.Cell[cell[0]][cell[1]].Value)).First();
	}

	private void Tap(int c, int r)
	{
		// Cells are named "matrix.column.row"; half a second lets the daub and any plugin reaction
		// run.
		BootScene.Tap("matrix." + c + "." + r);
		Simulation.Run(0.5f);
	}

	private bool Daubed(int c, int r)
	{
		return mGame.Matrix.Cell[c][r].State == "MATCH";
	}

	[Fact]
	public void AJokerDaubsAnyOpenCellOfItsColumnAndItsBubbleShowsTheTooltip()
	{
		Play("JOKER");
		Simulation.Run(2.0f);
		Assert.True(BootScene.Hold("JokerBubble(Clone)"));
		Assert.Contains("text JOKER/tooltip/title", BootScene.Screen());
		BootScene.Release();
		Assert.DoesNotContain("text JOKER/tooltip/title", BootScene.Screen());

		int reel = SpinUntil("JOKER");
		Assert.InRange(ReelsShowing("JOKER").Count(), 1, 2);
		Assert.Matches("sprite DisplayCore\\(Clone\\)/reelbar/reel." + reel + "/icon/JokerReelIcon\\(Clone\\)", BootScene.Screen());
		int[] cell = PlainCell(reel);
		int score = mGame.CurrentScore;
		Tap(cell[0], cell[1]);
		Assert.True(Daubed(cell[0], cell[1]));
		// A daub pays 200, the base the multiplier test also multiplies, and the used joker's reel
		// is then disabled.
		Assert.Equal(score + 200, mGame.CurrentScore);
		Assert.False(mGame.Reels.GetEnable(reel));
	}

	[Fact]
	public void ASuperJokerDaubsAnyOpenCellOfTheCardWhichShowsHighlighted()
	{
		Play("SUPER_JOKER");
		int reel = SpinUntil("SUPER_JOKER");
		// (reel + 2) % 5 picks a column that is neither the super joker's reel nor the next one
		// used below, e.g. reel 4 gives column 1 and the other reel 0.
		int[] cell = PlainCell((reel + 2) % 5);
		// The super joker highlights any open cell of the card, which shows as the cell's blur
		// flag.
		Assert.True(((MatrixCell)GameObject.Find("GameplayState").GetComponentsInChildren<MatrixCell>().First(m => m.name == "matrix." + cell[0] + "." + cell[1])).BlurEnabled);
		// a cell whose number another reel shows is daubed by that reel, and the super joker stays
		int other = (reel + 1) % 5;
		int[] plain = PlainCell(other);
		// Giving the plain cell the other reel's number makes that reel, not the super joker, the
		// one that daubs it.
		mGame.Matrix.Cell[plain[0]][plain[1]].Value = mGame.Reels.GetValue(other);
		Tap(plain[0], plain[1]);
		Assert.True(Daubed(plain[0], plain[1]));
		Assert.False(mGame.Reels.GetEnable(other));
		Assert.True(mGame.Reels.GetEnable(reel));

		Tap(cell[0], cell[1]);
		Assert.True(Daubed(cell[0], cell[1]));
		Assert.False(mGame.Reels.GetEnable(reel));
	}

	[Fact]
	public void APowerShotDaubAlsoDaubsItsFourNeighboursAndLandsOncePerSpin()
	{
		Play("POWERSHOT");
		int reel = SpinUntil("POWERSHOT");
		Assert.Single(ReelsShowing("POWERSHOT"));
		int row = 2;
		// The four cells above, below, left and right of row 2 in the power shot's column get
		// number 0; a neighbour off the card fails the bounds check and is skipped, e.g. reel 0
		// has only three.
		foreach (int[] c in new[] { new[] { reel, 1 }, new[] { reel, 3 }, new[] { reel - 1, 2 }, new[] { reel + 1, 2 } })
		{
			if (c[0] >= 0 && c[0] < 5)
			{
				mGame.Matrix.Cell[c[0]][c[1]].Value = 0;
			}
		}
		// Clearing the centre's state reopens it even if an earlier spin daubed it.
		mGame.Matrix.Cell[reel][row].State = "";
		Tap(reel, row);
		Simulation.Run(1.0f);
		Assert.True(Daubed(reel, row));
		Assert.True(Daubed(reel, 1) && Daubed(reel, 3));
		Assert.True(reel == 0 || Daubed(reel - 1, 2));
		Assert.True(reel == 4 || Daubed(reel + 1, 2));
	}

	[Fact]
	public void InstantSlingosDaubsItsColumnCellByCell()
	{
		Play("INSTANT_SLINGOS");
		int reel = SpinUntil("INSTANT_ELREVIA");
		// The column is daubed one cell after another, so two seconds pass before all five are
		// checked.
		Simulation.Run(2.0f);
		Assert.All(Enumerable.Range(0, 5), r => Assert.True(Daubed(reel, r)));
	}

	[Fact]
	public void NudgeSpinsTheReelsAgainWhenNothingMatches()
	{
		Play("NUDGE");
		// no number of the card can come up on a reel
		for (int c = 0; c < 5; c++)
		{
			for (int r = 0; r < 5; r++)
			{
				mGame.Matrix.Cell[c][r].Value = 0;
			}
		}
		List<string> heard = new List<string>();
		SingletonMonoBehaviour<EventSystem>.Instance.AddEventListener(ElreviaEventTypes.RESPIN, e => heard.Add("respin"));
		Assert.True(BootScene.Tap("spinbtn"));
		// Twelve seconds cover the first spin and both respins.
		Simulation.Run(12.0f);
		Assert.Equal(new[] { "respin", "respin" }, heard);
		Assert.Equal(2, mGame.CurrentTurn);
	}

	[Fact]
	public void AHighlightInvokedWithoutArgumentsRestoresItsCell()
	{
		Play("SUPER_JOKER");
		MatrixCell cell = GameObject.Find("GameplayState").GetComponentsInChildren<MatrixCell>().First(m => m.name == "matrix.0.0");
		// Both kinds of highlight follow one rule: Invoke(true) turns the cell's blur on, and
		// Invoke with no argument turns it off again.
		foreach (IActionElement action in new IActionElement[] { new HighlightAction(Color.yellow, Color.green), new VisionAction() })
		{
			action.Attach(cell);
			action.Invoke(true);
			Assert.True(cell.BlurEnabled);
			action.Invoke();
			Assert.False(cell.BlurEnabled);
		}
	}

	[Fact]
	public void VisionHighlightsTheCellsThatCanBeDaubedAndTheStrongestMatchModuleWins()
	{
		Play("JOKER", "SUPER_JOKER");
		Assert.True(BootScene.Tap("spinbtn"));
		Simulation.Run(3.0f);
		foreach (MatrixCell cell in GameObject.Find("GameplayState").GetComponentsInChildren<MatrixCell>())
		{
			// Cell names "matrix.c.r" split into the column at index 1 and the row at index 2;
			// every cell's highlight must equal whether it can be daubed now.
			string[] at = cell.name.Split('.');
			bool open = mGame.CheckForMatch(int.Parse(at[1]), int.Parse(at[2]));
			Assert.Equal(open, cell.BlurEnabled);
		}

		// a joker on reel 0 and a super joker on reel 1: a cell of column 0 goes to the super joker (weight 10 over 5)
		IPlugin joker = GameObject.Find("JOKER").GetComponent(typeof(IPlugin)) as IPlugin;
		IPlugin super = GameObject.Find("SUPER_JOKER").GetComponent(typeof(IPlugin)) as IPlugin;
		((ISpinModule)joker.GetModuleByName("spinmod")).Spin(0, mGame);
		((ISpinModule)super.GetModuleByName("spinmod")).Spin(1, mGame);
		// Both reels are enabled after the spin modules put their symbols on reels 0 and 1, so
		// both can claim the cell.
		mGame.Reels.SetEnable(0, true);
		mGame.Reels.SetEnable(1, true);
		int[] cell0 = PlainCell(0);
		// GetMatchReel returns the reel that takes the cell: here 1, the super joker, though the
		// cell sits in the joker's column 0.
		Assert.Equal(1, mGame.GetMatchReel(cell0[0], cell0[1]));
	}

	// The SCORE_CHANGE amounts plugins hand the game from now on.
	private static List<int> ScoreChanges()
	{
		List<int> heard = new List<int>();
		// The listener is added now, so only changes after this call are collected; each event's
		// argument is the amount as an int.
		SingletonMonoBehaviour<EventSystem>.Instance.AddEventListener(ElreviaEventTypes.SCORE_CHANGE, e => heard.Add((int)((ElreviaEvent)e).ElreviaArgs));
		return heard;
	}

	// Marks daubed every cell of the list but the last, whose number is set to that of a reel showing a number; taps it.
	private void CompleteWith(params int[][] cells)
	{
		// All cells but the last are marked through TriggerMatch with reel -1, without taps or
		// reel numbers.
		foreach (int[] cell in cells.Take(cells.Length - 1))
		{
			mGame.TriggerMatch(cell[0], cell[1], -1);
		}
		int[] last = cells.Last();
		// The first enabled reel showing a number; First throws if no reel qualifies.
		int reel = Enumerable.Range(0, 5).First(c => mGame.Reels.GetState(c) == "VALUE" && mGame.Reels.GetEnable(c));
		// The last cell is reopened so the tap can daub it and complete the pattern.
		mGame.Matrix.Cell[last[0]][last[1]].State = "";
		if (last[0] == reel)
		{
			mGame.Matrix.Cell[last[0]][last[1]].Value = mGame.Reels.GetValue(reel);
		}
		else
		{
			// the cell is in another column: its reel shows its number
			mGame.Reels.SetState(last[0], "VALUE");
			mGame.Reels.SetEnable(last[0], true);
			mGame.Matrix.Cell[last[0]][last[1]].Value = mGame.Reels.GetValue(last[0]);
		}
		Tap(last[0], last[1]);
	}

	[Theory]
	[InlineData("GOLD_COIN", 1000)]
	[InlineData("XTRA_COIN", 1000)]
	[InlineData("PLATINUM_COIN", 5000)]
	public void ACoinOnAReelAddsItsBonus(string coin, int bonus)
	{
		Play(coin);
		List<int> heard = ScoreChanges();
		int reel = SpinUntil(coin);
		// Expects one SCORE_CHANGE per coin landed, each worth the bonus, e.g. two gold coins give
		// [1000, 1000]; the score may hold more, hence the lower bound.
		Assert.Equal(Enumerable.Repeat(bonus, ReelsShowing(coin).Count()), heard);
		Assert.True(mGame.CurrentScore >= bonus * heard.Count);
	}

	[Fact]
	public void AMultiplierMultipliesTheMatchesOfItsSpinOnly()
	{
		Play("MULTIPLIER");
		int factor = 0;
		for (int turn = 0; turn < 8 && factor == 0; turn++)
		{
			Assert.True(BootScene.Tap("spinbtn"));
			Simulation.Run(3.0f);
			// Sums the factors of reels whose state starts with "MULTIPLIER_" (11 characters, so
			// Substring(11) is the number); null states become empty and add nothing. E.g. one
			// MULTIPLIER_2 gives 2.
			factor = Enumerable.Range(0, 5).Select(c => mGame.Reels.GetState(c) ?? "").Where(st => st.StartsWith("MULTIPLIER_")).Sum(st => int.Parse(st.Substring(11)));
			if (factor == 0)
			{
				DaubAll();
			}
		}
		Assert.InRange(factor, 2, 3);
		int score = mGame.CurrentScore;
		int reel = Enumerable.Range(0, 5).First(c => mGame.Reels.GetState(c) == "VALUE");
		int[] cell = PlainCell(reel);
		mGame.Matrix.Cell[cell[0]][cell[1]].Value = mGame.Reels.GetValue(reel);
		Tap(cell[0], cell[1]);
		// E.g. factor 3 makes the daub pay 600 instead of 200.
		Assert.Equal(score + 200 * factor, mGame.CurrentScore);

		DaubAll();
		Assert.True(BootScene.Tap("spinbtn"));
		Simulation.Run(3.0f);
		if (!Enumerable.Range(0, 5).Any(c => (mGame.Reels.GetState(c) ?? "").StartsWith("MULTIPLIER_")))
		{
			score = mGame.CurrentScore;
			reel = Enumerable.Range(0, 5).First(c => mGame.Reels.GetState(c) == "VALUE");
			cell = PlainCell(reel);
			mGame.Matrix.Cell[cell[0]][cell[1]].Value = mGame.Reels.GetValue(reel);
			Tap(cell[0], cell[1]);
			Assert.Equal(score + 200, mGame.CurrentScore);
		}
	}

	// A pattern's value loses its decay each spin; a pattern written without a decay, as in the plugin's sample, keeps it.
	[Theory]
	[InlineData(" decay=\"100\"", 100)]
	[InlineData("", 0)]
	public void ACompletedPatternPaysItsValueLessItsDecayPerSpin(string decay, int perSpin)
	{
		// The decay attribute is kept or removed, according to the theory's data.
		PlayWithConfig(" decay=\"100\"", decay, "PATTERNS");
		List<int> heard = ScoreChanges();
		Assert.True(BootScene.Tap("spinbtn"));
		Simulation.Run(3.0f);
		// The four corners and the centre, with the centre last; tapping it completes the pattern.
		CompleteWith(new[] { 0, 0 }, new[] { 4, 0 }, new[] { 0, 4 }, new[] { 4, 4 }, new[] { 2, 2 });
		Simulation.Run(1.0f);
		// E.g. with decay 100 at turn 1 the pattern pays 2900, and without a decay it pays 3000.
		Assert.Equal(new[] { 3000 - perSpin * mGame.CurrentTurn }, heard);
	}

	[Fact]
	public void AFullCardPaysItsValueLessItsDecayPerSpin()
	{
		Play("FULL_CARD");
		List<int> heard = ScoreChanges();
		Assert.True(BootScene.Tap("spinbtn"));
		Simulation.Run(3.0f);
		DaubAll();
		Assert.True(BootScene.Tap("spinbtn"));
		Simulation.Run(3.0f);
		int turn = mGame.CurrentTurn;
		// All 25 cells as [i % 5, i / 5], with the centre (2, 2) moved last by OrderBy's key of 1
		// against 0 (the sort is stable), so tapping it fills the card.
		CompleteWith(Enumerable.Range(0, 25).Select(i => new[] { i % 5, i / 5 }).OrderBy(c => c[0] == 2 && c[1] == 2 ? 1 : 0).ToArray());
		Simulation.Run(20.0f);
		// E.g. at turn 2 the full card pays 5900, and the game ends once the card is full.
		Assert.Equal(new[] { 6000 - 100 * turn }, heard);
		Assert.True(mGame.GameOver);
	}

	[Fact]
	public void BounceAddsRicochetLines()
	{
		Play("BOUNCE");
		List<string> heard = new List<string>();
		SingletonMonoBehaviour<EventSystem>.Instance.AddEventListener(SolutionEventTypes.INIT, e => heard.Add(((SolutionEvent)e).Solution.Name));
		Assert.True(BootScene.Tap("spinbtn"));
		Simulation.Run(3.0f);
		// The cells (0,4), (1,3), (3,3), (4,4) and the centre form a V; the single INIT heard is
		// the ricochet solution.
		CompleteWith(new[] { 0, 4 }, new[] { 1, 3 }, new[] { 3, 3 }, new[] { 4, 4 }, new[] { 2, 2 });
		Simulation.Run(2.0f);
		Assert.Equal(new[] { "RICOCHET 1" }, heard);
	}

	// Spins with a score of 6000 until a devil lands, and lets it steal.
	private void SpinUntilDevil()
	{
		// The score is reset to 6000 before every spin so a steal can be measured from a known
		// amount; at most ten spins are tried.
		for (int turn = 0; turn < 10 && !ReelsShowing("DEVIL").Any(); turn++)
		{
			mGame.CurrentScore = 6000;
			Assert.True(BootScene.Tap("spinbtn"));
			Simulation.Run(3.0f);
			if (!ReelsShowing("DEVIL").Any())
			{
				mGame.Reels.SetEnable(0, false);
				DaubAll();
			}
		}
		Assert.Single(ReelsShowing("DEVIL"));
		Simulation.Run(4.0f);
	}

	[Fact]
	public void ADevilStealsFlatOrPercentAndProtectionKeepsDevilsAway()
	{
		DevilCherub.KILL_DEVILS = false;
		Play("DEVIL_CHERUB");
		SpinUntilDevil();
		// 5500 is a flat steal of 500, and 5400 is a 10 percent steal of 6000; these are the two
		// amounts the devilsteal config offers.
		Assert.Contains(mGame.CurrentScore, new[] { 5500, 5400 });
		mServer.Dispose();

		mServer = new ElreviaServer.Server();
		Play("DEVIL_CHERUB", "DEVIL_PROT");
		for (int turn = 0; turn < 6; turn++)
		{
			Assert.True(BootScene.Tap("spinbtn"));
			Simulation.Run(3.0f);
			Assert.Empty(ReelsShowing("DEVIL"));
			DaubAll();
		}
		DevilCherub.KILL_DEVILS = false;
	}

	[Fact]
	public void ADevilWithoutStealAmountsInTheConfigStealsNothingAndTheGameGoesOn()
	{
		DevilCherub.KILL_DEVILS = false;
		// Replaces the whole devilsteal param with nothing, leaving the devil no amounts.
		PlayWithConfig("<param name=\"devilsteal\" value=\"\"><amount type=\"percent\" value=\"10\" weight=\"1\"/><amount type=\"flat\" value=\"500\" weight=\"2\"/></param>", "", "DEVIL_CHERUB");
		SpinUntilDevil();
		Assert.Equal(6000, mGame.CurrentScore);
		int turn = mGame.CurrentTurn;
		DaubAll();
		Assert.True(BootScene.Tap("spinbtn"));
		Simulation.Run(3.0f);
		Assert.Equal(turn + 1, mGame.CurrentTurn);
	}

	// A flat decay of 100 and one of 5 percent of the 2000 prize take the same for each spin ended (none before the first).
	[Theory]
	[InlineData("name=\"decayvalue\" value=\"100\"")]
	[InlineData("name=\"decayvalue\" value=\"5\" type=\"percent\"")]
	public void ADevilImpsPrizeDecaysEachSpinUntilASuperJokerDaubsIt(string decay)
	{
		PlayWithConfig("name=\"decayvalue\" value=\"100\"", decay, "DEVIL_IMP", "SUPER_JOKER");
		Assert.Equal(2000, ((DevilImpPlugin)GameObject.Find("DEVIL_IMP").GetComponent(typeof(DevilImpPlugin))).MatchValue);
		List<int> heard = ScoreChanges();
		// The imp's cell is the only one with number 0; Single fails otherwise.
		int[] imp = Cells(cell => mGame.Matrix.Cell[cell[0]][cell[1]].Value == 0).Single();
		int spins = 0;
		int reel = -1;
		while (reel < 0)
		{
			Assert.True(BootScene.Tap("spinbtn"));
			Simulation.Run(3.0f);
			spins++;
			reel = ReelsShowing("SUPER_JOKER").DefaultIfEmpty(-1).First();
			if (reel < 0)
			{
				DaubAll();
			}
		}
		Tap(imp[0], imp[1]);
		// Spins includes the spin that landed the super joker, so spins - 1 had ended before the
		// daub; e.g. 3 spins pay 2000 - 200 = 1800.
		Assert.Equal(new[] { 2000 - 100 * (spins - 1) }, heard);
	}

	[Fact]
	public void ExtraSpinsRaiseTheSpinCountUpToTheirMaximum()
	{
		Play("EXTRA_SPIN");
		int max = mGame.MaxTurn;
		SpinUntil("EXTRA_SPIN");
		int landed = ReelsShowing("EXTRA_SPIN").Count();
		Simulation.Run(1.0f);
		// MaxTurn grows by one for each extra-spin reel that landed, and further spins may raise
		// it only up to max + 2.
		Assert.Equal(max + landed, mGame.MaxTurn);
		for (int turn = 0; turn < 6; turn++)
		{
			DaubAll();
			Assert.True(BootScene.Tap("spinbtn"));
			Simulation.Run(3.0f);
		}
		Assert.InRange(mGame.MaxTurn, max + landed, max + 2);
	}

	[Fact]
	public void AFreeSpinIsTakenFromTheSpinBuyDialogAtNoCost()
	{
		Play("FREE_SPIN");
		SpinUntil("FREE_SPIN");
		Simulation.Run(1.0f);
		// AVAILABLE_FREE is a static count of free spins held, shown in the freespins text.
		int free = FreeSpin.AVAILABLE_FREE;
		Assert.InRange(free, 1, 2);
		Assert.Contains("text DisplayCore(Clone)/freespins/text @415,770: " + free, BootScene.Screen());
		DaubAll();
		// Jumping to turn 7 with score 1500 brings the spin-buy dialog after the next spin, and
		// the free spin is offered there.
		mGame.CurrentTurn = 7;
		mGame.CurrentScore = 1500;
		Assert.True(BootScene.Tap("spinbtn"));
		Simulation.Run(3.0f);
		DaubAll();
		Assert.Contains(": FREE SPIN", BootScene.Screen());
		int score = mGame.CurrentScore;
		Assert.True(BootScene.Tap("FREE_SPIN"));
		Simulation.Run(3.0f);
		Assert.Equal(8, mGame.CurrentTurn);
		Assert.Equal(score, mGame.CurrentScore);
		Assert.Equal(free - 1, FreeSpin.AVAILABLE_FREE);
	}

	[Fact]
	public void AllFreeOffersTheLastSpinsFree()
	{
		Play("ALL_FREE");
		// From turn 6, the first spin does not yet bring FREE_SPIN_ALL; it appears in the spin-buy
		// dialog after the second.
		mGame.CurrentTurn = 6;
		mGame.CurrentScore = 1500;
		Assert.True(BootScene.Tap("spinbtn"));
		Simulation.Run(3.0f);
		DaubAll();
		Assert.DoesNotContain("FREE_SPIN_ALL", BootScene.Screen());
		Assert.True(BootScene.Tap("spinbtn"));
		Simulation.Run(3.0f);
		DaubAll();
		Assert.Contains("spinbuy/FREE_SPIN_ALL", BootScene.Screen());
		int score = mGame.CurrentScore;
		Assert.True(BootScene.Tap("FREE_SPIN_ALL"));
		Simulation.Run(3.0f);
		Assert.Equal(8, mGame.CurrentTurn);
		Assert.Equal(score, mGame.CurrentScore);
	}
}

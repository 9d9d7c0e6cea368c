using System;
using System.Collections.Generic;
using System.Linq;
using ElreviaPlayer;
using UnityEngine;
using Xunit;

// Power-ups in a game: today's challenge offers them, the plugins load from the bundles, the reels and the taps of the
// Player's scene play them.
public class PowerupTests : IDisposable
{
	private ElreviaServer.Server mServer = new ElreviaServer.Server();
	private ElreviaGameCore mGame;

	public void Dispose()
	{
		mServer.Dispose();
	}

	private ElreviaGameCore Play(params string[] powerups)
	{
		Harness.SignIn(mServer, "{ \"score\": 500, \"powerups\": [" + string.Join(",", powerups.Select(p => "\"" + p + "\"")) + "], \"rewards\": {} }");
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
		return Cells(cell => cell[0] == column && Enumerable.Range(0, 5).All(c => mGame.Reels.GetValue(c) != mGame.Matrix.Cell[cell[0]][cell[1]].Value)).First();
	}

	private void Tap(int c, int r)
	{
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
		Assert.Equal(score + 200, mGame.CurrentScore);
		Assert.False(mGame.Reels.GetEnable(reel));
	}

	[Fact]
	public void ASuperJokerDaubsAnyOpenCellOfTheCardWhichShowsHighlighted()
	{
		Play("SUPER_JOKER");
		int reel = SpinUntil("SUPER_JOKER");
		int[] cell = PlainCell((reel + 2) % 5);
		Assert.True(((MatrixCell)GameObject.Find("GameplayState").GetComponentsInChildren<MatrixCell>().First(m => m.name == "matrix." + cell[0] + "." + cell[1])).BlurEnabled);
		Tap(cell[0], cell[1]);
		Assert.True(Daubed(cell[0], cell[1]));
	}

	[Fact]
	public void AnExtraSuperJokerDaubsAnyOpenCellOfTheCard()
	{
		Play("EXTRA_SUPER_JOKER");
		int reel = SpinUntil("EXTRA_SJOKER");
		int[] cell = PlainCell((reel + 3) % 5);
		Tap(cell[0], cell[1]);
		Assert.True(Daubed(cell[0], cell[1]));
	}

	[Fact]
	public void APowerShotDaubAlsoDaubsItsFourNeighboursAndLandsOncePerSpin()
	{
		Play("POWERSHOT");
		int reel = SpinUntil("POWERSHOT");
		Assert.Single(ReelsShowing("POWERSHOT"));
		int row = 2;
		foreach (int[] c in new[] { new[] { reel, 1 }, new[] { reel, 3 }, new[] { reel - 1, 2 }, new[] { reel + 1, 2 } })
		{
			if (c[0] >= 0 && c[0] < 5)
			{
				mGame.Matrix.Cell[c[0]][c[1]].Value = 0;
			}
		}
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
		Simulation.Run(12.0f);
		Assert.Equal(new[] { "respin", "respin" }, heard);
		Assert.Equal(2, mGame.CurrentTurn);
	}

	[Fact]
	public void VisionHighlightsTheCellsThatCanBeDaubedAndTheStrongestMatchModuleWins()
	{
		Play("JOKER", "SUPER_JOKER");
		Assert.True(BootScene.Tap("spinbtn"));
		Simulation.Run(3.0f);
		foreach (MatrixCell cell in GameObject.Find("GameplayState").GetComponentsInChildren<MatrixCell>())
		{
			string[] at = cell.name.Split('.');
			bool open = mGame.CheckForMatch(int.Parse(at[1]), int.Parse(at[2]));
			Assert.Equal(open, cell.BlurEnabled);
		}

		// a joker on reel 0 and a super joker on reel 1: a cell of column 0 goes to the super joker (weight 10 over 5)
		IPlugin joker = GameObject.Find("JOKER").GetComponent(typeof(IPlugin)) as IPlugin;
		IPlugin super = GameObject.Find("SUPER_JOKER").GetComponent(typeof(IPlugin)) as IPlugin;
		((ISpinModule)joker.GetModuleByName("spinmod")).Spin(0, mGame);
		((ISpinModule)super.GetModuleByName("spinmod")).Spin(1, mGame);
		mGame.Reels.SetEnable(0, true);
		mGame.Reels.SetEnable(1, true);
		int[] cell0 = PlainCell(0);
		Assert.Equal(1, mGame.GetMatchReel(cell0[0], cell0[1]));
	}
}

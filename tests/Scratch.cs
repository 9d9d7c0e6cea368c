using System.IO;
using System.Linq;
using ElreviaPlayer;
using UnityEngine;
using Xunit;
public class Scratch
{
	[Theory]
	[InlineData("GOLD_COIN")][InlineData("XTRA_COIN")][InlineData("PLATINUM_COIN")][InlineData("MULTIPLIER")][InlineData("PATTERNS")]
	[InlineData("FULL_CARD")][InlineData("BOUNCE")][InlineData("DEVIL_CHERUB")][InlineData("DEVIL_IMP")][InlineData("DEVIL_PROT")]
	[InlineData("EXTRA_SPIN")][InlineData("FREE_SPIN")][InlineData("ALL_FREE")]
	public void Dump(string pu)
	{
		var server = new ElreviaServer.Server();
		using (StreamWriter w = new StreamWriter("/tmp/scratch-" + pu + ".txt"))
		{
			System.Console.SetOut(w);
			Harness.SignIn(server, "{ \"score\": 500, \"powerups\": [\"" + pu + "\"], \"rewards\": {} }");
			var game = Harness.PlayChallenge();
			for (int t = 0; t < 12 && !game.GameOver; t++)
			{
				if (BootScene.Screen().Contains("BUY A SPIN")) { w.WriteLine("#### offer " + BootScene.Screen().Split('\n').Where(l => l.Contains("spinbuy/")).Aggregate("", (a, b) => a + "\n" + b)); if (!BootScene.Tap("FREE_SPIN")) BootScene.Tap("BUY"); Simulation.Run(3); }
				else { BootScene.Tap("spinbtn"); Simulation.Run(3); }
				w.WriteLine("#### turn " + game.CurrentTurn + "/" + game.MaxTurn + " reels " + string.Join(",", Enumerable.Range(0,5).Select(c => game.Reels.GetState(c) + ":" + game.Reels.GetValue(c))) + " score " + game.CurrentScore);
				for (int k = 0; k < 8; k++) {
				  for (int c = 0; c < 5; c++) for (int r = 0; r < 5; r++) if (game.Matrix.Cell[c][r].State != "MATCH" && game.CheckForMatch(c, r)) { BootScene.Tap("matrix." + c + "." + r); Simulation.Run(0.5f); w.WriteLine("#### daub " + c + "," + r + " score " + game.CurrentScore); }
				}
				Simulation.Run(4);
			}
			w.WriteLine("#### end turn " + game.CurrentTurn + " score " + game.CurrentScore + " over " + game.GameOver);
		}
		server.Dispose();
	}
}

/// <summary>
/// Spin module that is always ready and turns reel idx into an empty-valued "GOLD_COIN" reel;
/// BONUS_POINTS is the score GoldCoinReelAction awards.
/// </summary>
public class GoldCoinSpinMod : DefaultSpin
{
	public static int BONUS_POINTS = 1000;

	public override bool Ready(int idx, IElreviaGameCore game)
	{
		return true;
	}

	public override void Spin(int idx, IElreviaGameCore game)
	{
		game.Reels.SetValue( idx, GameMatrix.EMPTY_VALUE );
		game.Reels.SetState( idx, "GOLD_COIN" );
	}
}

public class PlatinumCoinSpinMod : DefaultSpin
{
	#region -- Members --
	private int mGlobalPlatinumCoinCount;
	#endregion

	public PlatinumCoinSpinMod() { }

	#region -- Properties --
	/// <summary>
	/// Static and mutable, so all instances and PlatinumCoinReelAction read the same value at award
	/// time.
	/// </summary>
	public static int BONUS_POINTS = 5000;
	private int GlobalPlatinumCoinCount
	{
		get { return mGlobalPlatinumCoinCount; }
		set { mGlobalPlatinumCoinCount = value; }
	}
	#endregion

	#region -- ISpinModule Implementation --
	public override bool Ready(int idx, IElreviaGameCore game)
	{
        // Platinum coin can be spun in any number of times.
		// but score them ever and always.
		return true;
	}
	public override void Spin(int idx, IElreviaGameCore game)
	{
		// The reel keeps no symbol value. It gets only the "PLATINUM_COIN" state, the name
		// PlatinumCoinReelAction registers its icon under.
		game.Reels.SetValue(idx, GameMatrix.EMPTY_VALUE);
		game.Reels.SetState(idx, "PLATINUM_COIN");
	}
	#endregion
}

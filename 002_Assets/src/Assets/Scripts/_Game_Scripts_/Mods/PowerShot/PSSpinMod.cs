/// <summary>
/// Spin module that turns a spun reel into a Power Shot reel until the shared per-spin limit is
/// reached; after that, reels spin normally. The counter is cleared when a spin finishes or the
/// game resets.
/// </summary>
public class PSSpinMod : DefaultSpin
{
	public PSSpinMod()
	{
	}

	public override bool Ready(int idx, IElreviaGameCore game)
	{
		return PowerShot.USED_THIS_SPIN < PowerShot.LIMIT_PER_SPIN;
	}
	public override void Spin(int idx, IElreviaGameCore game)
	{
		if (Ready(idx, game))
		{
			game.Reels.SetValue(idx, GameMatrix.EMPTY_VALUE);
			game.Reels.SetState(idx, "POWERSHOT");
			PowerShot.USED_THIS_SPIN++;
		}
		else
			base.Spin(idx, game);
	}
	public override void FinishSpin(IElreviaGameCore game)
	{
		PowerShot.USED_THIS_SPIN = 0;
	}
	public override void Reset(IElreviaGameCore game)
	{
		PowerShot.USED_THIS_SPIN = 0;
	}
}

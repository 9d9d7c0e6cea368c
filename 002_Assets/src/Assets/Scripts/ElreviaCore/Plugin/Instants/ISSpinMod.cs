/// <summary>
/// Spin module for instant reels. Ready, StartSpin and FinishSpin defer to InstantSlingos. Spin
/// empties reel idx and sets it to "INSTANT_ELREVIA" while the plugin's per-spin limit allows, and
/// queues it only if a cell in that column is not "MATCH". Otherwise it falls back to the default
/// spin.
/// </summary>
public class ISSpinMod : DefaultSpin
{
	private InstantSlingos mPlug;

	public ISSpinMod( InstantSlingos plug )
	{
		Plug = plug;
	}

	private InstantSlingos Plug
	{
		get { return mPlug; }
		set { mPlug = value; }
	}

	public override bool Ready(int idx, IElreviaGameCore game)
	{
		return Plug.IsReady();
	}

	public override void StartSpin(IElreviaGameCore game)
	{
		Plug.StartSpin( game );
	}

	public override void Spin(int idx, IElreviaGameCore game)
	{
		bool hasNonMatch = false;
		for( int i = 0; i < game.Matrix.Height; i++ )
		{
			if( game.Matrix.Cell[idx][i].State != "MATCH" )
			{
				hasNonMatch = true;
			}
		}

		// A fully matched column still becomes an instant reel and counts nothing toward the
		// limit, since it is not queued.
		if( Ready(idx, game) )
		{
			game.Reels.SetValue(idx, GameMatrix.EMPTY_VALUE);
			game.Reels.SetState(idx, "INSTANT_ELREVIA");
			if( hasNonMatch ) Plug.PushNextElrevia( idx );
		}
		else
		{
			base.Spin(idx, game);
		}
	}

	public override void FinishSpin(IElreviaGameCore game)
	{
		Plug.FinishSpin( game );
	}
}

/// <summary>
/// Spin module that, while the plugin still allows multipliers, rolls one for each spun cell and
/// either falls back to the default spin or puts a multiplier in the cell.
/// </summary>
public class MultiplierSpinMod:DefaultSpin
{
    private string mName;
    private Multipliers mPlug;
	
	public MultiplierSpinMod(Multipliers plug):
        base()
    {
        Plug = plug;
        mName = GetType().Name;
    }
    #region Properties
    public override string Name
    {
        get { return mName; }
    }
    private Multipliers Plug
    {
        get { return mPlug; }
        set { mPlug = value; }
    }

    #endregion
    #region ISpinModule Members
    public override bool Ready(int idx, IElreviaGameCore game)
    {      
        return Plug.CanMultiply;               
    }


    public override void Spin(int idx, IElreviaGameCore game)
    {
        int m = Plug.GetRandomMultiplier();

        if (m == 0)
        {
            base.Spin(idx, game);
        }
        else
        {
            // A rolled value m empties the cell, gives it the state MULTIPLIER_m that
            // MultiplierReelAction registered, and adds m to the score modifier.
            game.Reels.SetValue(idx, GameMatrix.EMPTY_VALUE);
            game.Reels.SetState(idx, "MULTIPLIER_" + m);
            Plug.ActivateMultiplier(game,m);           
        }
    }      
    #endregion
}

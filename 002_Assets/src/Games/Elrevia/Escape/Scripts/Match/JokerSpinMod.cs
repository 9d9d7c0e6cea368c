/// <summary>
/// Spin module that turns reel cells into jokers until the plugin's count reaches its limit,
/// resetting the counts at each spin start.
/// </summary>
public class JokerSpinMod : DefaultSpin
{
    private IJokerPlugin mPlug;

    public JokerSpinMod(IJokerPlugin plug)
        : base()
    {
        Plug = plug;
    }

    #region Properties
    private IJokerPlugin Plug
    {
        get { return mPlug; }
        set { mPlug = value; }
    }

    #endregion
    #region ISpinModule Members
    public override bool Ready(int idx, IElreviaGameCore game)
    {
        return Plug.CurCount < Plug.Limit;        
    }


    public override void StartSpin(IElreviaGameCore game)
    {
        Plug.ResetModCount();
        Plug.ResetTotalCount();
    }

    public override void Spin(int idx, IElreviaGameCore game)
    {
        // The cell loses its symbol value and takes the joker state whose icon JokerReelAction
        // registered; the count then rises toward Limit.
        game.Reels.SetValue(idx, GameMatrix.EMPTY_VALUE);
        game.Reels.SetState(idx, Plug.ActionName);
        Plug.IncrementCount();
    }

    public override bool Resolved(IElreviaGameCore game)
    {
        return Plug.Resolved(game);
    }

    public override void FinishSpin(IElreviaGameCore game)
    {
    }
    #endregion
}

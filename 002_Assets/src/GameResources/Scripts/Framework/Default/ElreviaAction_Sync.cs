/// <summary>
/// An action that is always Ready and calls its callback on every Execute, storing the callback's
/// return value in Done. The callback is therefore repeated on each step until it returns true.
/// Done starts false.
/// </summary>
public class ElreviaAction_Sync : IElreviaAction
{
    private bool mDone;
    private ElreviaActionSyncCallback mCallback;

    public ElreviaAction_Sync(ElreviaActionSyncCallback callback)
    {
        Done = false;
        Callback = callback;
    }

    #region Properties

    public bool Ready
    {
        get { return true; }
    }

    public bool Done
    {
        get { return mDone; }
        private set { mDone = value; }
    }

    private ElreviaActionSyncCallback Callback
    {
        get { return mCallback; }
        set { mCallback = value; }
    }

    #endregion Properties

    #region Methods

    public void Execute(IElreviaGameCore game)
    {
        Done = Callback();
    }

    #endregion Methods
}

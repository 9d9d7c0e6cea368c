/// <summary>
/// A per-reel record of a value, a state string and an enabled flag. A new instance is enabled,
/// with value 0 and a null state. Clear also sets value 0 and a null state but disables the reel.
/// Clone copies the three fields into a new instance.
/// </summary>
public class ReelState
{
    private int mValue;
    private string mState;
    private bool mEnable;

    public ReelState()
    {
        Value = 0;
        State = null;
        Enable = true;
    }

    public ReelState(int value, string state, bool enabled)
    {
        Value = value;
        State = state;
        Enable = enabled;
    }

    #region Properties
    public int Value
    {
        get { return mValue; }
        set { mValue = value; }
    }

    public string State
    {
        get { return mState; }
        set { mState = value; }
    }

    public bool Enable
    {
        get { return mEnable; }
        set { mEnable = value; }
    }

    #endregion Properties

    #region Methods
    public void Clear()
    {
        Value = 0;
        State = null;
        Enable = false;
    }

    public ReelState Clone()
    {
        return new ReelState(Value, State, Enable);
    }
    #endregion Methods
}

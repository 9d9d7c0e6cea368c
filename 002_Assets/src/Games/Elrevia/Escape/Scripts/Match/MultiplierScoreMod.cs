/*
 * Score modifier that scales scores by the sum of the multipliers added since the last Reset; a
 * sum of 0 leaves scores unchanged.
 */
using UnityEngine;

public class MultiplierScoreMod:IScoreModifier
{
    private string mName;
    private Multipliers mPlug;
    private int mMultiplier;

	public MultiplierScoreMod(Multipliers plug):
        base()
    {
        Name = "DEFAULT_SCORE";
        Plug = plug;
        Multiplier = 0;
    }

    #region Properties
    public string Name
    {
        get { return mName; }
        private set { mName = value; }
    }

    private Multipliers Plug
    {
        get { return mPlug; }
        set { mPlug = value; }
    }

    private int Multiplier
    {
        get { return mMultiplier; }
        set { mMultiplier = value; }
    }
    #endregion

    public void Reset()
    {
        Multiplier = 0;
    }

    public void AddMultiplier(int m)
    {
        Multiplier += m;
    }

    /// <summary>
    /// Multipliers add rather than compound: after AddMultiplier(2) and AddMultiplier(3),
    /// Process(10) returns 50 and Flavor(10) returns "50 (x5)".
    /// </summary>
    public int Process(int val)
    {
        if (Multiplier == 0) return val;
        return val * Multiplier;        
    }

    public string Flavor(int val)
    {
        // With no multiplier the value is shown plain, without the (x..) suffix.
        if (Multiplier == 0) return "" + val;
        
        int v = val * Multiplier;

        return "" + v + " (x" + mMultiplier + ")";
    }

  
}

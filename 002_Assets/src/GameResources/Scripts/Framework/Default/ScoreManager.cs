/*
 * Passes a score through a set of named modifiers, starting with a DefaultScore stored under its
 * own name, and collects flavor strings from them. Modifiers can be added or removed directly, or
 * through ADD_MODIFIER and REMOVE_MODIFIER events, which call the same methods.
 */
using System.Collections.Generic;

public class ScoreManager : EventDispatcher
{
    private Dictionary<string, IScoreModifier> mMods;

    public ScoreManager()
    {
        mMods = new Dictionary<string, IScoreModifier>();
        IScoreModifier def = new DefaultScore();
        mMods.Add(def.Name, def);

        AddEventListener(ScoreModEventTypes.ADD_MODIFIER, OnAddModifier);
        AddEventListener(ScoreModEventTypes.REMOVE_MODIFIER, OnRemoveModifier);
    }

    #region Properties

    private Dictionary<string, IScoreModifier> Mods
    {
        get { return mMods; }
        set { mMods = value; }
    }

    #endregion Properties

    #region Events

    private void OnAddModifier(TEvent e)
    {
        ScoreModEvent evt = e as ScoreModEvent;
        AddModifier(evt.Module);
    }

    private void OnRemoveModifier(TEvent e)
    {
        ScoreModEvent evt = e as ScoreModEvent;
        RemoveModifier(evt.Name);
    }

    #endregion Events

    #region Method

    public void AddModifier(IScoreModifier m)
    {
        if (m != null)
        {
            // Assigning by name replaces any modifier with the same name, including the default. A
            // null modifier is ignored.
            Mods[m.Name] = m;
        }
    }

    /// <summary>
    /// Removing a name that is not present does nothing.
    /// </summary>
    public void RemoveModifier(string n)
    {
        if (Mods.ContainsKey(n))
        {
            Mods.Remove(n);
        }
    }

    public int Process(int val)
    {
        int curr = val;

        // Each modifier receives the previous one's output, in dictionary enumeration order. If
        // one modifier doubles the score and the next adds 10, 100 becomes 210.
        foreach (KeyValuePair<string, IScoreModifier> mod in Mods)
        {
            curr = mod.Value.Process(curr);
        }

        return curr;
    }

    public List<string> Flavor(int val)
    {
        List<string> result = new List<string>();

        foreach (KeyValuePair<string, IScoreModifier> mod in Mods)
        {
            // Unlike Process, every modifier sees the original value. Null results are left out.
            string curr = mod.Value.Flavor(val);
            if(curr != null)
            {
                result.Add(curr);
            }
        }

        return result;
    }

    #endregion Method
}

/*
 * Acts as one match module built from several: a DefaultMatch under the key "DEFAULT", plus one
 * module per plugin load event carrying a "matchmod", keyed by the event ID. Its Weight is the sum
 * of its modules' weights, and comparison between match modules uses that Weight.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MatchManager : EventDispatcher, IMatchModule, IComparable<IMatchModule>
{
    private Dictionary<string, IMatchModule> mStack;

    public MatchManager()
    {
        Stack = new Dictionary<string, IMatchModule>();
        Stack.Add("DEFAULT", new DefaultMatch());

        AddEventListener(PluginEventTypes.LOADED, OnPluginLoad);
    }

    #region Properties

    private Dictionary<string, IMatchModule> Stack
    {
        get { return mStack; }
        set { mStack = value; }
    }

    public int Weight
    {
        get
        {
            int result = 0;
            foreach (IMatchModule mod in Stack.Values)
            {
                result += mod.Weight;
            }
            return result;
        }
    }
    #endregion Properties

    #region Methods

    public int Match(int column, int row, IElreviaGameCore game)
    {
        // Modules are sorted with their own comparison and then reversed, so the highest-ranked
        // module is asked first. The first answer other than -1 wins, and -1 means no module
        // matched.
        List<IMatchModule> modules = Stack.Values.ToList();
        modules.Sort();
        modules.Reverse();

        for (int index = 0; index < modules.Count; index++)
        {
            int result = modules[index].Match(column, row, game);
            if (result != -1)
            {
                return result;
            }
        }

        return -1;
    }

    public bool HasMatches(int column, IElreviaGameCore game)
    {
        // Returns true as soon as any module reports matches for the column.
        foreach (IMatchModule mod in Stack.Values)
        {
            if (mod.HasMatches(column, game))
            {
                return true;
            }
        }
        return false;
    }

    public int CompareTo(IMatchModule other)
    {
        // Any instance ranks above null.
        if (other == null)
        {
            return 1;
        }
        return Weight.CompareTo(other.Weight);
    }
    #endregion Methods

    #region Events

    private void OnPluginLoad(TEvent e)
    {
        PluginEvent evt = e as PluginEvent;
        IMatchModule mod = evt.Data.GetModuleByName("matchmod") as IMatchModule;

        if (mod != null)
        {
            // Dictionary.Add throws ArgumentException if a module with this ID is already held.
            Stack.Add(evt.ID, mod);
        }
    }
    #endregion Events
}

/*
 * Holds game-start modules delivered by plugin load events under the name "startmod" and calls
 * each module's Start with the game, in list order. The list is re-sorted after each addition
 * using the modules' default comparison, so the modules must be comparable, and they run in that
 * sorted order.
 */
using System;
using System.Collections.Generic;

public class GameStartManager : EventDispatcher
{
    private List<IGameStartModule> mMods;

    public GameStartManager()
    {
        Mods = new List<IGameStartModule>();

        AddEventListener(PluginEventTypes.LOADED, OnPluginLoad);
    }

    #region Properties

    private List<IGameStartModule> Mods
    {
        get { return mMods; }
        set { mMods = value; }
    }

    #endregion Properties

    #region Methods

    public void Start(IElreviaGameCore game)
    {
        foreach (IGameStartModule mod in Mods)
        {
            mod.Start(game);
        }
    }

    private void OnPluginLoad(TEvent e)
    {
        PluginEvent evt = e as PluginEvent;

        IGameStartModule mod = evt.Data.GetModuleByName("startmod") as IGameStartModule;
        if (mod != null)
        {
            Mods.Add(mod);
            Mods.Sort();
        }
    }

    #endregion Methods
}

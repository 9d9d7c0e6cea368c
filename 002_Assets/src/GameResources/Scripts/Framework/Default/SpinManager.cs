/*
 * Spin gives one reel to one module, but Reset, StartSpin and FinishSpin go to every module in
 * list order: the default module first, then plugin modules in the order they loaded. Every
 * module, including one added by a later plugin, gets the same config node.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

// Spins the reels: holds the default spin module and each loaded plugin's "spinmod", and picks for each reel one of
// the modules that are ready, at random by weight.
public class SpinManager : EventDispatcher
{
	private List<ISpinModule> mModules;
	private XmlNode mConfig;

	public SpinManager() : this(null)
	{
	}

	public SpinManager(XmlNode spinconfig)
	{
		Config = spinconfig;
		Modules = new List<ISpinModule>();
		AddModule(new DefaultSpin());

		AddEventListener(PluginEventTypes.LOADED, OnPluginLoad);
	}

	private List<ISpinModule> Modules
	{
		get { return mModules; }
		set { mModules = value; }
	}

	private XmlNode Config
	{
		get { return mConfig; }
		set { mConfig = value; }
	}

	private void AddModule(ISpinModule module)
	{
		// When built with no config, modules are added without a Load call.
		if (Config != null)
		{
			module.Load(Config);
		}
		Modules.Add(module);
	}

	private void OnPluginLoad(TEvent e)
	{
		PluginEvent evt = e as PluginEvent;
		// Plugins arrive through this object's own PluginEventTypes.LOADED event. A plugin with no
		// "spinmod", or one that is not an ISpinModule, adds nothing.
		ISpinModule module = evt.Data.GetModuleByName("spinmod") as ISpinModule;
		if (module != null)
		{
			AddModule(module);
		}
	}

	public void Reset(IElreviaGameCore game)
	{
		foreach (ISpinModule module in Modules)
		{
			module.Reset(game);
		}
	}

	public void StartSpin(IElreviaGameCore game)
	{
		foreach (ISpinModule module in Modules)
		{
			module.StartSpin(game);
		}
	}

	public void Spin(int idx, IElreviaGameCore game)
	{
		List<ISpinModule> ready = new List<ISpinModule>();
		double total = 0;
		foreach (ISpinModule module in Modules)
		{
			// A module with zero or negative weight is never picked. If no module is ready, the
			// reel is not spun.
			if (module.Weight > 0 && module.Ready(idx, game))
			{
				ready.Add(module);
				total += module.Weight;
			}
		}

		// Example: ready weights 3 and 1 give a total of 4. A pick of 2.0 becomes -1 at the first
		// module, so that module spins. A pick of 3.5 becomes 0.5 there and -0.5 at the second, so
		// the second spins.
		double pick = Random.value * total;
		foreach (ISpinModule module in ready)
		{
			pick -= module.Weight;
			// The last-module test covers a pick equal to the total, which ends at exactly 0
			// rather than below it.
			if (pick < 0 || module == ready[ready.Count - 1])
			{
				module.Spin(idx, game);
				return;
			}
		}
	}

	public void FinishSpin(IElreviaGameCore game)
	{
		foreach (ISpinModule module in Modules)
		{
			module.FinishSpin(game);
		}
	}
}

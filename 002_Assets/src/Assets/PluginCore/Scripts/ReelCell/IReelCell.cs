/*
 * Reel cell contract: a 2D display element with spin, value, state, enable and active properties,
 * and icons registered per named state.
 */
using UnityEngine;

public interface IReelCell : IDisplayElement, IDisplayObject2D
{
	bool Spin {get;set;}
	int Value {get;set;}
	string State {get;set;}
	bool Enable {get;set;}
	bool Active {get;set;}
	
	void AddState(string name, PluginIcon obj);
};

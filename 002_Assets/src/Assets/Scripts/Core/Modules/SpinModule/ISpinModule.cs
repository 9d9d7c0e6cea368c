/*
 * Spin module contract with a weight and a name, loaded from XML. It offers StartSpin, per-index
 * Ready and Spin, Resolved, FinishSpin and Reset hooks against the game core.
 */
using UnityEngine;
using System.Xml;

public interface ISpinModule 
{
	double Weight {get;}
	string Name {get;}

	void Load(XmlNode node);
	bool Ready(int idx, IElreviaGameCore game);
	void StartSpin(IElreviaGameCore game);
	void Spin(int idx, IElreviaGameCore game);
	bool Resolved(IElreviaGameCore game);
	void FinishSpin(IElreviaGameCore game);
	void Reset(IElreviaGameCore game);
};

/*
 * A game step that exposes Ready and Done flags and an Execute call against the game core.
 */
using UnityEngine;

public interface IElreviaAction {
	bool Ready {get;}
	bool Done {get;}
	void Execute(IElreviaGameCore game);
};

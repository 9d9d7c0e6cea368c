/*
 * Joker plugin contract: a named action with a bonus, a limit and a counter that can be
 * incremented or reset, plus its spin and match modules, bubble icon, reel action and
 * spin-resolution hooks.
 */
using UnityEngine;

public interface IJokerPlugin
{
	string ActionName {get;}
	int Bonus {get;}
	int Limit {get;}
	int CurCount {get;}
	int MatchWeight {get;set;}

	void IncrementCount();
	void ResetModCount();
	void ResetTotalCount();
	
	string GetScoreString(int x);
	
	ISpinModule SpinMod {get;}
	IMatchModule MatchMod {get;}
	BubbleIcon BubbleIcon {get;}
	IActionElement ReelAction {get;}
	
	bool Resolved(IElreviaGameCore game);
	void FinishSpin();
};

/*
 * Game core contract for the spin-and-match game. It exposes turn, time, score and respin state,
 * the matrix, the reels and the score and match managers, a queue for IElreviaAction steps, and
 * match checks and triggers by column and row.
 */
using UnityEngine;
using System.Xml;

public interface IElreviaGameCore : IGenericEventDispatcher<TEvent>, IGameController
{
	int CurrentTurn {get;set;}
	int MaxTurn {get;set;}
	bool LockTurn {get;set;}
	int CurrentTime {get;set;}
	int CurrentScore {get;set;}
	int SpinBuyPrice {get;}
	bool Respining {get;set;}
	
	GameMatrix Matrix {get;}
	ReelMatrix Reels {get;}
	ScoreManager ScoreMod {get;}
	MatchManager MatchManager {get;}
	
	void AddSolution(XmlNode solution);
	void PushElreviaAction(IElreviaAction act);
	bool CheckForMatch(int column, int row);
	int GetMatchReel(int col, int row);
	void TriggerMatch(object args);
	bool TriggerMatch(int column, int row, int reelId);
};

/*
 * Base game lifecycle contract with Ready, GameOver, Score and Paused state, coroutine-style XML
 * loading, start, reset, pause and resume, and a string-keyed data store whose keys GetDataKeys
 * lists.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.Collections;

public interface IGameController : IGenericEventDispatcher<TEvent>
{
	bool Ready {get;set;}
	bool GameOver {get;set;}
	int Score {get;set;}
	bool Paused {get;set;}
	
	
	IEnumerator LoadConfig(XmlNode node);
	void Init();
	void ResetGame();
	void StartGame();
	void PauseGame();
	void ResumeGame();
	
	List<string> GetDataKeys();
	object GetData(string key);
	void SetData(string key, object val);
};

/*
 * The lifecycle a game state answers to: a coroutine load, then enter, push, pop, exit and unload,
 * plus back-button and exit-confirmation hooks.
 */
using System.Collections;
using UnityEngine;

public interface IGameState
{
	GameObject GameObject { get; }

	IEnumerator OnLoad();
	void OnEnter(IGameState previous);
	void OnPush();
	void OnPop(IGameState previous);
	void OnExit();
	void OnUnload();
	bool OnBack(bool button);
	bool OnBackExit();
	void OnExitConfirm();
	void OnExitCancelled();
}

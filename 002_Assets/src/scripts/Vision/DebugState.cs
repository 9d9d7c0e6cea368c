using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This state is only useful on debug to fast start the GameState we really want to focus on.
/// </summary>
[RequireComponent(typeof(IGameState))]
public class DebugState : MonoBehaviour
{
	private void Start() {
		IGameState st = GetComponent(typeof(IGameState)) as IGameState;
		AssetLoader loader = SingletonMonoBehaviour<AssetLoader>.Instance;
		
		// Started on the AssetLoader, so the coroutine keeps running after this component destroys
		// itself.
		loader.StartCoroutine(LoadAndGotoState(st));	
	}
	
	private IEnumerator LoadAndGotoState(IGameState state) {
		AssetLoader loader = SingletonMonoBehaviour<AssetLoader>.Instance;
        yield return loader.StartCoroutine(state.OnLoad());
		// There is no previous state; once it is entered, this helper removes itself.
		state.OnEnter(null);
		Destroy(this);
	}
}

/*
 * Game-state module with a double Weight that is started against the game core; it has the same
 * shape as the game-start module.
 */
using UnityEngine;

public interface IGameStateModule
{
	double Weight { get; }
	void Start(IElreviaGameCore game);
};

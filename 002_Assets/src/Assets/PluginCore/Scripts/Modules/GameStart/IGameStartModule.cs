/*
 * Game-start module with a double Weight that is started against the game core.
 */
using UnityEngine;

public interface IGameStartModule
{
	double Weight { get; }
	void Start(IElreviaGameCore game);
};

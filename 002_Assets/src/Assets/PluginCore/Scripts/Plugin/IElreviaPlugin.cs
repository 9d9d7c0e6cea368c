/*
 * Plugin hook that, for each state name, supplies an action and that action's priority.
 */
using UnityEngine;

public interface IElreviaPlugin
{
	IElreviaAction GetStateProcessAction(string state);
	int GetStateProcessPriority(string state);
};

/*
 * Action handler that attaches to or detaches from display elements, can be invoked with or
 * without arguments, and exposes its GameObject.
 */
using UnityEngine;

public interface IActionElement : ISpriteManaged
{
	GameObject OwningGameObject { get; }
	
	void Attach(IDisplayElement ide);
	void Remove(IDisplayElement ide);
	void Invoke();
	void Invoke(object args);
};

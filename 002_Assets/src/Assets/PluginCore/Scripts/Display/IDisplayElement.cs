/*
 * Contract for a node in a tree of display elements. Each node has an ID, an asset path and a
 * Container parent, loads itself from XML, holds named children, and routes named actions to
 * attached IActionElement handlers.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public interface IDisplayElement : IGenericEventDispatcher<TEvent>, ISpriteManaged, ILayoutObject
{
	string AssetPath {get;set;}
	string ID {get;set;}
	IDisplayElement Container {get;set;}

	/// <summary>
	/// Returns IEnumerator so loading can run as a Unity coroutine spread over frames.
	/// </summary>
	IEnumerator LoadConfig(XmlNode node);
	void AddElement(string name, object e);
	IDisplayElement GetElement(string name);
	void AttachAction(string action, IActionElement handler);
	void RemoveAction(string action, IActionElement handler);
	void InvokeAction(string action);
	void InvokeAction(string action, object args);
};

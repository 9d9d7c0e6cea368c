/*
 * Sprite-managed plugin that loads from XML as a coroutine and returns its modules by name.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public interface IPlugin : ISpriteManaged
{
	IEnumerator LoadConfig(XmlNode node);
	object GetModuleByName(string name);
};

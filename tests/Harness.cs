using System;
using System.IO;
using System.Xml;
using ElreviaPlayer;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A screen with GameState's own behaviour, for the state machine tests.
public class PlainState : GameState
{
}

public static class Harness
{
	// A server URL where nothing listens, for runs that never reach the network.
	public const string NoServer = "http://localhost:1/";

	public static string NewDataDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "elrevia-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	// Starts the Player's boot scene and runs its first frame.
	public static string Boot(string serverUrl = NoServer, bool offline = false, string dataDir = null)
	{
		dataDir = dataDir ?? NewDataDir();
		BootScene.Build(serverUrl, dataDir, offline);
		Simulation.Step();
		return dataDir;
	}

	public static GameStateMachine Machine
	{
		get { return SingletonMonoBehaviour<GameStateMachine>.Instance; }
	}

	public static string CurrentStateName
	{
		get { return Machine.CurrentState == null ? null : Machine.CurrentState.GameObject.name; }
	}

	public static GameObject Prefab(string xml)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xml);
		return AssetBundle.BuildPrefab(doc.DocumentElement);
	}

	public static GameObject PlainStatePrefab(string name)
	{
		return Prefab("<GameObject name=\"" + name + "\"><Component type=\"PlainState\"/><GameObject name=\"Content\"/></GameObject>");
	}

	// A states bundle whose MainMenuState is a plain screen whose child has that name.
	public static void WriteStatesBundle(string folder, string contentName)
	{
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "states.unity3d"),
			"<!-- a states bundle for the tests: its MainMenuState is a plain screen, marked by the name of its child -->\n" +
			"<AssetBundle><GameObject name=\"MainMenuState\"><Component type=\"PlainState\"/><GameObject name=\"" + contentName + "\"/></GameObject>" +
			"<Texture2D name=\"padding\" width=\"1\" height=\"1\"/><!-- the launcher counts a download under 500 bytes as a missing file -->" +
			"<!-- ................................................................................................................. -->" +
			"</AssetBundle>");
	}

	public static void Dispatch(TEvent e)
	{
		SingletonMonoBehaviour<EventSystem>.Instance.DispatchEvent(e);
	}
}

using System;
using System.IO;
using System.Xml;
using ElreviaPlayer;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	// A server URL where nothing listens, for runs that never reach the network.
	public const string NoServer = "http://localhost:1/";

	public static string NewDataDir()
	{
		// The "N" format gives 32 hex digits with no hyphens. Every call makes a new folder, so a
		// run that passes none starts as a first run.
		string dir = Path.Combine(Path.GetTempPath(), "elrevia-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	// The game's own bundles: AssetBundles/medium under the repository root (the folder holding Assembly-CSharp.csproj).
	public static string BundlesDir()
	{
		DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
		// Walks up from the test binaries. The tests must run from under the repository, since
		// past the root d.Parent is null.
		while (!File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj")))
		{
			d = d.Parent;
		}
		return Path.Combine(d.FullName, "AssetBundles", "medium");
	}

	// Runs the steps with the console captured and returns what they printed.
	public static string Logged(Action steps)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		// The old writer is put back in finally, so an assert failing inside steps still leaves
		// later output on the console.
		Console.SetOut(log);
		try
		{
			steps();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	// Starts the Player's boot scene and runs its first frame.
	public static string Boot(string serverUrl = NoServer, bool offline = false, string dataDir = null)
	{
		// No folder means a new phone. Passing an earlier run's folder launches the same phone
		// again.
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
		// Null until the machine has entered a state.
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
		// The name goes into the XML unescaped, so it must hold no quote or "<".
		return Prefab("<GameObject name=\"" + name + "\"><Component type=\"PlainState\"/><GameObject name=\"Content\"/></GameObject>");
	}

	// A states bundle whose MainMenuState is a plain screen whose child has that name. The launcher takes a download
	// under 500 bytes for a missing file, so the bundle says what it is for at some length.
	public static void WriteStatesBundle(string folder, string contentName)
	{
		Directory.CreateDirectory(folder);
		// Shortening the comment in this text could put the file under 500 bytes, which the
		// launcher would take as missing.
		File.WriteAllText(Path.Combine(folder, "states.unity3d"),
			"<!-- A states bundle written by the tests. Its only state, MainMenuState, is a plain screen with the default\n" +
			"     behaviour of GameState, marked by the name of its one child, so that a test can tell which copy of the\n" +
			"     bundle the game loaded: the one the server serves, or the one the phone downloaded earlier. -->\n" +
			"<AssetBundle>\n  <Texture2D name=\"menuBackground\" width=\"480\" height=\"800\"/>\n  <Texture2D name=\"menuLogo\" width=\"480\" height=\"240\"/>\n  <GameObject name=\"MainMenuState\">\n    <Component type=\"PlainState\"/>\n    <GameObject name=\"" + contentName + "\"/>\n  </GameObject>\n</AssetBundle>\n");
	}

	// Starts the server stand-in with that challenge (JSON) on every day.
	public static void StartServer(ElreviaServer.Server server, string challenge, string serverData)
	{
		// A one-element array: the same challenge is served for every day.
		File.WriteAllText(Path.Combine(serverData, "challenges.json"), "[" + challenge + "]");
		server.Start(0, null, serverData);
	}

	// Starts the server stand-in with that challenge on every day, signs a new player in: ends on the main menu.
	public static string SignIn(ElreviaServer.Server server, string challenge, string serverData = null)
	{
		StartServer(server, challenge, serverData ?? NewDataDir());
		string data = Boot(server.BaseUrl);
		Simulation.Run(4.0f);
		BootScene.Press("Sign in");
		Simulation.Run(3.0f);
		Assert.Equal("MainMenuState", CurrentStateName);
		return data;
	}

	// PLAY CHALLENGE, and the game core once the card is dealt.
	public static ElreviaGameCore PlayChallenge()
	{
		Assert.True(BootScene.Tap("PlayChallengeButton"));
		// 12 s covers loading the gameplay state and dealing the card.
		Simulation.Run(12.0f);
		Assert.Equal("GameplayState", CurrentStateName);
		return (ElreviaGameCore)UnityEngine.Object.FindObjectOfType(typeof(ElreviaGameCore));
	}

	public static void Dispatch(TEvent e)
	{
		SingletonMonoBehaviour<EventSystem>.Instance.DispatchEvent(e);
	}
}

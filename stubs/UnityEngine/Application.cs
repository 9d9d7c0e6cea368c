// Part of the Unity engine stand-in: Application, Screen, Time, Debug and the attributes scripts carry.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2,
	}

	public static class Application
	{
		/// <summary>
		/// The platform defaults to Android here whatever the host, unlike Unity, which reports the
		/// platform the player actually runs on.
		/// </summary>
		internal static RuntimePlatform s_Platform = RuntimePlatform.Android;
		internal static bool s_IsEditor;
		internal static NetworkReachability s_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		internal static string s_DataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "Data");
		internal static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "Persistent");

		public static RuntimePlatform platform { get { return s_Platform; } }
		public static bool isEditor { get { return s_IsEditor; } }
		public static NetworkReachability internetReachability { get { return s_Reachability; } }
		public static string dataPath { get { return s_DataPath; } }
		public static string persistentDataPath { get { return s_PersistentDataPath; } }

		/// Asks the player to quit: OnApplicationQuit goes out at the end of the frame and the driver reports QuitRequested.
		public static void Quit()
		{
			Engine.QuitRequested = true;
		}
	}

	public static class Screen
	{
		internal static int s_Width = 480;
		internal static int s_Height = 800;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.FrameStep; } }
		public static float time { get { return Engine.Time; } }
		/// <summary>
		/// Returns the simulated clock, the same value as time, unlike Unity, where this is real
		/// time since startup and ignores the time scale.
		/// </summary>
		public static float realtimeSinceStartup { get { return Engine.Time; } }
	}

	public static class Debug
	{
		internal static bool s_IsDebugBuild;

		public static bool isDebugBuild { get { return s_IsDebugBuild; } }

		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	/// Adding a component with this attribute first adds the components it names.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

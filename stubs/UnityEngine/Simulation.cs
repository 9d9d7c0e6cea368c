// Part of the Unity engine stand-in: the driver the Player and the tests use (not a Unity API).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// Runs frames and plays the device: screen, network, touches, keys and GUI button presses.
	public static class Simulation
	{
		/// One thing an OnGUI call drew in the last frame. Kind is "Label", "Box", "Button" or "Texture".
		public sealed class GuiItem
		{
			public string Kind;
			public string Text;
			public Rect Rect;
			public Texture Texture;

			public override string ToString()
			{
				return Kind + " \"" + Text + "\" " + Rect;
			}
		}

		/// Destroys every object and restores the defaults: Android, not the editor, 480x800, online, time 0, no input.
		public static void Reset(string persistentDataPath, string dataPath)
		{
			Engine.DestroyAll();
			Engine.FrameCount = 0;
			Engine.Time = 0;
			Engine.QuitRequested = false;
			Engine.QuitMessageSent = false;
			Input.Clear();
			GUI.Reset();
			Random.s_Random = new System.Random();
			Application.s_Platform = RuntimePlatform.Android;
			Application.s_IsEditor = false;
			Application.s_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Application.s_PersistentDataPath = persistentDataPath;
			System.IO.Directory.CreateDirectory(persistentDataPath); // a phone's data folder is there from the install
			Application.s_DataPath = dataPath;
			Screen.s_Width = 480;
			Screen.s_Height = 800;
			Debug.s_IsDebugBuild = false;
			PlayerPrefs.Unload();
			AndroidJavaClass.s_Registry.Clear();
		}

		/// Runs one frame.
		public static void Step()
		{
			Engine.Frame();
		}

		/// Runs frames for this many simulated seconds (at least one frame).
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / Engine.FrameStep - 0.0001));
			for (int i = 0; i < frames; i++)
			{
				Engine.Frame();
			}
		}

		public static NetworkReachability InternetReachability
		{
			set { Application.s_Reachability = value; }
		}

		public static int ScreenHeight
		{
			get { return Screen.s_Height; }
		}

		/// True once Application.Quit has been called.
		public static bool QuitRequested
		{
			get { return Engine.QuitRequested; }
		}

		#region Input
		/// A finger goes down at a Unity screen point (origin bottom-left); seen as Began on the next frame.
		public static void TouchDown(int fingerId, float x, float y)
		{
			Queue(Input.EventKind.Down, false, fingerId, x, y);
		}

		public static void TouchMove(int fingerId, float x, float y)
		{
			Queue(Input.EventKind.Move, false, fingerId, x, y);
		}

		/// The finger lifts at its last position; seen as Ended on the next frame it has no other event.
		public static void TouchUp(int fingerId)
		{
			Queue(Input.EventKind.Up, false, fingerId, float.NaN, float.NaN);
		}

		/// A key pressed and released: GetKeyUp is true during the next frame.
		public static void PressKey(KeyCode key)
		{
			Input.s_PendingKeys.Add(key);
		}

		/// The next GUILayout.Button drawn with exactly this label returns true (once).
		public static void PressButton(string label)
		{
			GUI.s_PendingPresses.Add(label ?? "");
		}

		private static void Queue(Input.EventKind kind, bool mouse, int id, float x, float y)
		{
			Vector2 pos = new Vector2(x, y);
			if (float.IsNaN(x))
			{
				pos = LastPosition(mouse, id);
			}
			Input.s_Pending.Add(new Input.PointerEvent { Kind = kind, Mouse = mouse, Id = id, Position = pos });
		}

		private static Vector2 LastPosition(bool mouse, int id)
		{
			for (int i = Input.s_Pending.Count - 1; i >= 0; i--)
			{
				if (Input.s_Pending[i].Mouse == mouse && (mouse || Input.s_Pending[i].Id == id))
				{
					return Input.s_Pending[i].Position;
				}
			}
			if (mouse)
			{
				return Input.mousePosition;
			}
			for (int i = 0; i < Input.touchCount; i++)
			{
				if (Input.GetTouch(i).fingerId == id)
				{
					return Input.GetTouch(i).position;
				}
			}
			return Vector2.zero;
		}
		#endregion

		#region Reading
		/// What the OnGUI calls of the last frame drew, in order.
		public static IList<GuiItem> GuiRecord
		{
			get { return GUI.s_Record.AsReadOnly(); }
		}

		/// Every live scene GameObject (active or not), in creation order; prefab templates are not included.
		public static IList<GameObject> GameObjects
		{
			get { return Engine.SceneObjects().AsReadOnly(); }
		}
		#endregion
	}
}

// Part of the Unity engine stand-in: touches, mouse and keys, fed by the driver (positions have a bottom-left origin).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public enum KeyCode
	{
		Escape = 27,
	}

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
		public int tapCount { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		internal enum EventKind { Down, Move, Up }

		internal struct PointerEvent
		{
			public EventKind Kind;
			public bool Mouse;
			public int Id;
			public Vector2 Position;
		}

		internal static List<PointerEvent> s_Pending = new List<PointerEvent>();
		internal static List<KeyCode> s_PendingKeys = new List<KeyCode>();
		private static List<Touch> s_Touches = new List<Touch>();
		private static HashSet<KeyCode> s_KeysThisFrame = new HashSet<KeyCode>();
		private static bool[] s_MouseHeld = new bool[3];
		private static bool[] s_MouseDown = new bool[3];
		private static bool[] s_MouseUp = new bool[3];
		private static Vector3 s_MousePosition;

		public static int touchCount
		{
			get { return s_Touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		public static Vector3 mousePosition
		{
			get { return s_MousePosition; }
		}

		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_MouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_MouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_MouseUp[button]; }

		/// A key press from the driver is down and released within the one frame that follows it.
		public static bool GetKeyUp(KeyCode key) { return s_KeysThisFrame.Contains(key); }

		internal static void Clear()
		{
			s_Pending.Clear();
			s_PendingKeys.Clear();
			s_Touches.Clear();
			s_KeysThisFrame.Clear();
			s_MouseHeld = new bool[3];
			s_MouseDown = new bool[3];
			s_MouseUp = new bool[3];
			s_MousePosition = Vector3.zero;
		}

		/// Applies the queued input: at most one event per finger or mouse button each frame, in order.
		internal static void BeginFrame()
		{
			s_Touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < s_Touches.Count; i++)
			{
				Touch t = s_Touches[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				t.deltaTime = Time.deltaTime;
				s_Touches[i] = t;
			}
			s_MouseDown = new bool[3];
			s_MouseUp = new bool[3];
			s_KeysThisFrame = new HashSet<KeyCode>(s_PendingKeys);
			s_PendingKeys.Clear();

			HashSet<string> used = new HashSet<string>();
			List<PointerEvent> later = new List<PointerEvent>();
			foreach (PointerEvent e in s_Pending)
			{
				string key = (e.Mouse ? "m" : "t") + e.Id;
				if (!used.Add(key))
				{
					later.Add(e);
				}
				else if (e.Mouse)
				{
					ApplyMouse(e);
				}
				else
				{
					ApplyTouch(e);
				}
			}
			s_Pending = later;
		}

		private static void ApplyMouse(PointerEvent e)
		{
			s_MousePosition = new Vector3(e.Position.x, e.Position.y, 0);
			if (e.Id < 0 || e.Id >= 3)
			{
				return;
			}
			if (e.Kind == EventKind.Down)
			{
				s_MouseHeld[e.Id] = true;
				s_MouseDown[e.Id] = true;
			}
			else if (e.Kind == EventKind.Up)
			{
				s_MouseHeld[e.Id] = false;
				s_MouseUp[e.Id] = true;
			}
		}

		private static void ApplyTouch(PointerEvent e)
		{
			int index = s_Touches.FindIndex(t => t.fingerId == e.Id);
			if (e.Kind == EventKind.Down)
			{
				if (index >= 0)
				{
					s_Touches.RemoveAt(index);
				}
				// tapCount is always 1 in this stub, so a quick double tap reads as two single
				// taps; Unity counts successive taps of the same finger on devices that report
				// them.
				s_Touches.Add(new Touch { fingerId = e.Id, position = e.Position, phase = TouchPhase.Began, tapCount = 1, deltaTime = Time.deltaTime });
				return;
			}
			if (index < 0)
			{
				return;
			}
			Touch touch = s_Touches[index];
			touch.deltaPosition = e.Position - touch.position;
			touch.position = e.Position;
			touch.phase = e.Kind == EventKind.Move ? TouchPhase.Moved : TouchPhase.Ended;
			s_Touches[index] = touch;
		}
	}
}

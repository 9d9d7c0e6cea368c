// Part of the Unity engine stand-in: immediate-mode GUI that records what each frame draws (no layout, no pixels).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode
	{
		StretchToFill = 0,
		ScaleToFit = 2,
	}

	public class GUIStyle
	{
		public string name = "";
		public float fixedWidth;
	}

	/// A skin: the builtin styles plus custom ones found by name.
	public sealed class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		/// The style of that name; an unknown name gives a blank style of that name.
		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle s in new GUIStyle[] { box, label, button })
			{
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
				{
					return s;
				}
			}
			foreach (GUIStyle s in customStyles ?? new GUIStyle[0])
			{
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
				{
					return s;
				}
			}
			return new GUIStyle { name = styleName };
		}
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}

	public static class GUI
	{
		private static GUISkin s_Skin;
		private static GUISkin s_DefaultSkin = new GUISkin { name = "Default" };
		internal static List<Simulation.GuiItem> s_Record = new List<Simulation.GuiItem>();
		internal static List<string> s_PendingPresses = new List<string>();
		internal static Rect s_Area;

		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		/// A disabled GUI draws its controls but a button does not react.
		public static bool enabled = true;

		public static GUISkin skin
		{
			get { return s_Skin != null ? s_Skin : s_DefaultSkin; }
			set { s_Skin = value; }
		}

		internal static void BeginFrame()
		{
			s_Record = new List<Simulation.GuiItem>();
		}

		/// Unity resets these before every OnGUI call.
		internal static void BeginBehaviour()
		{
			s_Skin = null;
			color = Color.white;
			matrix = Matrix4x4.identity;
			enabled = true;
			s_Area = new Rect(0, 0, Screen.width, Screen.height);
		}

		internal static void Reset()
		{
			BeginBehaviour();
			s_Record = new List<Simulation.GuiItem>();
			s_PendingPresses.Clear();
		}

		internal static void Record(string kind, Rect position, string text, Texture image)
		{
			Simulation.GuiItem item = new Simulation.GuiItem
			{
				Kind = kind,
				Rect = position,
				Text = text,
				Texture = image,
			};
			s_Record.Add(item);
		}

		/// True once when the driver has a pending press for a button with exactly this label.
		internal static bool DoButton(Rect position, string text)
		{
			Record("Button", position, text, null);
			return s_PendingPresses.Remove(text ?? "");
		}

		public static bool Button(Rect position, string text)
		{
			Record("Button", position, text, null);
			return enabled && s_PendingPresses.Remove(text ?? "");
		}

		public static void Label(Rect position, string text)
		{
			Record("Label", position, text, null);
		}

		public static void Box(Rect position, string text)
		{
			Record("Box", position, text, null);
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
			Record("Box", position, text, null);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Record("Texture", position, image == null ? null : image.name, image);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			DrawTexture(position, image);
		}
	}

	/// Auto-layout calls are recorded in order; their rectangle is the enclosing area (no layout is computed).
	public static class GUILayout
	{
		private static Stack<Rect> s_Areas = new Stack<Rect>();

		public static void BeginArea(Rect screenRect)
		{
			s_Areas.Push(GUI.s_Area);
			GUI.s_Area = screenRect;
		}

		public static void EndArea()
		{
			GUI.s_Area = s_Areas.Count > 0 ? s_Areas.Pop() : new Rect(0, 0, Screen.width, Screen.height);
		}

		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }

		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.Record("Label", GUI.s_Area, text, null);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.DoButton(GUI.s_Area, text);
		}

		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(); }
	}

	public static class GUIUtility
	{
		/// Rotates later GUI drawing by angle degrees around pivot (screen coordinates), as GUI.matrix.
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			double rad = angle * Math.PI / 180.0;
			float c = (float)Math.Cos(rad), s = (float)Math.Sin(rad);
			Matrix4x4 to = Matrix4x4.identity;
			to.m03 = pivotPoint.x;
			to.m13 = pivotPoint.y;
			Matrix4x4 rot = Matrix4x4.identity;
			rot.m00 = c;
			rot.m01 = -s;
			rot.m10 = s;
			rot.m11 = c;
			Matrix4x4 back = Matrix4x4.identity;
			back.m03 = -pivotPoint.x;
			back.m13 = -pivotPoint.y;
			GUI.matrix = to * rot * back * GUI.matrix;
		}
	}
}

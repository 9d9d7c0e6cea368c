// Part of the Unity engine stand-in: renderers, materials and the text mesh. They keep state (enabled, colours,
// text) and draw nothing; a text mesh's bounds come from its text: each line fontSize * characterSize pixels high and
// each character half as wide, times the world scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;
	}

	public class Material : Object
	{
		private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		public void SetColor(string propertyName, Color color)
		{
			m_Colors[propertyName] = color;
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
		}
	}

	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[NonSerialized] private Material m_Material;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Material material
		{
			get { return m_Material ?? (m_Material = new Material()); }
		}

		public Bounds bounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				Bounds b = new Bounds { center = transform.position };
				if (text != null)
				{
					b.size = text.Size();
				}
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
		public TextAnchor anchor;
		public float characterSize = 1;
		public int fontSize = 24;

		internal Vector3 Size()
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				longest = Math.Max(longest, line.Length);
			}
			Vector3 scale = transform.lossyScale;
			float lineHeight = fontSize * characterSize;
			return new Vector3(longest * lineHeight / 2f * scale.x, lines.Length * lineHeight * scale.y, 0);
		}
	}
}

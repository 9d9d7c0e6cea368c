// Part of the Unity engine stand-in: built-in components and assets that keep state but draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private Bounds m_Bounds = new Bounds();
		[SerializeField] private Material m_Material;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public Bounds bounds
		{
			get { return m_Bounds; }
		}

		/// The renderer's own material, created on first use.
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material { name = name };
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public class Material : Object
	{
		[SerializeField] private Color m_Color = Color.white;
		private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public void SetColor(string propertyName, Color color)
		{
			m_Colors[propertyName] = color;
			if (propertyName == "_Color")
			{
				m_Color = color;
			}
		}
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4,
	}

	public class Camera : Behaviour
	{
		public int cullingMask = -1;
		public bool orthographic;
		public float orthographicSize = 5;
		public float depth;
		public float farClipPlane = 1000;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0, 0, 1, 1);

		/// The first enabled camera of an active object tagged or named "MainCamera", else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (!c.enabled)
					{
						continue;
					}
					if (c.gameObject.tag == "MainCamera" || c.gameObject.name == "MainCamera")
					{
						return c;
					}
					first = first ?? c;
				}
				return first;
			}
		}

		public static Camera mainCamera
		{
			get { return main; }
		}

		public float far
		{
			get { return farClipPlane; }
			set { farClipPlane = value; }
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
	}

	public class AudioClip : Object
	{
		[SerializeField] internal float m_Length;
		[SerializeField] internal int m_Frequency = 44100;

		public float length { get { return m_Length; } }
		public int frequency { get { return m_Frequency; } }
	}

	/// Keeps the playing state; a clip with a length stops by itself after that much simulated time unless it loops.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool mute;
		[NonSerialized] private bool m_Playing;
		[NonSerialized] private float m_StartTime;
		[NonSerialized] private float m_PausedAt = -1;

		public bool isPlaying
		{
			get
			{
				if (m_Playing && !loop && clip != null && clip.length > 0 && Time.time - m_StartTime >= clip.length)
				{
					m_Playing = false;
				}
				return m_Playing;
			}
		}

		public int timeSamples
		{
			get
			{
				if (clip == null)
				{
					return 0;
				}
				float t = m_PausedAt >= 0 ? m_PausedAt : (m_Playing ? Time.time - m_StartTime : 0);
				if (clip.length > 0)
				{
					t %= clip.length;
				}
				return (int)(t * clip.frequency);
			}
			set
			{
				float t = clip == null ? 0 : value / (float)clip.frequency;
				m_StartTime = Time.time - t;
				if (m_PausedAt >= 0)
				{
					m_PausedAt = t;
				}
			}
		}

		public void Play()
		{
			m_StartTime = m_PausedAt >= 0 ? Time.time - m_PausedAt : Time.time;
			m_PausedAt = -1;
			m_Playing = true;
		}

		public void Pause()
		{
			if (m_Playing)
			{
				m_PausedAt = Time.time - m_StartTime;
				m_Playing = false;
			}
		}

		public void Stop()
		{
			m_Playing = false;
			m_PausedAt = -1;
		}
	}

	public class GUIElement : Behaviour
	{
	}

	public class GUIText : GUIElement
	{
		public string text;
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8,
	}

	public class TextMesh : Component
	{
		public string text;
		public TextAnchor anchor;
	}

	public class Texture : Object
	{
		[SerializeField] internal int m_Width = 64;
		[SerializeField] internal int m_Height = 64;

		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
	}

	/// A blank placeholder image of a given size; pixels set are kept but never drawn.
	public class Texture2D : Texture
	{
		private Dictionary<int, Color> m_Pixels = new Dictionary<int, Color>();

		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		public void SetPixel(int x, int y, Color color)
		{
			m_Pixels[y * m_Width + x] = color;
		}
	}

	public class TextAsset : Object
	{
		internal string m_Text = "";

		public string text { get { return m_Text; } }

		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(m_Text); } }
	}
}

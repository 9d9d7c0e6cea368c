// Part of the Unity engine stand-in: built-in components and assets that keep state but draw or play nothing.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4
	}

	/// Keeps its settings; the viewport (rect, pixelRect) is the whole 480x800 screen unless set.
	public class Camera : Behaviour
	{
		public int cullingMask = -1;
		public bool orthographic;
		public float orthographicSize = 400;
		public float depth;
		public float far = 1000;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		[NonSerialized] private Rect m_PixelRect = new Rect(0, 0, Screen.width, Screen.height);

		public Rect pixelRect
		{
			get { return m_PixelRect; }
			set { m_PixelRect = value; }
		}

		/// The viewport in screen fractions.
		public Rect rect
		{
			get { return new Rect(m_PixelRect.x / Screen.width, m_PixelRect.y / Screen.height, m_PixelRect.width / Screen.width, m_PixelRect.height / Screen.height); }
		}

		/// A world point on screen, for an orthographic view of the screen in pixels centred on the origin.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x + Screen.width / 2f, position.y + Screen.height / 2f, position.z);
		}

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
		public bool loop;
		public float volume = 1;
		public int timeSamples;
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

		public void Play()
		{
			m_StartTime = m_PausedAt >= 0 ? Time.time - m_PausedAt : Time.time;
			m_PausedAt = -1;
			m_Playing = true;
		}

		public void Stop()
		{
			m_Playing = false;
			m_PausedAt = -1;
		}

		public void Pause()
		{
			if (m_Playing)
			{
				m_PausedAt = Time.time - m_StartTime;
				m_Playing = false;
			}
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
	}

	public class Texture : Object
	{
		[SerializeField] internal int m_Width = 64;
		[SerializeField] internal int m_Height = 64;

		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
	}

	/// A blank placeholder image of a given size; it keeps the pixels set on it.
	public class Texture2D : Texture
	{
		[NonSerialized] private System.Collections.Generic.Dictionary<int, Color> m_Pixels = new System.Collections.Generic.Dictionary<int, Color>();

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
	}

	public class Font : Object
	{
	}

	public enum PlayMode
	{
		StopSameLayer, StopAll
	}

	public class AnimationClip : Object
	{
		[SerializeField] internal float m_Length;

		public float length { get { return m_Length; } }
	}

	/// A legacy animation component: keeps whether it plays.
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		[NonSerialized] internal bool m_Playing;

		public bool Play(PlayMode mode)
		{
			m_Playing = true;
			return true;
		}
	}

	/// The legacy particle emitter: counts what it emits.
	public class ParticleEmitter : Component
	{
		[NonSerialized] internal int m_Emitted;

		public void Emit()
		{
			m_Emitted++;
		}
	}
}

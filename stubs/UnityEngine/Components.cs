// Part of the Unity engine stand-in: built-in components and assets that keep state but draw or play nothing.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public int cullingMask = -1;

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

		public float length { get { return m_Length; } }
	}

	/// Keeps the playing state; a clip with a length stops by itself after that much simulated time unless it loops.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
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

	/// A blank placeholder image of a given size.
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}
	}

	public class TextAsset : Object
	{
		internal string m_Text = "";

		public string text { get { return m_Text; } }
	}
}

// Part of the Unity engine stand-in: GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_Components = new List<Component>();
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_Template;
		[NonSerialized] private Transform m_Transform;

		public GameObject(string name)
		{
			m_Name = name;
			m_Template = Engine.BuildingTemplate;
			m_Transform = (Transform)Engine.CreateComponent(this, typeof(Transform));
			if (!m_Template)
			{
				Engine.Scene.Add(this);
			}
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any value is kept, unlike Unity, which rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }

		/// <summary>
		/// Any string is kept, unlike Unity, which throws when the tag is not defined in the tag
		/// manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// The Unity 3/4 flag: reads activeSelf, writes through SetActive.
		public bool active
		{
			get { return m_ActiveSelf; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
			{
				return;
			}
			m_ActiveSelf = value;
			Engine.RefreshTree(this);
		}

		public void SetActiveRecursively(bool state)
		{
			SetFlagRecursively(this, state);
			Engine.RefreshTree(this);
		}

		private static void SetFlagRecursively(GameObject go, bool state)
		{
			go.m_ActiveSelf = state;
			foreach (Transform child in go.m_Transform.m_Children)
			{
				SetFlagRecursively(child.m_GameObject, state);
			}
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType.IsAbstract || componentType.IsInterface || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("AddComponent: cannot add " + componentType.Name + " (abstract or not a component)");
				return null;
			}
			if (componentType == typeof(Transform))
			{
				return m_Transform;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
				{
					AddComponent(req.m_Type0);
				}
			}
			Component c = Engine.CreateComponent(this, componentType);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Engine.Refresh(mb);
			}
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (IsAlive(c) && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			return Engine.CollectAs<T>(this, false, true);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return Engine.CollectAs<T>(this, true, false);
		}

		/// Calls the method of that name (public or not, no parameters) on every behaviour of the object.
		public void SendMessage(string methodName)
		{
			// A name that no behaviour declares is passed over silently, unlike Unity, whose
			// default RequireReceiver option logs an error when nothing receives the message.
			foreach (Component c in new List<Component>(m_Components))
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && IsAlive(mb))
				{
					Engine.Send(mb, methodName);
				}
			}
		}

		/// Calls the method of that name taking one parameter on every behaviour of the object that has one.
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in new List<Component>(m_Components))
			{
				MonoBehaviour mb = c as MonoBehaviour;
				System.Reflection.MethodInfo m = mb == null || !IsAlive(mb) ? null : mb.GetType().GetMethod(methodName,
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new Type[] { value.GetType() }, null);
				if (m != null)
				{
					m.Invoke(mb, new object[] { value });
				}
			}
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		/// An active object by name, or by path ("a/b") from a root object.
		public static GameObject Find(string name)
		{
			string[] parts = name.Split(new char[] { '/' }, 2);
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (IsAlive(go) && go.transform.m_Parent == null && go.activeInHierarchy)
				{
					if (go.name == parts[0] && parts.Length == 1)
					{
						return go;
					}
					Transform t = parts.Length == 1 ? null : (go.name == parts[0] ? go.transform.Find(parts[1]) : null);
					if (t != null && t.gameObject.activeInHierarchy)
					{
						return t.gameObject;
					}
				}
			}
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (parts.Length == 1 && IsAlive(go) && go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.transform; }
		}

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public Component GetComponent(Type type)
		{
			return m_GameObject.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_GameObject.GetComponentsInChildren<T>();
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public Renderer renderer
		{
			get { return m_GameObject.GetComponent<Renderer>(); }
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null)
				{
					Engine.Refresh(mb);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_Live;
		[NonSerialized] internal bool m_Started;

		/// Starts a coroutine owned by this behaviour; its first step runs at once.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!IsAlive(this) || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + m_GameObject.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			Engine.Coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}

		/// <summary>
		/// Does nothing here, unlike Unity, where it cancels every Invoke pending on the behaviour.
		/// </summary>
		public void CancelInvoke()
		{
		}
	}
}

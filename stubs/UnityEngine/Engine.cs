// Part of the Unity engine stand-in: the internal player loop (messages, activation, destruction, frames).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		/// <summary>
		/// Every frame advances the clock by exactly this step, so deltaTime is fixed at 1/30 s,
		/// unlike Unity, where it follows the real time each frame took.
		/// </summary>
		internal const float FrameStep = 1.0f / 30.0f;

		internal static List<GameObject> Scene = new List<GameObject>();
		internal static List<Object> PendingDestroy = new List<Object>();
		internal static List<Coroutine> Coroutines = new List<Coroutine>();
		[ThreadStatic] internal static bool BuildingTemplate;

		internal static int FrameCount;
		internal static float Time;
		internal static bool InEndOfFrame;
		internal static bool QuitRequested;
		internal static bool QuitMessageSent;

		private static Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal static List<GameObject> SceneObjects()
		{
			return new List<GameObject>(Scene);
		}

		internal static Component CreateComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			return c;
		}

		#region Messages
		private static MethodInfo FindMessage(Type type, string name)
		{
			Dictionary<string, MethodInfo> byName;
			if (!s_Messages.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo>();
				s_Messages[type] = byName;
			}
			MethodInfo found;
			if (byName.TryGetValue(name, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (found != null)
				{
					break;
				}
			}
			byName[name] = found;
			return found;
		}

		/// Calls a message by name if the behaviour declares it; an exception is logged, not thrown.
		internal static void Send(MonoBehaviour mb, string message)
		{
			MethodInfo m = FindMessage(mb.GetType(), message);
			if (m == null)
			{
				return;
			}
			try
			{
				object result = m.Invoke(mb, null);
				IEnumerator routine = result as IEnumerator;
				if (routine != null)
				{
					mb.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(mb.GetType().Name + "." + message + ": " + e.InnerException);
			}
		}
		#endregion

		#region Activation
		/// Brings a behaviour's Awake/OnEnable/OnDisable up to date with its enabled flag and its object's activity.
		internal static void Refresh(MonoBehaviour mb)
		{
			GameObject go = mb.m_GameObject;
			if (!Object.IsAlive(mb) || go.m_Template)
			{
				return;
			}
			bool activeInHierarchy = go.activeInHierarchy;
			if (activeInHierarchy && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Send(mb, "Awake");
				if (!Object.IsAlive(mb))
				{
					return;
				}
				activeInHierarchy = go.activeInHierarchy;
			}
			bool live = mb.m_Awoken && mb.enabled && activeInHierarchy;
			if (live && !mb.m_Live)
			{
				mb.m_Live = true;
				Send(mb, "OnEnable");
			}
			else if (!live && mb.m_Live)
			{
				mb.m_Live = false;
				Send(mb, "OnDisable");
			}
			if (!activeInHierarchy)
			{
				StopCoroutines(mb);
			}
		}

		internal static void RefreshTree(GameObject go)
		{
			if (go.m_Template || !Object.IsAlive(go))
			{
				return;
			}
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					Refresh(mb);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				RefreshTree(child.m_GameObject);
			}
		}
		#endregion

		#region Components lookup
		internal static void Collect(GameObject go, Type type, bool children, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.m_Components)
			{
				if (Object.IsAlive(c) && type.IsInstanceOfType(c))
				{
					found.Add(c);
				}
			}
			if (children)
			{
				foreach (Transform child in go.transform.m_Children)
				{
					Collect(child.m_GameObject, type, true, includeInactive, found);
				}
			}
		}

		internal static T[] CollectAs<T>(GameObject go, bool children, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(go, typeof(T), children, includeInactive, found);
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++)
			{
				result[i] = (T)(object)found[i];
			}
			return result;
		}
		#endregion

		#region Destruction
		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj))
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				DestroyTree(go);
				if (go.transform.m_Parent != null)
				{
					go.transform.SetParentInternal(null);
				}
			}
			else if (c is Transform)
			{
				Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
				obj.m_DestroyPending = false;
			}
			else if (c != null)
			{
				DestroyComponent(c);
				c.m_GameObject.m_Components.Remove(c);
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is Transform))
				{
					DestroyComponent(c);
				}
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
			{
				DestroyTree(child.m_GameObject);
			}
			go.transform.m_Destroyed = true;
			go.m_Destroyed = true;
			Scene.Remove(go);
		}

		private static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed)
			{
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !c.m_GameObject.m_Template)
			{
				if (mb.m_Live)
				{
					mb.m_Live = false;
					Send(mb, "OnDisable");
				}
				if (mb.m_Awoken)
				{
					Send(mb, "OnDestroy");
				}
				StopCoroutines(mb);
			}
			c.m_Destroyed = true;
		}

		/// Destroys every scene object, also those that OnDisable/OnDestroy handlers create meanwhile.
		internal static void DestroyAll()
		{
			for (int pass = 0; pass < 10 && Scene.Count > 0; pass++)
			{
				foreach (GameObject go in SceneObjects())
				{
					if (go.transform.m_Parent == null)
					{
						DestroyNow(go);
					}
				}
			}
			Scene.Clear();
			PendingDestroy.Clear();
			Coroutines.Clear();
		}
		#endregion

		#region Coroutines
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in Coroutines)
			{
				if (co.m_Owner == owner)
				{
					co.m_Done = true;
				}
			}
			Coroutines.RemoveAll(co => co.m_Done);
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in Coroutines.ToArray())
			{
				if (co.m_Done)
				{
					continue;
				}
				if (!Object.IsAlive(co.m_Owner) || !co.m_Owner.m_GameObject.activeInHierarchy)
				{
					co.m_Done = true;
					continue;
				}
				if (co.ReadyToResume(endOfFrame))
				{
					co.Step();
				}
			}
			Coroutines.RemoveAll(co => co.m_Done);
		}
		#endregion

		#region Frame
		private static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_Live)
					{
						list.Add(mb);
					}
				}
			}
			return list;
		}

		/// One frame: Start, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, destruction.
		internal static void Frame()
		{
			// The frame sends no FixedUpdate, unlike Unity's player loop, which calls it on its
			// fixed timestep alongside Update.
			FrameCount++;
			Time += FrameStep;
			Input.BeginFrame();

			List<MonoBehaviour> behaviours = LiveBehaviours();
			foreach (MonoBehaviour mb in behaviours)
			{
				if (mb.m_Live && !mb.m_Started)
				{
					mb.m_Started = true;
					Send(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in behaviours)
			{
				if (mb.m_Live && mb.m_Started)
				{
					Send(mb, "Update");
				}
			}
			RunCoroutines(false);
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (mb.m_Started)
				{
					Send(mb, "LateUpdate");
				}
			}
			GUI.BeginFrame();
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				GUI.BeginBehaviour();
				// OnGUI runs once per live behaviour per frame here, unlike Unity, which calls it
				// again for layout, repaint and each input event.
				Send(mb, "OnGUI");
			}
			InEndOfFrame = true;
			RunCoroutines(true);
			InEndOfFrame = false;
			if (QuitRequested && !QuitMessageSent)
			{
				QuitMessageSent = true;
				foreach (MonoBehaviour mb in LiveBehaviours())
				{
					Send(mb, "OnApplicationQuit");
				}
			}
			while (PendingDestroy.Count > 0)
			{
				Object[] pending = PendingDestroy.ToArray();
				PendingDestroy.Clear();
				foreach (Object o in pending)
				{
					DestroyNow(o);
				}
			}
		}
		#endregion
	}
}

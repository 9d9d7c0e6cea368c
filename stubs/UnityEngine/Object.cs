// Part of the Unity engine stand-in: the base Object (naming, destruction, fake null, Instantiate, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal string m_Name;
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] internal bool m_DestroyPending;
		[NonSerialized] private int m_InstanceID;
		private static int s_NextID = 1;

		public Object()
		{
			m_InstanceID = s_NextID++;
		}

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public override string ToString()
		{
			return (m_Name ?? "") + " (" + GetType().FullName + ")";
		}

		internal static bool IsAlive(Object o)
		{
			return (object)o != null && !o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aa = IsAlive(a), ba = IsAlive(b);
			if (!aa || !ba)
			{
				return !aa && !ba;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return IsAlive(o);
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
			{
				return false;
			}
			return this == (Object)other;
		}

		internal Object CopyShallow()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceID = s_NextID++;
			copy.m_Destroyed = false;
			copy.m_DestroyPending = false;
			return copy;
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		/// Destroys the object at the end of the current frame.
		public static void Destroy(Object obj)
		{
			if (!IsAlive(obj) || obj.m_DestroyPending)
			{
				return;
			}
			obj.m_DestroyPending = true;
			Engine.PendingDestroy.Add(obj);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		/// <summary>
		/// The body is empty here. In Unity the target is kept through the next scene load instead
		/// of being destroyed with its scene.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.m_Components)
				{
					if (IsAlive(c) && type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			Object[] result = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
			for (int i = 0; i < found.Count; i++)
			{
				result[i] = found[i];
			}
			return result;
		}
	}
}

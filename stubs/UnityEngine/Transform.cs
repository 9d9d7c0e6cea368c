// Part of the Unity engine stand-in: Transform (the GameObject tree, local and world position, scale, rotation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[SerializeField] private Vector3 m_LocalPosition;
		[SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] private Vector3 m_LocalScale = Vector3.one;
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_LocalScale;
				for (Transform t = m_Parent; t != null; t = t.m_Parent)
				{
					s = new Vector3(s.x * t.m_LocalScale.x, s.y * t.m_LocalScale.y, s.z * t.m_LocalScale.z);
				}
				return s;
			}
		}

		/// The world position: the parents' positions and scales applied (rotations are left out of placement).
		public Vector3 position
		{
			get
			{
				if (m_Parent == null)
				{
					return m_LocalPosition;
				}
				Vector3 p = m_Parent.position, s = m_Parent.lossyScale;
				return new Vector3(p.x + m_LocalPosition.x * s.x, p.y + m_LocalPosition.y * s.y, p.z + m_LocalPosition.z * s.z);
			}
			set
			{
				if (m_Parent == null)
				{
					m_LocalPosition = value;
					return;
				}
				Vector3 p = m_Parent.position, s = m_Parent.lossyScale;
				m_LocalPosition = new Vector3((value.x - p.x) / s.x, (value.y - p.y) / s.y, (value.z - p.z) / s.z);
			}
		}

		/// Setting the parent keeps the world position.
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				// Only the world position is restored here: localRotation and localScale keep
				// their values, so under a rotated or scaled parent the world rotation and scale
				// change. Unity keeps those as well.
				Vector3 world = position;
				SetParentInternal(value);
				position = world;
				Engine.RefreshTree(m_GameObject);
			}
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
		}

		public void Rotate(Vector3 eulerAngles)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}

		internal void SetParentInternal(Transform newParent)
		{
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = newParent;
			if (newParent != null)
			{
				newParent.m_Children.Add(this);
			}
		}

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		/// Finds a child by name, or a descendant by path ("a/b").
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.m_Children)
				{
					if (child.m_GameObject.m_Name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(m_Children).GetEnumerator();
		}
	}
}

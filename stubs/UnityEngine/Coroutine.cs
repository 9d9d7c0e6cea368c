// Part of the Unity engine stand-in: coroutines and the yield instructions they wait on.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// A running coroutine: owned by the MonoBehaviour that started it.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal bool m_Done;
		private int m_ResumeFrame;
		private float m_WakeTime = -1;
		private int m_EndOfFrame = -1;
		private Coroutine m_WaitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
		}

		internal bool ReadyToResume(bool endOfFrame)
		{
			if (m_EndOfFrame >= 0)
			{
				return endOfFrame && Engine.FrameCount >= m_EndOfFrame;
			}
			if (endOfFrame)
			{
				return false;
			}
			if (m_WaitFor != null)
			{
				return m_WaitFor.m_Done;
			}
			if (m_WakeTime >= 0)
			{
				return Engine.Time + 0.0001f >= m_WakeTime;
			}
			return Engine.FrameCount >= m_ResumeFrame;
		}

		/// A coroutine waiting for this one goes on at once, in the same frame, as in Unity.
		private void ResumeWaiters()
		{
			foreach (Coroutine co in Engine.Coroutines.ToArray())
			{
				if (co.m_WaitFor == this && !co.m_Done && Object.IsAlive(co.m_Owner) && co.m_Owner.m_GameObject.activeInHierarchy)
				{
					co.Step();
				}
			}
		}

		/// Runs the routine to its next yield and records what it waits for.
		internal void Step()
		{
			m_WaitFor = null;
			m_WakeTime = -1;
			m_EndOfFrame = -1;
			m_ResumeFrame = Engine.FrameCount + 1;
			try
			{
				if (!m_Routine.MoveNext())
				{
					m_Done = true;
					ResumeWaiters();
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogError("Coroutine in " + m_Owner.GetType().Name + ": " + e);
				m_Done = true;
				return;
			}
			if (m_Done)
			{
				return;
			}
			object current = m_Routine.Current;
			if (current is WaitForSeconds)
			{
				m_WakeTime = Engine.Time + ((WaitForSeconds)current).m_Seconds;
			}
			else if (current is WaitForEndOfFrame)
			{
				m_EndOfFrame = Engine.InEndOfFrame ? Engine.FrameCount + 1 : Engine.FrameCount;
			}
			else if (current is Coroutine)
			{
				m_WaitFor = (Coroutine)current;
			}
			else if (current is IEnumerator)
			{
				m_WaitFor = m_Owner.StartCoroutine((IEnumerator)current);
			}
		}
	}
}

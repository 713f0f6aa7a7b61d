// Stand-in for the Unity engine: the coroutine scheduler behind MonoBehaviour.StartCoroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// A running coroutine; it is the handle StartCoroutine returns, and yielding it waits for its end.
	internal sealed class Routine : YieldInstruction
	{
		internal static readonly List<Routine> s_All = new List<Routine>();

		private enum Wait { Frame, Seconds, EndOfFrame, Routine, Operation }

		private readonly MonoBehaviour m_Owner;
		private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		private readonly List<Routine> m_Waiters = new List<Routine>();
		private Wait m_Wait;
		private int m_YieldFrame;
		private double m_Until;
		private Routine m_WaitRoutine;
		private AsyncOperation m_WaitOperation;
		private bool m_Running;

		internal bool Done { get; private set; }
		internal MonoBehaviour Owner { get { return m_Owner; } }

		internal Routine(MonoBehaviour owner, IEnumerator body)
		{
			m_Owner = owner;
			m_Stack.Push(body);
		}

		// Runs the routine until its next yield or its end. A yielded IEnumerator runs nested in place.
		internal void Step()
		{
			if (Done || m_Running) {
				return;
			}
			m_Running = true;
			try {
				while (!Done) {
					IEnumerator top = m_Stack.Peek();
					bool more;
					try {
						more = top.MoveNext();
					} catch (Exception e) {
						Engine.Report(e);
						Stop();
						return;
					}
					// Stopped from within its own step (its object switched off, StopCoroutine).
					if (Done) {
						return;
					}
					if (!more) {
						m_Stack.Pop();
						if (m_Stack.Count == 0) {
							Finish();
							return;
						}
						continue;
					}
					object y = top.Current;
					IEnumerator nested = y as IEnumerator;
					if (nested != null) {
						m_Stack.Push(nested);
						continue;
					}
					SetWait(y);
					return;
				}
			} finally {
				m_Running = false;
			}
		}

		/// <summary>
		/// Only WaitForSeconds, WaitForEndOfFrame, an unfinished Routine and AsyncOperation get
		/// their own wait here. Any other yielded value, WaitForFixedUpdate included, resumes after
		/// the next frame's Update, while Unity resumes WaitForFixedUpdate after the next physics
		/// step.
		/// </summary>
		private void SetWait(object y)
		{
			m_YieldFrame = Time.frameCount;
			m_Wait = Wait.Frame;
			WaitForSeconds seconds = y as WaitForSeconds;
			Routine routine = y as Routine;
			AsyncOperation op = y as AsyncOperation;
			if (seconds != null) {
				m_Wait = Wait.Seconds;
				m_Until = Time.s_Time + seconds.m_Seconds;
			} else if (y is WaitForEndOfFrame) {
				m_Wait = Wait.EndOfFrame;
			} else if (routine != null && !routine.Done) {
				m_Wait = Wait.Routine;
				m_WaitRoutine = routine;
				routine.m_Waiters.Add(this);
			} else if (op != null) {
				m_Wait = Wait.Operation;
				m_WaitOperation = op;
			}
		}

		private void Finish()
		{
			Done = true;
			Routine[] waiters = m_Waiters.ToArray();
			m_Waiters.Clear();
			foreach (Routine w in waiters) {
				if (!w.Done && w.m_Wait == Wait.Routine && w.m_WaitRoutine == this) {
					w.m_WaitRoutine = null;
					w.Step();
				}
			}
		}

		internal void Stop()
		{
			Done = true;
			m_Stack.Clear();
		}

		// Is the routine due in the coroutine step after Update?
		private bool Ready()
		{
			if (Time.frameCount <= m_YieldFrame) {
				return false;
			}
			switch (m_Wait) {
				case Wait.Frame: return true;
				case Wait.Seconds: return Time.s_Time >= m_Until - 1e-5;
				case Wait.Operation: return m_WaitOperation.isDone;
				default: return false;
			}
		}

		internal static void RunFrame()
		{
			foreach (Routine r in s_All.ToArray()) {
				if (!r.Done && r.Ready()) {
					r.Step();
				}
			}
			s_All.RemoveAll(r => r.Done);
		}

		internal static void RunEndOfFrame()
		{
			foreach (Routine r in s_All.ToArray()) {
				if (!r.Done && r.m_Wait == Wait.EndOfFrame) {
					r.Step();
				}
			}
			s_All.RemoveAll(r => r.Done);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Routine r in s_All) {
				if ((object)r.m_Owner == owner) {
					r.Stop();
				}
			}
		}
	}
}

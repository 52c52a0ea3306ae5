// Stand-in for the engine's MonoBehaviour and yield instructions: life cycle, coroutines and Invoke run by EngineLoop.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_EnableCalled;   // OnEnable has run and OnDisable has not since

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineCore.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator e = EngineCore.CallForEnumerator(this, methodName, value);
			if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return EngineCore.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { EngineCore.StopCoroutine(this, routine); }
		public void StopCoroutine(Coroutine routine) { EngineCore.StopCoroutine(this, routine); }
		public void StopCoroutine(string methodName) { EngineCore.StopCoroutine(this, methodName); }

		public void Invoke(string methodName, float time) { EngineCore.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineCore.AddInvoke(this, methodName, time, repeatRate); }
		/// <summary>
		/// Only the named form is here; Unity also has a parameterless CancelInvoke and
		/// StopAllCoroutines, which this stub lacks.
		/// </summary>
		public void CancelInvoke(string methodName) { EngineCore.CancelInvoke(this, methodName); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal readonly System.Collections.Generic.Stack<IEnumerator> m_Stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal object m_Wait;
		internal int m_LastStepFrame = -1;
		internal bool m_Done;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;
		internal bool m_AllowSceneActivation = true;
		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_IsDone ? 1f : m_Progress; } }
		/// <summary>
		/// Unity exposes this as its public completed event; this stub has no way to add a handler,
		/// so Complete only marks the operation done.
		/// </summary>
		Action<AsyncOperation> m_Completed;
		internal void Complete()
		{
			if (m_IsDone) return;
			m_IsDone = true; m_Progress = 1f;
			Action<AsyncOperation> c = m_Completed; m_Completed = null;
			if (c != null) c(this);
		}
	}
}

// Stands in for the engine's MonoBehaviour: the base of the game's scripts, with their life
// (Awake when the object is or becomes active, OnEnable/OnDisable, Start before the first Update,
// Update and LateUpdate each frame while active and enabled, OnDestroy), coroutines and
// InvokeRepeating timers.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Every live script, in the order made.
		static readonly List<MonoBehaviour> s_live = new List<MonoBehaviour>();

		internal bool m_awoken;
		internal bool m_started;
		internal bool m_onEnableDone;

		internal static void Register(MonoBehaviour mb) { s_live.Add(mb); }

		// While a scene is being built, activation waits until the whole scene is there.
		internal static bool s_deferring;
		static readonly List<MonoBehaviour> s_deferred = new List<MonoBehaviour>();

		internal static void RunDeferred()
		{
			s_deferring = false;
			MonoBehaviour[] waiting = s_deferred.ToArray();
			s_deferred.Clear();
			foreach (MonoBehaviour mb in waiting) {
				if (!mb.m_destroyed && mb.m_gameObject != null && mb.m_gameObject.activeInHierarchy) mb.BecameActive();
			}
		}

		// A fresh world, as when the player quits: the enabled scripts get OnDisable first (so that a
		// plug-in's static events lose their listeners), then every script is gone.
		internal static void ResetAll()
		{
			foreach (MonoBehaviour mb in s_live.ToArray()) {
				if (mb.m_onEnableDone && !mb.m_destroyed) {
					mb.m_onEnableDone = false;
					mb.CallMessage("OnDisable");
				}
			}
			foreach (MonoBehaviour mb in s_live) mb.m_destroyed = true;
			s_live.Clear();
			s_timers.Clear();
			s_deferred.Clear();
			s_deferring = false;
		}

		// Calls a parameterless message method; one that returns IEnumerator runs as a coroutine.
		internal void CallMessage(string method)
		{
			MethodInfo[] ms = Messages.Methods(GetType(), method);
			foreach (MethodInfo m in ms) {
				if (m.GetParameters().Length != 0) continue;
				object result = Messages.Call(this, m, null);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) StartCoroutine(routine);
				return;
			}
		}

		internal bool HasMessage(string method)
		{
			foreach (MethodInfo m in Messages.Methods(GetType(), method)) {
				if (m.GetParameters().Length == 0) return true;
			}
			return false;
		}

		// The object has become active (or the script was added to an active object).
		internal void BecameActive()
		{
			if (m_destroyed) return;
			if (s_deferring) {
				if (!s_deferred.Contains(this)) s_deferred.Add(this);
				return;
			}
			if (!m_awoken) {
				m_awoken = true;
				CallMessage("Awake");
			}
			if (m_enabled && !m_onEnableDone && !m_destroyed && m_gameObject.activeInHierarchy) {
				m_onEnableDone = true;
				CallMessage("OnEnable");
			}
		}

		internal void BecameInactive()
		{
			if (m_onEnableDone) {
				m_onEnableDone = false;
				CallMessage("OnDisable");
			}
			CoroutineScheduler.StopAll(this);
		}

		internal void EnabledChanged()
		{
			if (m_destroyed || m_gameObject == null || !m_awoken || !m_gameObject.activeInHierarchy) return;
			if (m_enabled && !m_onEnableDone) {
				m_onEnableDone = true;
				CallMessage("OnEnable");
			} else if (!m_enabled && m_onEnableDone) {
				m_onEnableDone = false;
				CallMessage("OnDisable");
			}
		}

		internal void Destroyed()
		{
			if (m_destroyed) return;
			if (m_awoken) CallMessage("OnDestroy");
			CoroutineScheduler.StopAll(this);
			CancelInvoke();
			m_destroyed = true;
			s_live.Remove(this);
		}

		bool Running { get { return !m_destroyed && m_onEnableDone && m_gameObject != null && m_gameObject.activeInHierarchy; } }

		// Frame phases, run by Host.Step.
		internal static void RunStarts()
		{
			foreach (MonoBehaviour mb in s_live.ToArray()) {
				if (!mb.m_started && mb.Running) {
					mb.m_started = true;
					mb.CallMessage("Start");
				}
			}
		}

		internal static void RunPhase(string method)
		{
			foreach (MonoBehaviour mb in s_live.ToArray()) {
				if (mb.m_started && mb.Running && mb.HasMessage(method)) mb.CallMessage(method);
			}
		}

		// ---- Coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		internal Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (m_gameObject != null && !m_gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return CoroutineScheduler.Start(this, routine, methodName);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Messages.Pick(GetType(), methodName, null, false);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = Messages.Call(this, m, null) as IEnumerator;
			return StartCoroutine(routine, methodName);
		}

		public void StopCoroutine(string methodName) { CoroutineScheduler.StopByName(this, methodName); }

		// ---- Invoke ----

		sealed class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public float repeat;
		}

		static readonly List<Timer> s_timers = new List<Timer>();

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			s_timers.Add(new Timer { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke()
		{
			s_timers.RemoveAll(t => ReferenceEquals(t.owner, this));
		}

		public void CancelInvoke(string methodName)
		{
			s_timers.RemoveAll(t => ReferenceEquals(t.owner, this) && t.method == methodName);
		}

		internal static void RunInvokes()
		{
			float now = Time.time;
			foreach (Timer t in s_timers.ToArray()) {
				if (!s_timers.Contains(t)) continue;
				if (t.owner.m_destroyed) { s_timers.Remove(t); continue; }
				if (t.due > now) continue;
				while (t.due <= now) t.due += t.repeat;
				if (t.owner.m_gameObject == null || t.owner.m_gameObject.activeInHierarchy) t.owner.CallMessage(t.method);
			}
		}
	}
}

// Stands in for the engine's coroutines: YieldInstruction, WaitForSeconds, Coroutine and the
// scheduler that resumes each routine once a frame when what it waits for is over (a frame, some
// seconds of game time, a WWW or an AsyncOperation being done, another coroutine ending).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool finished;
		internal bool running;

		// What it waits for before its next step.
		internal int resumeFrame;
		internal float resumeTime;
		internal object waitFor;

		internal Coroutine() { }
	}

	internal static class CoroutineScheduler
	{
		static readonly List<Coroutine> s_all = new List<Coroutine>();

		internal static void Reset() { s_all.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine();
			co.owner = owner;
			co.routine = routine;
			co.methodName = methodName;
			s_all.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			if (co.finished || co.running) return;
			bool more;
			co.running = true;
			try {
				more = co.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			} finally {
				co.running = false;
			}
			if (co.finished) return;
			if (!more) { Finish(co); return; }
			Wait(co, co.routine.Current);
		}

		static void Wait(Coroutine co, object current)
		{
			co.resumeFrame = Time.frameCount + 1;
			co.resumeTime = 0f;
			co.waitFor = null;
			WaitForSeconds ws = current as WaitForSeconds;
			if (ws != null) { co.resumeTime = Time.time + ws.m_Seconds; co.waitFor = ws; return; }
			if (current is WWW || current is AsyncOperation) { co.waitFor = current; return; }
			Coroutine other = current as Coroutine;
			if (other != null) { if (!other.finished) co.waitFor = other; return; }
			IEnumerator nested = current as IEnumerator;
			if (nested != null) {
				Coroutine child = Start(co.owner, nested, null);
				if (!child.finished) co.waitFor = child;
			}
		}

		static bool Ready(Coroutine co)
		{
			if (Time.frameCount < co.resumeFrame) return false;
			object w = co.waitFor;
			if (w == null) return true;
			if (w is WaitForSeconds) return Time.time >= co.resumeTime;
			WWW www = w as WWW;
			if (www != null) return www.isDone;
			AsyncOperation op = w as AsyncOperation;
			if (op != null) return op.isDone;
			Coroutine other = w as Coroutine;
			if (other != null) return other.finished;
			return true;
		}

		static void Finish(Coroutine co)
		{
			co.finished = true;
			s_all.Remove(co);
			// Whoever waited for it goes on in the same frame.
			foreach (Coroutine waiter in s_all.ToArray()) {
				if (waiter.waitFor == co && !waiter.finished && !waiter.running && Time.frameCount >= waiter.resumeFrame) {
					waiter.waitFor = null;
					Advance(waiter);
				}
			}
		}

		// Once a frame, after Update.
		internal static void Tick()
		{
			foreach (Coroutine co in s_all.ToArray()) {
				if (co.finished || co.running) continue;
				MonoBehaviour owner = co.owner;
				// Here only a destroyed owner stops its routines. In Unity, deactivating the
				// owner's GameObject stops them too.
				if (owner != null && owner.m_destroyed) { Stop(co); continue; }
				if (Ready(co)) Advance(co);
			}
		}

		internal static void Stop(Coroutine co)
		{
			if (co.finished) return;
			co.finished = true;
			s_all.Remove(co);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_all.ToArray()) {
				if (ReferenceEquals(co.owner, owner)) Stop(co);
			}
		}

		internal static void StopByName(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in s_all.ToArray()) {
				if (ReferenceEquals(co.owner, owner) && co.methodName == methodName) Stop(co);
			}
		}
	}
}

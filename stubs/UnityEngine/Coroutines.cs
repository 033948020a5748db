// Stand-in for the Unity engine: coroutines and what they can wait for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal int resumeFrame;
		internal float resumeTime = -1f;
		internal bool waitFixed;
		internal Coroutine waitingFor;
	}

	/// <summary>Runs the coroutines: each one is stepped until its next yield, then waits for what it yielded.</summary>
	static class Coroutines {
		static readonly List<Coroutine> running = new List<Coroutine>();

		public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName) {
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			running.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c) {
			if (c.done) return;
			c.waitingFor = null;
			c.waitFixed = false;
			c.resumeTime = -1f;
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				more = false;
			}
			if (!more) { Finish(c); return; }
			object yielded = c.routine.Current;
			c.resumeFrame = Time.frameCount + 1;
			if (yielded is WaitForSeconds) c.resumeTime = Time.time + ((WaitForSeconds)yielded).seconds;
			else if (yielded is WaitForFixedUpdate) c.waitFixed = true;
			else if (yielded is Coroutine) { if (!((Coroutine)yielded).done) c.waitingFor = (Coroutine)yielded; }
			else if (yielded is IEnumerator) c.waitingFor = Start(c.owner, (IEnumerator)yielded, null);
		}

		static void Finish(Coroutine c) {
			if (c.done) return;
			c.done = true;
			running.Remove(c);
			foreach (Coroutine parent in running.ToArray())
				if (parent.waitingFor == c && Alive(parent)) Step(parent);
		}

		/// <summary>
		/// A coroutine whose object went inactive is dropped only when a later pass checks it here,
		/// so turning the object off and on before that pass keeps the coroutine alive, while Unity
		/// stops coroutines when their object is deactivated.
		/// </summary>
		static bool Alive(Coroutine c) {
			return c.owner != null && c.owner.gameObject != null && c.owner.gameObject.activeInHierarchy;
		}

		/// <summary>Resumes, once a frame after Update, the coroutines whose wait is over.</summary>
		public static void ProcessFrame() {
			foreach (Coroutine c in running.ToArray()) {
				if (c.done) continue;
				if (!Alive(c)) { Kill(c); continue; }
				if (c.waitingFor != null || c.waitFixed) continue;
				if (Time.frameCount < c.resumeFrame) continue;
				if (c.resumeTime >= 0f && Time.time < c.resumeTime) continue;
				Step(c);
			}
		}

		/// <summary>Resumes the coroutines waiting for a FixedUpdate step.</summary>
		public static void ProcessFixed() {
			foreach (Coroutine c in running.ToArray()) {
				if (c.done || !c.waitFixed) continue;
				if (!Alive(c)) { Kill(c); continue; }
				Step(c);
			}
		}

		static void Kill(Coroutine c) {
			c.done = true;
			running.Remove(c);
		}

		public static void Stop(Coroutine c) {
			if (c != null) Kill(c);
		}
		public static void Stop(MonoBehaviour owner, string methodName) {
			foreach (Coroutine c in running.ToArray())
				if (c.owner == (object)owner && c.methodName == methodName) Kill(c);
		}
		public static void StopAll(MonoBehaviour owner) {
			foreach (Coroutine c in running.ToArray())
				if (c.owner == (object)owner) Kill(c);
		}
		public static void Clear() { running.Clear(); }
	}
}

// Stand-in for the Unity engine: the player's frame loop, scene loading, and the harness that the start and
// the tests use to play the player's part (not part of Unity's API).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {

	/// <summary>
	/// Plays Unity's frame loop over static lists of objects, behaviours, pending awakes, destroys,
	/// invokes and scenes, which the object model fills through the internal methods. Each frame
	/// calls Start for behaviours not yet started, runs as many fixed steps as catch fixed time up
	/// to frame time, then Update, due invokes, coroutines, LateUpdate and OnGUI, and ends with due
	/// and queued destroys and any requested level load. Scenes must be registered before they are
	/// loaded, and Reset clears all state between runs.
	/// </summary>
	public static class Engine {
		/// <summary>Unscaled seconds a frame.</summary>
		public static float FrameStep = 0.02f;
		/// <summary>Where Debug writes.</summary>
		public static TextWriter Log = Console.Error;

		internal static readonly List<string> errors = new List<string>();
		/// <summary>Every error and exception logged since the last Reset.</summary>
		public static IReadOnlyList<string> Errors { get { return errors; } }

		internal static bool building;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Component> pendingAwake = new List<Component>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, double>> timedDestroys = new List<KeyValuePair<Object, double>>();
		static readonly List<Tuple<MonoBehaviour, string, double>> invokes = new List<Tuple<MonoBehaviour, string, double>>();
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly Dictionary<int, string> sceneNames = new Dictionary<int, string>();
		static int? pendingLevel;

		// ---- scenes ----

		/// <summary>Registers the builder of a scene under its build index and name.</summary>
		public static void RegisterScene(int index, string name, Action build) {
			scenes[index] = build;
			sceneNames[index] = name;
		}

		public static void LoadScene(string name) { LoadScene(SceneIndex(name)); }
		/// <summary>Loads a scene at once: every object but those kept by DontDestroyOnLoad is destroyed, the
		/// scene is built, then its objects are awoken.</summary>
		public static void LoadScene(int index) {
			Action build;
			if (!scenes.TryGetValue(index, out build)) {
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
			objects.RemoveAll(g => g.destroyed || g.IsAsset);
			destroyQueue.Clear();
			Application.loadedLevel = index;
			Application.loadedLevelName = sceneNames[index];
			Time.levelLoadTime = Time.frameTime;
			building = true;
			try {
				build();
			} finally {
				building = false;
			}
			AwakePending();
		}

		static int SceneIndex(string name) {
			foreach (KeyValuePair<int, string> s in sceneNames) if (s.Value == name) return s.Key;
			return -1;
		}

		internal static void RequestLoad(int index, string name) {
			if (name != null) index = SceneIndex(name);
			if (!scenes.ContainsKey(index)) {
				Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLevel = index;
		}

		/// <summary>Makes a GameObject a prefab: an inactive template kept out of the scene, cloned by Instantiate.</summary>
		public static GameObject Prefab(GameObject go) {
			go.transform.parent = null;
			go.isAsset = true;
			return go;
		}

		// ---- the frame loop ----

		/// <summary>Runs frames.</summary>
		public static void Step(int frames = 1) {
			for (int i = 0; i < frames; i++) RunFrame();
		}

		/// <summary>Runs frames until the condition holds, at most maxFrames; tells whether it held.</summary>
		public static bool StepUntil(Func<bool> condition, int maxFrames) {
			for (int i = 0; i < maxFrames; i++) {
				if (condition()) return true;
				RunFrame();
			}
			return condition();
		}

		/// <summary>Runs frames until the given seconds of scaled game time have passed, at most maxFrames.</summary>
		public static void Wait(float seconds, int maxFrames) {
			double end = Time.frameTime + seconds;
			for (int i = 0; i < maxFrames && Time.frameTime < end - 1e-6; i++) RunFrame();
		}

		static bool Eligible(MonoBehaviour mb) {
			return !mb.destroyed && mb.awoken && mb.enabledFlag && mb.gameObject.activeInHierarchy;
		}

		static void CallAll(string message, bool needStarted) {
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (!Eligible(mb) || (needStarted && !mb.started)) continue;
				if (Messages.Has(mb, message)) Messages.Call(mb, message);
			}
		}

		static void RunFrame() {
			Time.frameCount++;
			// Every frame lasts exactly FrameStep unscaled seconds, however long the frame took to
			// run, unlike Unity, where frame times follow the real clock.
			Time.unscaledDelta = FrameStep;
			Time.unscaled += FrameStep;
			Time.frameDelta = FrameStep * Time.timeScale;
			Time.frameTime += Time.frameDelta;
			Input.BeginFrame();

			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (!Eligible(mb) || mb.started) continue;
				mb.started = true;
				Messages.Call(mb, "Start");
			}

			while (Time.fixedTime + Time.fixedDeltaTime <= Time.frameTime + 1e-6) {
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try {
					CallAll("FixedUpdate", true);
					Physics.Simulate();
					Coroutines.ProcessFixed();
				} finally {
					Time.inFixedStep = false;
				}
			}

			Physics.ProcessMouse();
			CallAll("Update", true);
			foreach (Tuple<MonoBehaviour, string, double> inv in invokes.ToArray()) {
				if (Time.frameTime < inv.Item3) continue;
				invokes.Remove(inv);
				if (inv.Item1) Messages.Call(inv.Item1, inv.Item2);
			}
			Coroutines.ProcessFrame();
			CallAll("LateUpdate", true);

			GUIPass.BeginFrame();
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (!Eligible(mb) || !mb.started || !Messages.Has(mb, "OnGUI")) continue;
				GUIPass.BeginOnGUI();
				try {
					Messages.Call(mb, "OnGUI");
				} finally {
					GUIPass.EndOnGUI();
				}
			}
			GUIPass.EndFrame();

			foreach (KeyValuePair<Object, double> t in timedDestroys.ToArray()) {
				if (Time.frameTime < t.Value) continue;
				timedDestroys.Remove(t);
				destroyQueue.Add(t.Key);
			}
			while (destroyQueue.Count > 0) {
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
			objects.RemoveAll(g => g.destroyed);
			if (pendingLevel.HasValue) {
				int level = pendingLevel.Value;
				pendingLevel = null;
				LoadScene(level);
			}
			Input.EndFrame();
		}

		// ---- object bookkeeping (called by the object model) ----

		internal static void Register(GameObject go) { objects.Add(go); }

		/// <summary>The live GameObjects of the loaded scenes (prefabs left out), active or not.</summary>
		internal static IEnumerable<GameObject> SceneObjects() {
			return objects.Where(g => !g.destroyed && !g.IsAsset).ToList();
		}

		internal static void ComponentAdded(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) behaviours.Add(mb);
			if (building) { pendingAwake.Add(c); return; }
			if (mb == null) { c.OnEngineAwake(); return; }
			if (c.gameObject.activeInHierarchy) Awaken(mb);
		}

		static void AwakePending() {
			List<Component> list = new List<Component>(pendingAwake);
			pendingAwake.Clear();
			foreach (Component c in list) if (!(c is MonoBehaviour) && !c.destroyed) c.OnEngineAwake();
			foreach (Component c in list) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && !mb.awoken && mb.gameObject.activeInHierarchy) Awaken(mb);
			}
		}

		static void Awaken(MonoBehaviour mb) {
			mb.awoken = true;
			Messages.Call(mb, "Awake");
			if (!mb.destroyed && mb.enabledFlag && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnEnable");
		}

		internal static void ActivationChanged(List<GameObject> tree, bool[] before) {
			if (building) return;
			for (int i = 0; i < tree.Count; i++) {
				bool now = tree[i].activeInHierarchy;
				if (now == before[i]) continue;
				foreach (Component c in tree[i].components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					if (now) {
						if (!mb.awoken) Awaken(mb);
						else if (mb.enabledFlag) Messages.Call(mb, "OnEnable");
					} else {
						if (mb.awoken && mb.enabledFlag) Messages.Call(mb, "OnDisable");
						Coroutines.StopAll(mb);
					}
				}
			}
		}

		internal static void QueueDestroy(Object obj, float t) {
			if (t <= 0f) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }
			else timedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.frameTime + t));
		}

		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				List<GameObject> tree = go.Hierarchy();
				for (int i = tree.Count - 1; i >= 0; i--)
					foreach (Component c in tree[i].components.ToArray()) DestroyComponent(c);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (GameObject g in tree) {
					g.destroyed = true;
					g.transform.destroyed = true;
				}
				return;
			}
			Component comp = obj as Component;
			if (comp != null) {
				if (!(comp is Transform)) DestroyComponent(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c) {
			if (c.destroyed || c is Transform) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				if (mb.awoken && mb.enabledFlag && mb.gameObject.activeInHierarchy) Messages.Call(mb, "OnDisable");
				if (mb.awoken) Messages.Call(mb, "OnDestroy");
				Coroutines.StopAll(mb);
				behaviours.Remove(mb);
			}
			c.OnEngineDestroy();
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		internal static void Invoke(MonoBehaviour mb, string methodName, float time) {
			invokes.Add(Tuple.Create(mb, methodName, Time.frameTime + time));
		}

		// ---- input from the script ----

		/// <summary>Presses a key (a Unity key name or a KeyCode name) for one frame.</summary>
		public static void PressKey(string key) {
			KeyCode k = Input.KeyFromName(key);
			Input.held.Add(k);
			Input.releaseAfterFrame.Add(k);
		}
		public static void HoldKey(string key) { Input.held.Add(Input.KeyFromName(key)); }
		public static void ReleaseKey(string key) { Input.held.Remove(Input.KeyFromName(key)); }
		/// <summary>Moves the mouse to a screen pixel (origin bottom left).</summary>
		public static void SetMouse(float x, float y) { Input.mouse = new Vector3(x, y, 0f); }
		public static void MouseDown() { Input.held.Add(KeyCode.Mouse0); }
		public static void MouseUp() { Input.held.Remove(KeyCode.Mouse0); }
		/// <summary>Turns the scroll wheel for the next frame.</summary>
		public static void Scroll(float amount) { Input.scroll += amount; }

		/// <summary>Forgets every object, scene state, input and error: a fresh player for the next test.</summary>
		public static void Reset() {
			foreach (GameObject go in objects.ToList()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			pendingAwake.Clear();
			destroyQueue.Clear();
			timedDestroys.Clear();
			invokes.Clear();
			pendingLevel = null;
			building = false;
			errors.Clear();
			Coroutines.Clear();
			Time.Reset();
			Input.Reset();
			GUIPass.Reset();
			StaticState.Reset();
			Random.seed = 0;
			Application.loadedLevel = -1;
			Application.loadedLevelName = "";
		}
	}
}

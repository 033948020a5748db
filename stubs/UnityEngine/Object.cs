// Stand-in for the Unity engine: the object model (Object, Component, Behaviour, MonoBehaviour, GameObject).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	/// <summary>
	/// Unity's Object also has GetInstanceID and DestroyImmediate, which this stub lacks. The
	/// instance ID here is only used as the hash code.
	/// </summary>
	public class Object {
		static int nextInstanceID = 1;
		readonly int instanceID = nextInstanceID++;
		internal bool destroyed;
		string objectName = "";

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override int GetHashCode() { return instanceID; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (IsNull(obj)) return;
			if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
			Engine.QueueDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		/// <summary>
		/// Only the overload with position and rotation exists here. Unity also has
		/// Instantiate(original), which keeps the original's placement.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Cloner.Instantiate(original, position, rotation);
		}

		public static Object FindObjectOfType(Type type) {
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			Object[] typed = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(typed);
			return typed;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum Space { World = 0, Self = 1 }

	/// <summary>
	/// Unlike Unity's Component, this one has no GetComponents, CompareTag, BroadcastMessage or
	/// SendMessageUpwards. It also keeps only some of the shortcut properties; there is no
	/// rigidbody or light, for example.
	/// </summary>
	public class Component : Object {
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name {
			get { return owner != null ? owner.name : base.name; }
			set { if (owner != null) owner.name = value; else base.name = value; }
		}
		public string tag {
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
		public Component[] GetComponentsInChildren(Type type) { return owner.GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return owner.GetComponentsInChildren(type, includeInactive); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }

		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public AudioSource audio { get { return owner.audio; } }
		public Camera camera { get { return owner.camera; } }
		public GUIText guiText { get { return owner.guiText; } }
		public GUITexture guiTexture { get { return owner.guiTexture; } }
		public ParticleEmitter particleEmitter { get { return owner.particleEmitter; } }

		/// <summary>Called once after the component is added to an object in play, or cloned.</summary>
		internal virtual void OnEngineAwake() { }
		/// <summary>Called when the component is destroyed.</summary>
		internal virtual void OnEngineDestroy() { }
	}

	public class Behaviour : Component {
		internal bool enabledFlag = true;
		public bool enabled {
			get { return enabledFlag; }
			set {
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (owner != null && owner.activeInHierarchy && !Engine.building) {
					MonoBehaviour mb = this as MonoBehaviour;
					if (mb != null && mb.awoken) Messages.Call(mb, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	/// <summary>
	/// Unity's MonoBehaviour also has InvokeRepeating, CancelInvoke, IsInvoking and print, none of
	/// which exist in this stub.
	/// </summary>
	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo m = Messages.Find(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			IEnumerator routine = result as IEnumerator;
			return routine == null ? null : Coroutines.Start(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(routine); }
		public void StopAllCoroutines() { Coroutines.StopAll(this); }

		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
	}

	/// <summary>
	/// Unlike Unity's GameObject, this stub lacks CompareTag, BroadcastMessage, SendMessageUpwards,
	/// FindWithTag and FindGameObjectsWithTag.
	/// </summary>
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool isAsset;
		internal bool keepOnLoad;
		Transform ownTransform;
		string objectTag = "Untagged";

		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components) {
			this.name = name;
			ownTransform = new Transform();
			ownTransform.owner = this;
			this.components.Add(ownTransform);
			Engine.Register(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return ownTransform; } }
		/// <summary>
		/// Any int is stored as the layer here. Unity accepts only layers 0 to 31 and reports an
		/// error for other values.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag in this stub. Unity throws when the tag is not defined
		/// in the project's tag list.
		/// </summary>
		public string tag {
			get { return objectTag; }
			set { objectTag = value; }
		}

		internal bool IsAsset { get { return transform.root.gameObject.isAsset; } }

		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy {
			get {
				if (destroyed || !activeSelfFlag) return false;
				Transform p = transform.parent;
				return p == null ? !isAsset : p.gameObject.activeInHierarchy;
			}
		}
		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active {
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}
		public void SetActive(bool value) {
			if (activeSelfFlag == value) return;
			List<GameObject> tree = Hierarchy();
			bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
			activeSelfFlag = value;
			Engine.ActivationChanged(tree, before);
		}
		[Obsolete("gameObject.SetActiveRecursively() is obsolete. Use GameObject.SetActive(), which is now inherited by children.")]
		public void SetActiveRecursively(bool state) {
			List<GameObject> tree = Hierarchy();
			bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
			foreach (GameObject g in tree) g.activeSelfFlag = state;
			Engine.ActivationChanged(tree, before);
		}

		/// <summary>This object and all below it, parents first.</summary>
		internal List<GameObject> Hierarchy() {
			List<GameObject> list = new List<GameObject>();
			Collect(transform, list);
			return list;
		}
		static void Collect(Transform t, List<GameObject> list) {
			list.Add(t.gameObject);
			foreach (Transform c in t.children.ToArray()) Collect(c, list);
		}

		public Component AddComponent(Type componentType) {
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract) {
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			if (componentType == typeof(Transform)) return transform;
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			Engine.ComponentAdded(c);
			return c;
		}
		public Component AddComponent(string className) { return AddComponent(TypeNames.Find(className)); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal void Attach(Component c) {
			c.owner = this;
			components.Add(c);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type) {
			foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) {
			return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}
		internal Component GetComponentInChildren(Type type) {
			foreach (GameObject g in Hierarchy()) {
				if (!g.activeInHierarchy) continue;
				Component c = g.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		internal Component[] GetComponentsInChildren(Type type, bool includeInactive) {
			List<Component> found = new List<Component>();
			foreach (GameObject g in Hierarchy())
				if (includeInactive || g.activeInHierarchy) found.AddRange(g.GetComponents(type));
			return found.ToArray();
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren(typeof(T), false).Cast<T>().ToArray(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			bool received = false;
			if (activeInHierarchy) {
				foreach (Component c in components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					if (Messages.Send(mb, methodName, value)) received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.SceneObjects()) {
				if (!go.activeInHierarchy) continue;
				if (name.Contains("/")) {
					string path = name.TrimStart('/');
					if (name.StartsWith("/") && go.transform.parent != null) continue;
					if (go.transform.Path().EndsWith(path) && (go.transform.Path() == path || go.transform.Path().EndsWith("/" + path))) return go;
				} else if (go.name == name) return go;
			}
			return null;
		}
	}

	/// <summary>Finds component types by their class name, in the game's and the engine's assemblies.</summary>
	static class TypeNames {
		static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();
		public static Type Find(string name) {
			Type found;
			if (cache.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				found = types.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
				if (found != null) break;
			}
			cache[name] = found;
			return found;
		}
	}

	/// <summary>Finds and calls the engine's messages (Awake, Update, OnGUI ...) on behaviours by name.</summary>
	static class Messages {
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		public static MethodInfo Find(Type type, string name) {
			Dictionary<string, MethodInfo> methods;
			if (!cache.TryGetValue(type, out methods)) cache[type] = methods = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (methods.TryGetValue(name, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType) {
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
					.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			}
			methods[name] = m;
			return m;
		}

		public static bool Has(MonoBehaviour mb, string name) { return Find(mb.GetType(), name) != null; }

		/// <summary>Calls a message without argument; a coroutine message is started as a coroutine.</summary>
		public static void Call(MonoBehaviour mb, string name) {
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return;
			Invoke(mb, m, m.GetParameters().Length == 0 ? null : new object[] { null });
		}

		public static bool Send(MonoBehaviour mb, string name, object value) {
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return false;
			Invoke(mb, m, m.GetParameters().Length == 0 ? null : new object[] { value });
			return true;
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args) {
			try {
				object result = m.Invoke(mb, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null) Coroutines.Start(mb, routine, null);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			} catch (ArgumentException e) {
				Debug.LogException(e);
			}
		}
	}
}

// Stand-in for the Unity engine: Instantiate's deep copy of a GameObject hierarchy with its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	/// <summary>
	/// Copies what Unity serializes: for the game's scripts the public and [SerializeField] fields
	/// (serializable classes, arrays and lists by value); for the engine's own components all their state.
	/// References into the copied hierarchy point at the copies.
	/// </summary>
	static class Cloner {
		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation) {
			if (ReferenceEquals(original, null) || original.destroyed) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceObject = original as GameObject;
			if (sourceObject == null && original is Component) sourceObject = ((Component)original).gameObject;
			if (sourceObject == null) {
				// Objects that are neither GameObjects nor components get every field copied here,
				// including private and non-serialized ones, whereas Unity's copy keeps only what
				// it serializes.
				Object copy = (Object)CopyPlain(original, new Dictionary<object, object>(), true);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> added = new List<Component>();
			GameObject root = CloneObject(sourceObject.transform, null, map, added);
			root.name = sourceObject.name + "(Clone)";
			root.activeSelfFlag = sourceObject.activeSelfFlag;
			Transform rootTransform = root.transform;
			rootTransform.localPosition = position ?? sourceObject.transform.position;
			rootTransform.localRotation = rotation ?? sourceObject.transform.rotation;
			rootTransform.localScale = sourceObject.transform.localScale;

			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map)) {
				Component from = pair.Key as Component;
				if (from == null || from is Transform) continue;
				CopyFields(from, (Component)pair.Value, map);
			}
			foreach (Component c in added) Engine.ComponentAdded(c);
			return (Object)map[original];
		}

		static GameObject CloneObject(Transform source, Transform parent, Dictionary<object, object> map, List<Component> added) {
			GameObject from = source.gameObject;
			GameObject to = new GameObject(from.name);
			to.activeSelfFlag = from.activeSelfFlag;
			to.tag = from.tag;
			to.layer = from.layer;
			map[from] = to;
			map[source] = to.transform;
			if (parent != null) {
				to.transform.SetParent(parent, false);
				to.transform.localPosition = source.localPosition;
				to.transform.localRotation = source.localRotation;
				to.transform.localScale = source.localScale;
			}
			foreach (Component c in from.components) {
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				to.Attach(copy);
				map[c] = copy;
				added.Add(copy);
			}
			foreach (Transform child in source.children) CloneObject(child, to.transform, map, added);
			return to;
		}

		static bool IsEngineType(Type t) { return t.Assembly == engineAssembly; }

		static IEnumerable<FieldInfo> Fields(Type type, bool all) {
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool engine = IsEngineType(t);
				if (engine && (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (all || engine) { yield return f; continue; }
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
				}
			}
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map) {
			foreach (FieldInfo f in Fields(from.GetType(), false)) {
				if (!IsEngineType(f.DeclaringType) && !Serializable(f.FieldType)) continue;
				f.SetValue(to, Copy(f.GetValue(from), map, IsEngineType(f.DeclaringType)));
			}
			if (from is Behaviour) ((Behaviour)to).enabledFlag = ((Behaviour)from).enabledFlag;
		}

		/// <summary>Whether Unity would serialize a field of this type on a script.</summary>
		static bool Serializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (IsEngineType(t)) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
		}

		static object Copy(object value, Dictionary<object, object> map, bool engineState) {
			// A null field stays null in this stub, but Unity gives a null field of a serializable
			// plain class a new instance in the copy.
			if (value == null) return null;
			Type t = value.GetType();
			if (value is Object) {
				object mapped;
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate || value is Type) return value;
			object done;
			// A plain object reached through two fields gets one shared copy in this stub, but
			// Unity serializes such objects inline, so each reference gets its own copy.
			if (!t.IsValueType && map.TryGetValue(value, out done)) return done;
			if (t.IsArray) {
				Array a = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				map[value] = copy;
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, engineState), i);
				return copy;
			}
			if (value is IList && t.IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(t);
				map[value] = copy;
				foreach (object item in (IList)value) copy.Add(Copy(item, map, engineState));
				return copy;
			}
			if (value is IDictionary && t.IsGenericType) {
				IDictionary copy = (IDictionary)Activator.CreateInstance(t);
				map[value] = copy;
				foreach (DictionaryEntry e in (IDictionary)value) copy[e.Key] = Copy(e.Value, map, engineState);
				return copy;
			}
			if (t.IsValueType && IsEngineType(t)) return value;
			return CopyPlain(value, map, engineState || IsEngineType(t));
		}

		/// <summary>A new instance of a plain class or struct (or an asset) with its fields copied.</summary>
		static object CopyPlain(object value, Dictionary<object, object> map, bool all) {
			Type t = value.GetType();
			object copy;
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				copy = Activator.CreateInstance(t, true);
			else
				copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			if (!t.IsValueType) map[value] = copy;
			foreach (FieldInfo f in Fields(t, all)) {
				if (!all && !Serializable(f.FieldType)) continue;
				f.SetValue(copy, Copy(f.GetValue(value), map, all));
			}
			return copy;
		}
	}
}

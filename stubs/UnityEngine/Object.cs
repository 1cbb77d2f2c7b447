// Stand-in for the Unity engine: the base of every engine object (name, Instantiate, Destroy, destroyed equals null).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		readonly int instanceId = nextId++;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }
		public int GetInstanceID() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public static bool operator ==(Object x, Object y)
		{
			if (IsNull(x) || IsNull(y)) return IsNull(x) && IsNull(y);
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			return other is Object o && this == o;
		}
		public override int GetHashCode() { return instanceId; }

		/// <summary>A copy of an asset (texture, material, clip); GameObjects and components override nothing here, Instantiate clones them as a hierarchy.</summary>
		internal virtual Object CloneAsset() { var c = (Object)MemberwiseClone(); c.objectName = objectName + "(Clone)"; return c; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }

		public static void Destroy(Object obj) { Engine.DestroyLater(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.DestroyLater(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object[] FindObjectsOfType(System.Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.AllGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				// With type Object, each active GameObject is added and its components are skipped
				// by the continue; Unity's FindObjectsOfType(typeof(Object)) also returns the
				// components.
				if (type.IsAssignableFrom(typeof(GameObject))) { found.Add(go); continue; }
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	/// <summary>Instantiate: clones a GameObject hierarchy with its components, remapping references inside the clone to the clone.</summary>
	static class Cloner
	{
		public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new System.ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null) return original.CloneAsset();

			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(sourceGo, null, map);
			clone.name = sourceGo.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Value is Component comp && !(comp is Transform)) CopyFields((Component)pair.Key, comp, map);
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			Engine.Register(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, true);
			map[src] = go;
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfValue = src.activeSelfValue;
			Transform t = go.transform, st = src.transform;
			map[st] = t;
			t.SetLocal(st.localPosition, st.localRotation, st.localScale);
			if (parent != null) t.AttachTo(parent);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component copy = c is MonoBehaviour
					? (Component)System.Activator.CreateInstance(c.GetType(), true)
					: c.CloneComponent();
				copy.Attach(go);
				map[c] = copy;
			}
			foreach (Transform child in st.children) CloneTree(child.gameObject, t, map);
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (!(src is MonoBehaviour)) { dst.Remap(o => Map(o, map)); return; }
			for (System.Type type = src.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.GetCustomAttribute<System.NonSerializedAttribute>() != null) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return Map(o, map);
			if (value is System.Array array)
			{
				var copy = (System.Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)System.Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			// Any other value is shared with the source by reference, even an instance of a
			// [Serializable] class or a type Unity does not serialize; Unity's Instantiate gives
			// the clone its own copy of serializable class fields and leaves unserializable ones
			// at their initial value.
			return value;
		}

		static Object Map(Object o, Dictionary<Object, Object> map)
		{
			if (!ReferenceEquals(o, null) && map.TryGetValue(o, out Object mapped)) return mapped;
			return o;
		}
	}
}

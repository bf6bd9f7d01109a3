// Stand-in for the Unity engine, written for this project: scene objects, components and
// transforms. Only the members that the game, the other stand-ins and the start program call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) EngineHost.QueueDestroy(obj);
		}

		public static Object Instantiate(Object original) { return Clone.Copy((GameObject)original, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone.Copy((GameObject)original, t => { t.position = position; t.rotation = rotation; });
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (Component c in EngineHost.components)
				if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) found.Add(t);
			return found.ToArray();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		public Transform transform { get; }
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			EngineHost.objects.Add(this);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			EngineHost.components.Add(c);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (value && activeInHierarchy) EngineHost.Wake(this);
			if (!value) EngineHost.StopRoutines(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			if (activeInHierarchy) EngineHost.Wake(this);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t) return t;
			return default(T);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject o in EngineHost.objects)
				if (o.name == name && o.activeInHierarchy) return o;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject o in EngineHost.objects)
				if (o.tag == tag && o.activeInHierarchy) return o;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>Runs the routine at once up to its first yield, then each frame as Unity does.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, at = Time.now + time, rate = repeatRate });
		}

		public void CancelInvoke(string methodName)
		{
			EngineHost.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (!worldPositionStays) return;
			position = pos;
			rotation = rot;
			Vector3 p = newParent != null ? newParent.lossyScale : Vector3.one;
			localScale = new Vector3(scale.x / p.x, scale.y / p.y, scale.z / p.z);
		}

		internal void Detach() { SetParent(null, false); }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			Vector3 r = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(r.x / localScale.x, r.y / localScale.y, r.z / localScale.z);
		}

		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up); }
		public void LookAt(Transform target) { LookAt(target.position); }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string name) { return children.Find(c => c.name == name); }
		public Transform FindChild(string name) { return Find(name); }

		/// <summary>By index, as Unity does, so the count is read again at every step.</summary>
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < children.Count; i++) yield return children[i];
		}
	}

	/// <summary>Copies a whole hierarchy for Instantiate: every component with its field values, and
	/// references into the copied hierarchy pointed at the copies.</summary>
	static class Clone
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static GameObject Copy(GameObject original, Action<Transform> place)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> made = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(original, null, map, made);
			root.name = original.name + "(Clone)";
			root.transform.localPosition = original.transform.position;
			root.transform.localRotation = original.transform.rotation;
			place?.Invoke(root.transform);
			foreach (KeyValuePair<Component, Component> pair in made) CopyFields(pair.Key, pair.Value, map);
			if (root.activeInHierarchy) EngineHost.Wake(root);
			return root;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> made)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			if (!source.activeSelf) copy.SetActive(false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				copy.Attach(n);
				map[c] = n;
				made.Add(new KeyValuePair<Component, Component>(c, n));
			}
			for (int i = 0; i < source.transform.childCount; i++)
				CopyTree(source.transform.GetChild(i).gameObject, copy.transform, map, made);
			return copy;
		}

		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			bool engineType = source.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					bool serialized = f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(SerializeField), false);
					if (engineType || serialized && Serializable(f.FieldType))
						f.SetValue(copy, Remap(f.GetValue(source), map));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| t.IsValueType && t.Namespace == "UnityEngine" || t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is Array array)
			{
				Array a = (Array)array.Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) l.Add(Remap(item, map));
				return l;
			}
			if (value is IDictionary dict)
			{
				IDictionary d = (IDictionary)Activator.CreateInstance(value.GetType());
				foreach (DictionaryEntry e in dict) d[e.Key] = Remap(e.Value, map);
				return d;
			}
			return value;
		}
	}
}

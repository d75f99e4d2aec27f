// Stand-in for the Unity engine (UnityEngine): objects, components, transforms and the scene that
// holds them. Written for this project's scripts, from the way they use the engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>Adding a component of this type first adds the required types that are missing.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		internal readonly Type required;

		public RequireComponent(Type requiredComponent) { required = requiredComponent; }
	}

	public class Object {
		internal bool destroyed;
		private string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal virtual bool Gone { get { return destroyed; } }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.Gone; }

		/// <summary>A destroyed object equals null, as in Unity.</summary>
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		/// <summary>
		/// Equals compares references only, so a destroyed object's Equals(null) is false here.
		/// Unity's Equals treats a destroyed object as null, as its == operator does.
		/// </summary>
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>Removes the object (with its children) at the end of the frame.</summary>
		public static void Destroy(Object obj) { Scene.Destroy(obj, false); }

		public static void DestroyImmediate(Object obj) { Scene.Destroy(obj, true); }

		/// <summary>Copies a game object with its children and components into the scene.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Only a GameObject can be copied, and any other original throws InvalidCastException
			// here. Unity also takes a component as the original, copies its object and returns
			// the copy's matching component.
			return Scene.Instantiate((GameObject)original, position, rotation);
		}

		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in Scene.Active())
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene, pendingDestroy;
		public string tag = "Untagged";
		public int layer;

		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool joinScene) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (joinScene) Scene.Join(this);
		}

		internal bool Active { get { return inScene && !pendingDestroy && !destroyed; } }

		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }

		public Component AddComponent(Type componentType) {
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.required) == null) AddComponent(rc.required);
			Component c = (Component)Activator.CreateInstance(componentType);
			c.gameObject = this;
			components.Add(c);
			MeshFilter mf = GetComponent(typeof(MeshFilter)) as MeshFilter;
			BoxCollider box = c as BoxCollider;
			if (box != null && mf != null && mf.mesh != null) {
				box.center = mf.mesh.bounds.center;
				box.size = mf.mesh.bounds.size;
			}
			Scene.SetSerializerDefaults(c);
			if (inScene && !Scene.loading) Scene.Awake(c);
			return c;
		}

		/// <summary>The first component of the type or a subclass, else null.</summary>
		public Component GetComponent(Type type) {
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		/// <summary>A plain name matches any active object; "A/B/C" is a child chain, "/A/..." starts at a root.</summary>
		public static GameObject Find(string name) {
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Scene.Active()) {
				if (go.name != parts[0] || (rooted && go.transform.parent != null)) continue;
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = t.Child(parts[i]);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Scene.Active().FindAll(go => go.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Rigidbody rigidbody { get { return (Rigidbody)GetComponent(typeof(Rigidbody)); } }
		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }

		internal override bool Gone { get { return destroyed || gameObject.destroyed; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
	}

	/// <summary>A script: the scene sends it Awake, Start, FixedUpdate, Update, OnGUI and the physics messages.</summary>
	public class MonoBehaviour : Component {
		internal bool awoken, started;
	}

	public class Transform : Component {
		internal Vector3 localPos = Vector3.zero;
		internal Quaternion localRot = Quaternion.identity;
		private Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		/// <summary>
		/// There is only a setter here, so localEulerAngles cannot be read, which Unity allows.
		/// </summary>
		public Vector3 localEulerAngles { set { localRot = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		/// <summary>Setting the parent keeps the world pose.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				SetParentKeepLocal(value);
				position = p;
				rotation = r;
			}
		}

		internal void SetParentKeepLocal(Transform value) {
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
		}

		internal Transform Child(string childName) {
			foreach (Transform c in children)
				if (c.gameObject.name == childName && c.gameObject.Active) return c;
			return null;
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo) {
			if (relativeTo == Space.Self) localRot = localRot * Quaternion.Euler(eulerAngles);
			else rotation = Quaternion.Euler(eulerAngles) * rotation;
		}

		/// <summary>Moves along the object's own axes.</summary>
		public void Translate(Vector3 translation) { position = position + rotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		/// <summary>
		/// No scale is kept, so points map through position and rotation alone. Unity also applies
		/// the transform's scale.
		/// </summary>
		public Vector3 TransformPoint(Vector3 point) { return position + rotation * point; }
		public Vector3 InverseTransformPoint(Vector3 point) { return Quaternion.Inverse(rotation) * (point - position); }
		internal Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void LookAt(Vector3 worldPosition) {
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, Vector3.up);
		}
	}

	/// <summary>The running scene: its objects, their messages, copies and removal.</summary>
	internal static class Scene {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
		internal static bool loading;
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static void Join(GameObject go) { go.inScene = true; objects.Add(go); }

		internal static List<GameObject> Active() { return objects.FindAll(go => go.Active); }

		/// <summary>The scripts of active objects, in the order their objects joined.</summary>
		internal static List<MonoBehaviour> Scripts() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in Active())
				foreach (Component c in go.components)
					if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
			return list;
		}

		/// <summary>Calls a message method on a script if it has one; an exception is printed and the run goes on, as in Unity.</summary>
		internal static void Send(Component c, string message, params object[] args) {
			if (!(c is MonoBehaviour) || c.destroyed) return;
			Type t = c.GetType();
			string key = t.FullName + "." + message + args.Length;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				Type[] types = Array.ConvertAll(args, a => a.GetType());
				// The method must take exactly these argument types, so a collision message
				// declared with no parameter is never called here. Unity also calls such a method
				// without its argument.
				m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
				methods[key] = m;
			}
			if (m == null) return;
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e) { Console.Error.WriteLine("Exception in " + t.Name + "." + message + ": " + e.InnerException); }
		}

		internal static void Awake(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.awoken) return;
			mb.awoken = true;
			Send(mb, "Awake");
		}

		internal static void RunStarts() {
			for (List<MonoBehaviour> list = Scripts().FindAll(s => !s.started); list.Count > 0; list = Scripts().FindAll(s => !s.started))
				foreach (MonoBehaviour s in list)
					if (!s.started && s.gameObject.Active) { s.started = true; Send(s, "Start"); }
		}

		internal static void Broadcast(string message) {
			foreach (MonoBehaviour s in Scripts())
				if (s.gameObject.Active) Send(s, message);
		}

		/// <summary>As Unity's serializer leaves a script: null public arrays empty, null serializable fields new.</summary>
		internal static void SetSerializerDefaults(Component c) {
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				Type ft = f.FieldType;
				if (f.GetValue(c) != null) continue;
				if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.Assembly != typeof(object).Assembly
					&& Attribute.IsDefined(ft, typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
					f.SetValue(c, Activator.CreateInstance(ft));
			}
		}

		internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component[]> pairs = new List<Component[]>();
			GameObject copy = CopyTree(original, null, map, pairs);
			foreach (Component[] p in pairs) CopyFields(p[0], p[1], p[0].GetType(), map);
			copy.name = original.name + "(Clone)";
			copy.transform.localPos = position;
			copy.transform.localRot = rotation;
			List<GameObject> tree = new List<GameObject>();
			Collect(copy, tree);
			foreach (GameObject go in tree) Join(go);
			foreach (Component[] p in pairs) SetSerializerDefaults(p[1]);
			if (!loading) foreach (Component[] p in pairs) Awake(p[1]);
			return copy;
		}

		private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs) {
			GameObject go = new GameObject(src.name, false);
			go.tag = src.tag;
			go.layer = src.layer;
			go.transform.localPos = src.transform.localPos;
			go.transform.localRot = src.transform.localRot;
			go.transform.SetParentKeepLocal(parent);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = go;
				go.components.Add(n);
				map[c] = n;
				pairs.Add(new Component[] { c, n });
			}
			foreach (Transform child in src.transform.children) CopyTree(child.gameObject, go.transform, map, pairs);
			return go;
		}

		/// <summary>Field values are copied; references into the copied tree point to the copies.</summary>
		private static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map) {
			// Every field down the class chain is copied, private and non-serialized ones
			// included. An instance of a plain serializable class is shared with the original, not
			// copied. Unity's Instantiate copies only serialized fields and gives the clone its
			// own instances of them.
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(dst, Remap(f.GetValue(src), map));
		}

		private static object Remap(object value, Dictionary<Object, Object> map) {
			Object o = value as Object;
			Object mapped;
			if (!ReferenceEquals(o, null) && map.TryGetValue(o, out mapped)) return mapped;
			Array a = value as Array;
			if (a == null) return value;
			Array copy = (Array)a.Clone();
			for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
			return copy;
		}

		private static void Collect(GameObject go, List<GameObject> into) {
			into.Add(go);
			foreach (Transform c in go.transform.children) Collect(c.gameObject, into);
		}

		internal static void Destroy(Object obj, bool immediate) {
			if (obj == null) return;
			Component comp = obj as Component;
			// A component is removed at once and gets no OnDestroy here. Unity removes it after
			// the current frame's updates and calls OnDestroy on a destroyed script.
			if (comp != null) { comp.destroyed = true; comp.gameObject.components.Remove(comp); return; }
			GameObject go = (GameObject)obj;
			List<GameObject> tree = new List<GameObject>();
			Collect(go, tree);
			foreach (GameObject g in tree) g.pendingDestroy = true;
			if (immediate) Remove(go);
			else if (!destroyQueue.Contains(go)) destroyQueue.Add(go);
		}

		/// <summary>The end of the frame: queued objects leave the scene, and their scripts get OnDestroy.</summary>
		internal static void FlushDestroyed() {
			while (destroyQueue.Count > 0) {
				GameObject go = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (!go.destroyed) Remove(go);
			}
		}

		private static void Remove(GameObject go) {
			List<GameObject> tree = new List<GameObject>();
			Collect(go, tree);
			go.transform.SetParentKeepLocal(null);
			foreach (GameObject g in tree) {
				foreach (Component c in g.components.ToArray()) Send(c, "OnDestroy");
				g.destroyed = true;
				g.inScene = false;
				objects.Remove(g);
			}
		}
	}
}

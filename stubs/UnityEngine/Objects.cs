// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

	public class Object
	{
		internal string objName = "";
		internal bool destroyed;
		static int nextId;
		readonly int id = ++nextId;
		public virtual string name { get { return objName; } set { objName = value; } }
		public int GetInstanceID() { return id; }
		internal static bool Alive(Object o) { return !(o is null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool la = Alive(a), lb = Alive(b);
			if (!la || !lb) return la == lb;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : (o is null && !Alive(this)); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, true, position, rotation); }
		public static Object Instantiate(Object original) { return Cloner.Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (Alive(obj)) Host.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.go;
			// Unlike Unity, which accepts only root objects (or components on them) and logs a
			// warning for any other object, this stub marks the root of the target's hierarchy as
			// kept.
			if (Alive(g)) g.transform.root.go.kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool activeFlag = true, inScene, kept;
		readonly Transform tr;
		public int layer;
		public bool isStatic;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			objName = name;
			tr = new Transform();
			Attach(tr);
			Host.Register(this);
		}

		public Transform transform { get { return tr; } }
		/// <summary>
		/// Any string is accepted here, and null becomes Untagged. Unity rejects a tag that is not
		/// defined in its tag manager.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy { get { return activeFlag && (tr.par is null || tr.par.go.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetFlags(new List<GameObject> { this }, value); } }
		public void SetActiveRecursively(bool state) { SetFlags(Tree(), state); }

		void SetFlags(List<GameObject> targets, bool value)
		{
			List<GameObject> tree = Tree();
			List<bool> before = tree.Select(g => g.activeInHierarchy).ToList();
			foreach (GameObject g in targets) g.activeFlag = value;
			Host.ActivityChanged(tree, before);
		}

		internal List<GameObject> Tree()
		{
			List<GameObject> list = new List<GameObject>();
			AddTree(list);
			return list;
		}
		void AddTree(List<GameObject> list)
		{
			list.Add(this);
			foreach (Transform k in tr.kids) k.go.AddTree(list);
		}

		internal void Attach(Component c) { c.go = this; comps.Add(c); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return tr;
			Component c = (Component)Activator.CreateInstance(type, true);
			Serialize(c);
			Attach(c);
			if (inScene && !Host.Building && activeInHierarchy) Host.Wake(c);
			return c;
		}

		// As Unity's serializer does: a script's serialized strings, arrays and lists are never null
		static void Serialize(Component c)
		{
			if (!(c is MonoBehaviour)) return;
			for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
				}
		}

		public T GetComponent<T>()
		{
			foreach (Component c in comps) if (c is T t && !c.destroyed) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() { return comps.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			T t = GetComponent<T>();
			if (t != null) return t;
			foreach (Transform k in tr.kids)
			{
				t = k.go.GetComponentInChildren<T>();
				if (t != null) return t;
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (GameObject g in Tree()) if (includeInactive || g.activeInHierarchy) list.AddRange(g.GetComponents<T>());
			return list.ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in Host.scene)
			{
				if (g.destroyed || g.objName != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
				Transform t = g.tr;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.par;
					ok = !(t is null) && t.go.objName == parts[i];
				}
				if (ok && rooted && !(t.par is null)) ok = false;
				if (ok) return g;
			}
			return null;
		}
		/// <summary>
		/// A tag that no object carries gives an empty array in this stub, while Unity throws for a
		/// tag that is not defined in the tag manager.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.scene.Where(g => !g.destroyed && g.tagName == tag && g.activeInHierarchy).Reverse().ToArray(); }
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public override string name { get { return go?.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public AudioSource audio { get { return go.audio; } }
		public Animation animation { get { return go.animation; } }
		public Camera camera { get { return go.camera; } }
		public Light light { get { return go.light; } }
		public GUIText guiText { get { return go.guiText; } }
		public GUITexture guiTexture { get { return go.guiTexture; } }
		public ParticleEmitter particleEmitter { get { return go.particleEmitter; } }
		internal virtual void CopyFrom(Component src, Cloner c) { }
	}

	public class Behaviour : Component
	{
		internal bool on = true;
		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (awoken && go.inScene && go.activeInHierarchy && !Host.Building) Host.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
		internal override void CopyFrom(Component src, Cloner c) { on = ((Behaviour)src).on; }
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;
	}

	public class Transform : Component
	{
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		internal Transform par;
		internal readonly List<Transform> kids = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = Norm(value); } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 position
		{
			get { return par is null ? lp : par.TransformPoint(lp); }
			set { lp = par is null ? value : par.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return par is null ? lr : Norm(par.rotation * lr); }
			set { lr = Norm(par is null ? value : Quaternion.Inverse(par.rotation) * value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return par is null ? ls : Vector3.Scale(par.lossyScale, ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Transform root { get { Transform t = this; while (!(t.par is null)) t = t.par; return t; } }
		public int childCount { get { return kids.Count; } }
		public Transform GetChild(int index) { return kids[index]; }
		/// <summary>
		/// Only direct children whose name matches exactly are found here. Unity's version also
		/// accepts a slash-separated path to a deeper descendant.
		/// </summary>
		public Transform FindChild(string name) { return kids.FirstOrDefault(k => k.go.objName == name); }

		static Quaternion Norm(Quaternion q)
		{
			float n = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return n < 1e-9f ? Quaternion.identity : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

		public Vector3 TransformPoint(Vector3 p) { Vector3 v = lp + lr * Vector3.Scale(ls, p); return par is null ? v : par.TransformPoint(v); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = par is null ? p : par.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(lr) * (v - lp), ls);
		}
		internal Vector3 TransformVector(Vector3 v) { Vector3 r = lr * Vector3.Scale(ls, v); return par is null ? r : par.TransformVector(r); }
		internal Vector3 InverseTransformVector(Vector3 v)
		{
			Vector3 r = par is null ? v : par.InverseTransformVector(v);
			return Div(Quaternion.Inverse(lr) * r, ls);
		}

		public Transform parent { get { return par; } set { SetParent(value); } }
		internal void SetParent(Transform p)
		{
			if (ReferenceEquals(p, par)) return;
			List<GameObject> tree = go.Tree();
			List<bool> before = tree.Select(g => g.activeInHierarchy).ToList();
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			par?.kids.Remove(this);
			par = p;
			p?.kids.Add(this);
			rotation = wr;
			position = wp;
			ls = p is null ? ws : Div(ws, p.lossyScale);
			Host.ActivityChanged(tree, before);
		}

		public void Translate(Vector3 v) { position += rotation * v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}
		public void LookAt(Transform target) { LookAt(target.position); }
	}
}

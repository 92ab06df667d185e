// Stand-in for the Unity engine: the host loop (Host), messages, cloning, Time and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class GUIRecord
	{
		public string Kind;
		public Rect Rect;
		public string Text;
		public string Texture;
		public string Style;
		public float Alpha = 1;
		static string N(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
		public override string ToString()
		{
			string s = Kind + " [" + N(Rect.x) + " " + N(Rect.y) + " " + N(Rect.width) + " " + N(Rect.height) + "]";
			if (Text != null) s += " \"" + Text + "\"";
			if (Texture != null) s += " texture=" + Texture;
			if (Style != null) s += " style=" + Style;
			if (Alpha < 1) s += " alpha=" + N(Alpha);
			return s;
		}
	}

	public static class Host
	{
		class Scene { public int Index; public string Name; public Action Build; }
		class Routine { public MonoBehaviour Owner; public IEnumerator It; public int Frame; }

		internal static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Scene> scenes = new List<Scene>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static Scene pending;
		static bool pendingAdditive;

		public static List<string> Log = new List<string>();
		public static List<GUIRecord> Screen = new List<GUIRecord>();
		public static bool QuitRequested;
		public static bool Building;
		public static List<GameObject> Objects { get { return scene.Where(g => !g.destroyed).ToList(); } }

		public static void AddScene(int index, string name, Action build)
		{
			scenes.RemoveAll(s => s.Name == name && name != null);
			scenes.Add(new Scene { Index = index, Name = name, Build = build });
		}

		static Scene FindScene(string nameOrIndex)
		{
			Scene s = scenes.FirstOrDefault(x => x.Name == nameOrIndex);
			if (s == null && int.TryParse(nameOrIndex, out int i)) s = scenes.FirstOrDefault(x => x.Index == i && i >= 0);
			return s;
		}
		static Scene FindScene(int index) { return index < 0 ? null : scenes.FirstOrDefault(x => x.Index == index); }

		internal static void RequestLoad(string nameOrIndex, int index, bool additive)
		{
			Scene s = nameOrIndex != null ? FindScene(nameOrIndex) : FindScene(index);
			if (s == null) { Log.Add("Level '" + (nameOrIndex ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings."); return; }
			pending = s;
			pendingAdditive = additive;
		}
		internal static bool LoadPending { get { return pending != null; } }

		public static void Load(string nameOrIndexText)
		{
			Scene s = FindScene(nameOrIndexText);
			if (s == null) throw new ArgumentException("No scene " + nameOrIndexText);
			DoLoad(s, false);
		}
		public static void Load(int index)
		{
			Scene s = FindScene(index);
			if (s == null) throw new ArgumentException("No scene " + index);
			DoLoad(s, false);
		}

		static void DoLoad(Scene s, bool additive)
		{
			pending = null;
			if (!additive)
			{
				foreach (GameObject g in scene.ToList())
					if (!g.destroyed && g.transform.par is null && !g.kept) DestroyNow(g);
				doomed.RemoveAll(d => !Object.Alive(d.Key));
				Application.level = s.Index;
				Application.levelName = s.Name;
			}
			Building = true;
			try { s.Build(); }
			catch (Exception e) { Log.Add("Exception: " + e.Message + " (scene " + s.Name + ")"); }
			finally { Building = false; }
			foreach (GameObject g in scene.ToList())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.comps.ToList())
					if (!c.awoken && !c.destroyed && g.activeInHierarchy) Wake(c);
			}
		}

		public static void Frame()
		{
			Time.time += Time.deltaTime;
			Time.frameCount++;
			Input.BeginFrame();
			foreach (MonoBehaviour b in Live())
			{
				if (b.started || !IsLive(b)) continue;
				b.started = true;
				object r = Call(b, "Start", null);
				if (r is IEnumerator it) StartRoutine(b, it);
			}
			Each("FixedUpdate");
			Physics.Contacts();
			foreach (GameObject g in scene.ToList())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.comps.ToList())
				{
					// Animations advance here, before Update, while Unity evaluates them after
					// Update, so an Update reading IsPlaying sees this frame's step already
					// applied.
					if (c is Animation a && a.enabled) a.Advance(Time.deltaTime);
					else if (c is AudioSource s && s.enabled) s.Advance(Time.deltaTime);
				}
			}
			// LateUpdate is never sent in this stub, while Unity calls it after Update every
			// frame.
			Each("Update");
			foreach (Routine r in routines.ToList())
			{
				if (!Object.Alive(r.Owner) || !r.Owner.go.activeInHierarchy) { routines.Remove(r); continue; }
				if (r.Frame == Time.frameCount) continue;
				if (!Step(r.Owner, r.It)) routines.Remove(r);
			}
			Screen.Clear();
			GUI.color = Color.white;
			// OnGUI is sent once per frame here, while Unity calls it for several events each
			// frame, layout and repaint among them.
			Each("OnGUI");
			foreach (KeyValuePair<Object, float> d in doomed.ToList())
			{
				if (d.Value > Time.time + 1e-4f) continue;
				doomed.Remove(d);
				DestroyNow(d.Key);
			}
			if (pending != null) DoLoad(pending, pendingAdditive);
			Input.EndFrame();
		}
		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static void Reset()
		{
			foreach (GameObject g in scene.ToList()) if (!g.destroyed && g.transform.par is null) DestroyNow(g);
			scene.Clear();
			doomed.Clear();
			routines.Clear();
			pending = null;
			Physics.contacts.Clear();
			Log.Clear();
			Screen.Clear();
			Input.Reset();
			GUI.color = Color.white;
			Time.time = 0;
			Time.frameCount = 0;
			QuitRequested = false;
			Building = false;
			UnityEngine.Screen.SetResolution(1024, 768, false);
		}

		public static void MakePrefab(GameObject root)
		{
			root.transform.parent = null;
			foreach (GameObject g in root.Tree()) { g.inScene = false; scene.Remove(g); }
		}

		public static void MouseDown(Vector3 screenPos) { Input.mousePosition = screenPos; Input.pendingDown = true; Input.held = true; }
		public static void MouseMove(Vector3 screenPos) { Input.mousePosition = screenPos; }
		public static void MouseUp() { Input.held = false; }
		public static void PressButton(string name) { Input.pendingButtons.Add(name); }

		internal static void Register(GameObject g) { g.inScene = true; scene.Add(g); }

		static bool IsLive(Behaviour b) { return !b.destroyed && b.on && b.awoken && b.go.inScene && b.go.activeInHierarchy; }
		static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in scene.ToList())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.comps) if (c is MonoBehaviour m && IsLive(m)) list.Add(m);
			return list;
		}
		static void Each(string method)
		{
			foreach (MonoBehaviour b in Live()) if (b.started && IsLive(b)) Call(b, method, null);
		}

		static void StartRoutine(MonoBehaviour b, IEnumerator it) { if (Step(b, it)) routines.Add(new Routine { Owner = b, It = it, Frame = Time.frameCount }); }
		static bool Step(MonoBehaviour b, IEnumerator it)
		{
			// Each step just calls MoveNext and ignores what the routine yields. A yield of
			// WaitForSeconds or of another coroutine resumes on the next frame, unlike Unity,
			// which waits for it.
			try { return it.MoveNext(); }
			catch (Exception e) { LogException(e, b, "Start"); return false; }
		}

		static MethodInfo Find(Type t, string name, int args)
		{
			string key = t.FullName + "." + name + "/" + args;
			if (methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type x = t; x != null && x != typeof(MonoBehaviour) && m == null; x = x.BaseType)
				m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethodDefinition);
			methods[key] = m;
			return m;
		}

		static object Call(Component c, string name, object arg)
		{
			if (!(c is MonoBehaviour)) return null;
			MethodInfo m = null;
			object[] args = null;
			if (arg != null) { m = Find(c.GetType(), name, 1); args = new[] { arg }; }
			if (m == null) { m = Find(c.GetType(), name, 0); args = null; }
			if (m == null) return null;
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e, c, name); }
			return null;
		}
		static void LogException(Exception e, Component c, string method)
		{
			// As Unity's console: the exception, then where it was thrown
			System.Diagnostics.StackFrame frame = new System.Diagnostics.StackTrace(e).GetFrame(0);
			MethodBase at = frame != null ? frame.GetMethod() : null;
			Log.Add(e.GetType().Name + ": " + e.Message + " (" + c.GetType().Name + "." + method + (at != null ? ", at " + at.DeclaringType.Name + "." + at.Name : "") + ")");
		}

		internal static void Send(Component c, string name) { Call(c, name, null); }
		internal static void SendToObject(GameObject g, string name, object arg)
		{
			if (!Object.Alive(g) || !g.activeInHierarchy) return;
			foreach (Component c in g.comps.ToList()) if (c is MonoBehaviour m && IsLive(m)) Call(m, name, arg);
		}

		internal static void Wake(Component c)
		{
			c.awoken = true;
			Call(c, "Awake", null);
			if (c is Behaviour b && b.on && !c.destroyed && c.go.activeInHierarchy)
			{
				Call(c, "OnEnable", null);
				if (c is AudioSource a && a.playOnAwake && !(a.clip is null)) a.Play();
			}
		}

		internal static void ActivityChanged(List<GameObject> tree, List<bool> before)
		{
			if (Building) return;
			for (int i = 0; i < tree.Count; i++)
			{
				GameObject g = tree[i];
				bool now = g.activeInHierarchy;
				if (now == before[i] || !g.inScene || g.destroyed) continue;
				foreach (Component c in g.comps.ToList())
				{
					if (c.destroyed || g.activeInHierarchy != now) continue;
					if (now)
					{
						if (!c.awoken) Wake(c);
						else if (c is Behaviour b && b.on) Call(c, "OnEnable", null);
					}
					else if (c.awoken && c is Behaviour b && b.on) Call(c, "OnDisable", null);
				}
			}
		}

		internal static void QueueDestroy(Object o, float t) { doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			if (o is GameObject g)
			{
				List<GameObject> tree = g.Tree();
				foreach (GameObject x in tree)
					if (x.inScene && x.activeInHierarchy)
						foreach (Component c in x.comps.ToList())
							if (c.awoken && c is Behaviour b && b.on && !c.destroyed) Call(c, "OnDisable", null);
				foreach (GameObject x in tree)
					foreach (Component c in x.comps.ToList())
						if (c.awoken && !c.destroyed && x.inScene) Call(c, "OnDestroy", null);
				foreach (GameObject x in tree)
				{
					x.destroyed = true;
					foreach (Component c in x.comps) c.destroyed = true;
					scene.Remove(x);
				}
				g.transform.par?.kids.Remove(g.transform);
				g.transform.par = null;
			}
			else if (o is Component c)
			{
				if (c is Transform) return;
				if (c.awoken && c.go.inScene)
				{
					if (c is Behaviour b && b.on && c.go.activeInHierarchy) Call(c, "OnDisable", null);
					Call(c, "OnDestroy", null);
				}
				c.destroyed = true;
				c.go.comps.Remove(c);
			}
			else o.destroyed = true;
		}
	}

	internal sealed class Cloner
	{
		readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

		internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src is null)
			{
				Object copy = (Object)RuntimeHelpersClone(original);
				copy.objName = original.objName + "(Clone)";
				return copy;
			}
			Cloner cl = new Cloner();
			List<GameObject> tree = src.Tree();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			foreach (GameObject g in tree)
			{
				GameObject n = new GameObject(g.objName) { layer = g.layer, isStatic = g.isStatic, tag = g.tag };
				n.activeFlag = g.activeFlag;
				cl.map[g] = n;
				cl.map[g.transform] = n.transform;
				Transform t = n.transform, st = g.transform;
				t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
				if (g != src)
				{
					t.par = (Transform)cl.map[st.par];
					t.par.kids.Add(t);
				}
				foreach (Component c in g.comps)
				{
					if (c is Transform || c.destroyed) continue;
					Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
					n.Attach(nc);
					cl.map[c] = nc;
					pairs.Add(new KeyValuePair<Component, Component>(c, nc));
				}
			}
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				p.Value.CopyFrom(p.Key, cl);
				if (p.Key is MonoBehaviour) cl.CopyFields(p.Key, p.Value, typeof(MonoBehaviour));
			}
			GameObject root = (GameObject)cl.map[src];
			root.objName = src.objName + "(Clone)";
			root.transform.lp = placed ? position : src.transform.position;
			root.transform.lr = placed ? rotation : src.transform.rotation;
			if (!Host.Building)
				foreach (GameObject g in root.Tree())
					foreach (Component c in g.comps.ToList())
						if (!c.awoken && !c.destroyed && g.activeInHierarchy) Host.Wake(c);
			return (Object)cl.map[original];
		}

		static object RuntimeHelpersClone(object o)
		{
			return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
		}

		void CopyFields(object src, object dst, Type stop)
		{
			for (Type t = src.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(dst, Map(f.GetValue(src)));
				}
		}

		internal T Ref<T>(T o) where T : class { return (T)Map(o); }

		internal object Map(object v)
		{
			if (v is null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Map(a.GetValue(i)), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(Map(e));
				return n;
			}
			if (t.IsClass && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute)) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly)
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, typeof(object));
				return n;
			}
			// Any other reference, such as a Dictionary or a class without [Serializable], is
			// shared between original and copy. Unity does not serialize such fields, so its copy
			// keeps the value its constructor set.
			return v;
		}
	}

	public static class Time
	{
		public static float time;
		/// <summary>
		/// Fixed at 1/30 second, while Unity measures the real length of the last frame;
		/// Player.Wait counts on these 30 frames a second.
		/// </summary>
		public static float deltaTime { get { return 1f / 30f; } }
		/// <summary>
		/// FixedUpdate runs exactly once per frame with this step, while Unity runs it zero or more
		/// times a frame at its own fixed step.
		/// </summary>
		public static float fixedDeltaTime { get { return 1f / 30f; } }
		public static int frameCount { get; internal set; }
	}

	public static class Application
	{
		internal static int level = -1;
		internal static string levelName = "";
		public static void LoadLevel(int index) { Host.RequestLoad(null, index, false); }
		public static void LoadLevel(string name) { Host.RequestLoad(name, -1, false); }
		public static void LoadLevelAdditive(string name) { Host.RequestLoad(name, -1, true); }
		public static bool isLoadingLevel { get { return Host.LoadPending; } }
		public static int loadedLevel { get { return level; } }
		public static string loadedLevelName { get { return levelName; } }
		/// <summary>
		/// Only raises a flag that the player's loop and Output check; Unity closes the
		/// application.
		/// </summary>
		public static void Quit() { Host.QuitRequested = true; }
	}
}

// Stand-in for the Unity engine: PlayerPrefs, Screen, SystemInfo, Debug, Resources, Camera and value-holding components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>
		/// Preferences live only in this dictionary for the run, unlike Unity, which keeps them on
		/// disk between runs.
		/// </summary>
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue) { return prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value ?? ""; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { prefs.Remove(key); }
		public static void DeleteAll() { prefs.Clear(); }
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool fullScreen;
		/// <summary>
		/// Always one fixed 1024 x 768 mode here, unlike Unity, which lists the display's supported
		/// modes.
		/// </summary>
		public static Resolution[] resolutions { get { return new[] { new Resolution { width = 1024, height = 768, refreshRate = 60 } }; } }
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.VersionString.Replace("iPhone", "phone"); } }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Log.Add(message == null ? "Null" : message.ToString()); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Resources
	{
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which unloads assets no longer referenced.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public class Camera : Behaviour
	{
		public const float PixelsPerUnit = 64;

		public static Camera main
		{
			get
			{
				foreach (GameObject g in Host.scene)
					if (!g.destroyed && g.tag == "MainCamera" && g.activeInHierarchy)
						foreach (Component c in g.comps) if (c is Camera cam && cam.enabled) return cam;
				return null;
			}
		}

		Vector3 Ground()
		{
			Vector3 p = transform.position, f = transform.forward;
			if (Math.Abs(f.y) > 1e-6f)
			{
				float t = -p.y / f.y;
				if (t > 0) return new Vector3(p.x + f.x * t, 0, p.z + f.z * t);
			}
			return new Vector3(p.x, 0, p.z);
		}

		/// <summary>
		/// A fixed top-down mapping at 64 pixels per unit around where the forward ray meets the
		/// ground, unlike Unity, which uses the camera's projection.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 g = Ground();
			return new Vector3(Screen.width / 2f + (position.x - g.x) * PixelsPerUnit, Screen.height / 2f + (position.z - g.z) * PixelsPerUnit, Vector3.Distance(transform.position, position));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 g = Ground();
			return new Ray(new Vector3(g.x + (position.x - Screen.width / 2f) / PixelsPerUnit, 100, g.z + (position.y - Screen.height / 2f) / PixelsPerUnit), new Vector3(0, -1, 0));
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
		public float range = 10;
		public Color color = Color.white;
		internal override void CopyFrom(Component src, Cloner c) { base.CopyFrom(src, c); Light s = (Light)src; intensity = s.intensity; range = s.range; color = s.color; }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { objName = name }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		/// <summary>
		/// The shader is ignored here, unlike Unity.
		/// </summary>
		public Material(Shader shader) { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		public Material sharedMaterial { get { return material; } set { material = value; } }
		internal override void CopyFrom(Component src, Cloner c) { Renderer s = (Renderer)src; enabled = s.enabled; material = s.material; }
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
		internal override void CopyFrom(Component src, Cloner c) { mesh = ((MeshFilter)src).mesh; }
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public int particleCount { get; private set; }
		public void Emit() { particleCount++; }
		public void Emit(int count) { particleCount += count; }
		// Fast-forwards the emitter: while it emits, ten particles a second
		public void Simulate(float deltaTime) { if (emit) particleCount += Mathf.Max(1, Mathf.RoundToInt(10 * deltaTime)); }
		internal override void CopyFrom(Component src, Cloner c) { ParticleEmitter s = (ParticleEmitter)src; enabled = s.enabled; emit = s.emit; }
	}

}

// Stand-in for the Unity engine: immediate-mode GUI that records each call (the "screen"), textures, GUIText/GUITexture.
namespace UnityEngine
{
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public class GUIStyle
	{
		public string name = "";
		public GUIStyle() { }
		public GUIStyle(string name) { this.name = name; }
		public static implicit operator GUIStyle(string name) { return new GUIStyle(name); }
	}

	public class GUISkin : Object
	{
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin { name = "Default" };
		public static Color color = Color.white;

		static void Record(string kind, Rect r, string text, Texture tex, GUIStyle style)
		{
			Host.Screen.Add(new GUIRecord { Kind = kind, Rect = r, Text = text, Texture = tex is null ? null : tex.name, Style = style?.name, Alpha = color.a });
		}
		/// <summary>
		/// Fires on the frame the mouse goes down inside the rect, with mouse y flipped to GUI
		/// space; Unity's GUI.Button fires on release instead.
		/// </summary>
		static bool Clicked(Rect r)
		{
			return Input.mouseDown && r.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}

		public static void Label(Rect position, string text) { Record("Label", position, text, null, null); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, null, style); }
		public static void Label(Rect position, Texture image) { Record("Label", position, null, image, null); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Record("Label", position, null, image, style); }
		public static bool Button(Rect position, string text) { Record("Button", position, text, null, null); return Clicked(position); }
		public static bool Button(Rect position, string text, GUIStyle style) { Record("Button", position, text, null, style); return Clicked(position); }
		public static bool Button(Rect position, Texture image) { Record("Button", position, null, image, null); return Clicked(position); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { Record("Button", position, null, image, style); return Clicked(position); }
		public static void DrawTexture(Rect position, Texture image) { Record("DrawTexture", position, null, image, null); }
		/// <summary>
		/// Scale mode, blending and aspect are ignored here; every overload records one plain
		/// DrawTexture, whereas Unity draws the image by them.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { DrawTexture(position, image); }
	}

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		public string text = "";
		public Material material;
		internal override void CopyFrom(Component src, Cloner c) { base.CopyFrom(src, c); GUIText s = (GUIText)src; text = s.text; material = s.material; }
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		internal override void CopyFrom(Component src, Cloner c) { base.CopyFrom(src, c); GUITexture s = (GUITexture)src; texture = s.texture; pixelInset = s.pixelInset; color = s.color; }
	}
}

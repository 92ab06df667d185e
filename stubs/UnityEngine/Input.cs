// Stand-in for the Unity engine: Input as fed by the host (mouse, named buttons), no touches.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool held, pendingDown, mouseDown;
		internal static readonly HashSet<string> pendingButtons = new HashSet<string>(), buttons = new HashSet<string>();

		internal static void BeginFrame()
		{
			mouseDown = pendingDown;
			pendingDown = false;
			buttons.Clear();
			buttons.UnionWith(pendingButtons);
			pendingButtons.Clear();
		}
		internal static void EndFrame() { mouseDown = false; buttons.Clear(); }
		internal static void Reset() { EndFrame(); held = pendingDown = false; pendingButtons.Clear(); mousePosition = Vector3.zero; }

		/// <summary>
		/// Only button 0 ever reads as pressed, unlike Unity's right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButton(int button) { return button == 0 && (held || mouseDown); }
		public static bool GetButtonDown(string buttonName) { return buttonName == "Action" ? mouseDown : buttons.Contains(buttonName); }
		public static bool GetButton(string buttonName) { return buttonName == "Action" ? held || mouseDown : buttons.Contains(buttonName); }
		/// <summary>
		/// Fixed at 0 here, unlike Unity, which counts touches.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { return default(Touch); }
	}
}

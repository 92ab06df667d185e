/*
 * Drives the game from text commands: each command becomes input handed to Host (mouse down, move
 * and up, or a queued button) followed by one or more Host.Frame calls. Execute then returns
 * Output, which holds the log lines gathered since the last command and the GUI records of the
 * last frame. Host is static, so every Player works on the same engine state, and the constructor
 * resets it before loading. Mouse positions arrive in GUI pixels with the origin at the top left
 * and are flipped with Screen.height into bottom-left screen space. Inspect, Objects and Set reach
 * objects through FindObject and reflection over public fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

// The host's part: loads a scene, runs the frames on the engine stand-in, turns commands into clicks and
// key presses, and prints what the game logged and drew.
public class Player
{
	public const int FramesPerSecond = 30;

	/// <summary>
	/// Scenes.Register must come before Load so the scene name can be found. Reset drops objects,
	/// log, input and time from any earlier run, and the first Frame runs Start on the loaded
	/// behaviours so the first Output already has a screen.
	/// </summary>
	public Player(string scene)
	{
		Scenes.Register();
		Host.Reset();
		Host.Load(scene);
		Host.Frame();
	}

	// Runs one command line; returns what it printed, or null for Quit.
	public string Execute(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return string.Empty;
		// rest is everything after the command word, inner spaces kept, so "load Main Menu" passes
		// "Main Menu" as one name.
		string rest = line.Trim().Substring(words[0].Length).Trim();
		try
		{
			switch (words[0].ToLowerInvariant())
			{
				// A missing argument makes words[n] throw IndexOutOfRangeException, which the
				// catch below turns into a message.
				case "click": Click(Number(words[1]), Number(words[2])); break;
				case "tile": Tile(Number(words[1]), Number(words[2])); break;
				case "drag": Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4])); break;
				case "press": Press(rest); break;
				case "wait": Wait(Number(words[1])); break;
				case "load": Load(rest); break;
				case "inspect": return Inspect(rest);
				case "objects": return Objects();
				case "set":
					if (words.Length < 4) throw new IndexOutOfRangeException();
					// The last two words are the field and the value and everything between is the
					// name, so "set Dungeon Manager Gold 5" gives name "Dungeon Manager", field
					// "Gold", value "5". With fewer than four words the three parts cannot all be
					// filled.
					Set(string.Join(" ", words, 1, words.Length - 3), words[words.Length - 2], words[words.Length - 1]);
					break;
				case "quit": return null;
				default: return "Unknown command: " + words[0] + " (click X Y, tile X Z, drag X1 Y1 X2 Y2, press BUTTON, wait SECONDS, load SCENE, inspect NAME, objects, set NAME FIELD VALUE, quit)\n";
			}
		}
		catch (IndexOutOfRangeException)
		{
			return "Missing a value: " + line + "\n";
		}
		catch (FormatException)
		{
			return "Not a number: " + line + "\n";
		}
		catch (ArgumentException e)
		{
			// Carries the messages thrown by Tile, Set and Host.Load for an unknown scene.
			return e.Message + "\n";
		}
		// Only commands that break out of the switch reach this line; inspect, objects and quit
		// return earlier.
		return Output();
	}

	static float Number(string word)
	{
		// Invariant culture makes "1.5" parse the same under any system locale.
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	// A left click at GUI pixels (origin top-left)
	public void Click(float x, float y)
	{
		// The y is flipped: on a 768-pixel-high screen, "click 100 50" puts the mouse at (100,
		// 718). Press and release fall in separate frames.
		Host.MouseDown(new Vector3(x, Screen.height - y, 0));
		Host.Frame();
		Host.MouseUp();
		Host.Frame();
	}

	// A click where the camera shows the ground point (x, 0, z)
	public void Tile(float x, float z)
	{
		if (Camera.main == null) throw new ArgumentException("No camera shows the ground in this scene");
		Vector3 point = Camera.main.WorldToScreenPoint(new Vector3(x, 0, z));
		// WorldToScreenPoint has its origin at the bottom left, so subtracting from Screen.height
		// gives GUI pixels, which Click flips back.
		Click(point.x, Screen.height - point.y);
	}

	public void Drag(float x1, float y1, float x2, float y2)
	{
		Host.MouseDown(new Vector3(x1, Screen.height - y1, 0));
		Host.Frame();
		// Ten equal steps with one frame each: a drag from (0,0) to (100,0) moves through x = 10,
		// 20, … 100, so it runs 12 frames in all.
		for (int i = 1; i <= 10; i++)
		{
			Host.MouseMove(new Vector3(x1 + (x2 - x1) * i / 10, Screen.height - (y1 + (y2 - y1) * i / 10), 0));
			Host.Frame();
		}
		Host.MouseUp();
		Host.Frame();
	}

	public void Press(string button)
	{
		Host.PressButton(button);
		Host.Frame();
		Host.Frame();
	}

	public void Wait(float seconds)
	{
		// At 30 frames a second, 0.5 s runs 15 frames. A time that rounds to zero, such as 0.01 s,
		// or a negative time still runs one frame.
		Host.Frames(Mathf.Max(1, Mathf.RoundToInt(seconds * FramesPerSecond)));
	}

	public void Load(string scene)
	{
		Host.Load(scene);
		Host.Frame();
	}

	// Sets a public field of the named object's component that has it, as the inspector does, and runs a frame
	public void Set(string name, string field, string value)
	{
		GameObject go = FindObject(name);
		if (go == null) throw new ArgumentException("No object named " + name);
		// The first component, in GetComponents order, that has the public field takes the value;
		// no later component is touched. Enums parse case-insensitively. Other types go through
		// Convert.ChangeType, so a type it cannot build, such as Vector3, ends in the
		// ArgumentException below.
		foreach (Component component in go.GetComponents<Component>())
		{
			FieldInfo info = component.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance);
			if (info == null) continue;
			object converted;
			try
			{
				converted = info.FieldType.IsEnum ? Enum.Parse(info.FieldType, value, true) : Convert.ChangeType(value, info.FieldType, CultureInfo.InvariantCulture);
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
			{
				throw new ArgumentException(value + " does not fit " + field + " (" + info.FieldType.Name + ")");
			}
			info.SetValue(component, converted);
			// One frame after the change, so the Output that follows shows its effect.
			Host.Frame();
			return;
		}
		throw new ArgumentException("No component of " + name + " has a public field " + field);
	}

	// The log lines since the last command, then the last frame's screen
	public string Output()
	{
		StringBuilder text = new StringBuilder();
		foreach (string line in Host.Log) text.Append("log: ").Append(line).Append('\n');
		// Cleared after reading, so each Output shows only the lines logged since the last one.
		// After a quit request the screen is left out.
		Host.Log.Clear();
		if (Host.QuitRequested) return text.Append("(quit)\n").ToString();
		text.Append("screen of ").Append(Application.loadedLevelName).Append(":\n");
		foreach (GUIRecord record in Host.Screen) text.Append("  ").Append(record).Append('\n');
		return text.ToString();
	}

	public static GameObject FindObject(string name)
	{
		// When Find fails, the name is matched against the full path of every object in
		// Host.Objects. "Rooms/Room 1" matches "Dungeon/Rooms/Room 1", and the leading "/" stops a
		// part-name such as "oom 1" from matching.
		GameObject found = GameObject.Find(name);
		if (found != null) return found;
		foreach (GameObject go in Host.Objects)
		{
			string path = Path(go);
			if (path == name || path.EndsWith("/" + name)) return go;
		}
		return null;
	}

	// The public fields of an object's components, as an inspector shows them
	public string Inspect(string name)
	{
		GameObject go = FindObject(name);
		if (go == null) return "No object named " + name + "\n";
		StringBuilder text = new StringBuilder();
		text.Append(Path(go)).Append(go.active ? "" : " (inactive)").Append(" tag=").Append(go.tag).Append(" layer=").Append(go.layer)
			.Append(" position=").Append(go.transform.position).Append(" rotation=").Append(go.transform.eulerAngles).Append('\n');
		foreach (Component component in go.GetComponents<Component>())
		{
			if (component is Transform) continue;
			Type type = component.GetType();
			text.Append("  ").Append(type.Name).Append('\n');
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				text.Append("    ").Append(field.Name).Append(" = ").Append(Show(field.GetValue(component))).Append('\n');
			}
			// Properties are listed only for engine types. The walk up the base types stops before
			// Component and Behaviour, so their members, enabled among them, are not shown. A
			// getter that throws is skipped.
			if (type.Namespace != "UnityEngine") continue;
			for (Type t = type; t != typeof(Component) && t != typeof(Behaviour) && t != null; t = t.BaseType)
			{
				foreach (PropertyInfo property in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					if (property.GetIndexParameters().Length > 0 || !property.CanRead) continue;
					object value;
					try { value = property.GetValue(component); }
					catch (Exception) { continue; }
					text.Append("    ").Append(property.Name).Append(" = ").Append(Show(value)).Append('\n');
				}
			}
		}
		return text.ToString();
	}

	static string Show(object value)
	{
		// Material is tested before the general Object case so that its color shows. A destroyed
		// engine object tests false and prints "null". string is tested before IEnumerable because
		// a string is also enumerable.
		if (value is Material material && material) return "\"" + material.name + "\" color=" + material.color;
		if (value is UnityEngine.Object unityObject) return unityObject ? "\"" + unityObject.name + "\"" : "null";
		if (value == null) return "null";
		if (value is string s) return "\"" + s + "\"";
		if (value is IEnumerable list)
		{
			List<string> items = new List<string>();
			foreach (object item in list) items.Add(Show(item));
			return "[" + string.Join(", ", items) + "]";
		}
		if (value is float f) return f.ToString(CultureInfo.InvariantCulture);
		if (value is LayerMask mask) return mask.value.ToString();
		return value.ToString();
	}

	static string Path(GameObject go)
	{
		string path = go.name;
		// The path is built upward through the parents, so "Room 1" under "Rooms" under "Dungeon"
		// gives "Dungeon/Rooms/Room 1".
		for (Transform parent = go.transform.parent; parent != null; parent = parent.parent) path = parent.name + "/" + path;
		return path;
	}

	// The active objects and where they stand
	public string Objects()
	{
		StringBuilder text = new StringBuilder();
		foreach (GameObject go in Host.Objects)
		{
			if (go.active) text.Append(Path(go)).Append(' ').Append(go.transform.position).Append('\n');
		}
		return text.ToString();
	}
}

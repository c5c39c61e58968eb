/*
 * Drives the game from text. Start resets the engine, routes its log and level loads through Load,
 * and builds level 0; Run or Execute then feed commands one line at a time. Each command either
 * changes the held buttons and axes in Input or runs Engine.Frame, so input only has an effect
 * once frames run. Show and Board read live state back out: Field finds a member by reflection and
 * Format prints it, while Board draws the World_Status grid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

// Unity's part: starts the game at level 0, runs its frames, and feeds it the player's input, one command a line.
public static class Host {
	public static TextWriter Out = Console.Out;

	public static void Start(TextWriter output) {
		Out = output;
		Engine.Reset();
		Engine.Log = output;
		// Levels loaded by the scripts arrive here at the end of a frame, so every load prints
		// "level N" before it builds, and the tests' Loaded looks for that line.
		Engine.LevelBuilder = Load;
		CharacterController.Ground = Levels.Grounded;
		Load(0);
	}

	static void Load(object level) {
		Out.WriteLine("level " + level);
		Levels.Build(level);
	}

	public static void Run(TextReader input) {
		string line;
		while ((line = input.ReadLine()) != null)
			Execute(line);
	}

	// Runs one command.
	public static void Execute(string line) {
		// Text after '#' is dropped, and runs of spaces or tabs split the words, so blank and
		// comment-only lines do nothing.
		string[] words = line.Split('#')[0].Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		switch (words[0]) {
			// The game runs 50 frames a second at 0.02 s each, so "wait 0.28" rounds to 14 frames.
			case "wait": Frames((int)Math.Round(Number(words[1]) * 50)); break;
			case "hold": Input.Set(words[1], true); break;
			case "release": Input.Set(words[1], false); break;
			case "tap": Tap(words[1]); break;
			case "axis": Input.SetAxis(words[1], Number(words[2])); break;
			case "key": Tap("key " + words[1]); break;
			case "click":
				// Coordinates are fractions of the screen, so "click 0.5 0.5" lands at its centre.
				Input.mousePosition = new Vector3(Number(words[1]) * Screen.width, Number(words[2]) * Screen.height, 0);
				Tap("mouse 0");
				break;
			case "touch": Engine.Trigger(GameObject.Find(words[1]), GameObject.Find("hand").GetComponent<Collider>()); break;
			case "show": Out.WriteLine(words[1] + " = " + Show(words[1])); break;
			case "board": Board(); break;
			default: Out.WriteLine("unknown command: " + line); break;
		}
	}

	static float Number(string word) {
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	// Down for a frame, then up for a frame.
	static void Tap(string button) {
		Input.Set(button, true);
		Frames(1);
		Input.Set(button, false);
		Frames(1);
	}

	public static void Frames(int count) {
		for (int i = 0; i < count; i++)
			Engine.Frame();
	}

	// That field or property of the live component (public or not), or a static one of that type.
	public static object Field(string path) {
		string[] parts = path.Split('.');
		Component c = Engine.Find(parts[0]);
		// Without a live component, the name is tried first as a UnityEngine type and then as a
		// type in the Qube assembly, and only static members can then be read.
		Type type = c != null ? c.GetType() : Type.GetType("UnityEngine." + parts[0] + ", UnityEngine") ?? Type.GetType(parts[0] + ", Qube");
		BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
		for (Type t = type; t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(parts[1], flags);
			if (f != null && (c != null || f.IsStatic)) return f.GetValue(c);
			PropertyInfo p = t.GetProperty(parts[1], flags);
			if (p != null && (c != null || p.GetMethod.IsStatic)) return p.GetValue(c);
		}
		// This returns a string, not null, so show prints "no" followed by the path.
		return "no " + path;
	}

	static string Show(string path) {
		return Format(Field(path));
	}

	static string Format(object value) {
		if (value is Array items) {
			List<string> shown = new List<string>();
			foreach (object item in items) shown.Add(Format(item));
			return "[" + string.Join(", ", shown) + "]";
		}
		// A destroyed Unity object compares false, so it also prints as null.
		if (value is UnityEngine.Object o && !o) return "null";
		return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	// The qube stage, a line a row: the qube (Normal, Advantage, Forbidden) or the Player, then the panel.
	static void Board() {
		World_Status w = (World_Status)Engine.Find("World_Status");
		if (w == null) {
			Out.WriteLine("no board");
			return;
		}
		Vec2Int player = w.GetPlayerCell();
		for (int z = 0; z < w.Z_Size; z++) {
			string row = z.ToString("D2");
			for (int x = 0; x < w.X_Size; x++) {
				char qube = (player.x == x && player.y == z) ? 'P' : '.';
				if (w.Qubes != null)
					foreach (Qube_Status q in w.Qubes)
						if (q && !q.Falling && q.CurrentPosition.x == x && q.CurrentPosition.y == z) qube = "NAF"[q.Type];
				// Each cell adds a space, the qube letter and a character picked by the panel
				// state's number.
				row += " " + qube + ".rdmx"[(int)w.Panels.States[z, x]];
			}
			Out.WriteLine(row);
		}
	}
}

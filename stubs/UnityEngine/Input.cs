// Stand-in for Unity's Input: the keyboard, pad and mouse, fed by the host. Unity is not on these machines.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { Escape }

	public static class Input {
		static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static bool reset;
		public static Vector3 mousePosition;

		// The host's part: what is held now. Keys and mouse buttons are held under "key NAME" and "mouse N".
		public static void Set(string button, bool down) {
			if (down) held.Add(button);
			else held.Remove(button);
		}
		public static void SetAxis(string axis, float value) {
			axes[axis] = value;
		}
		internal static void Clear() {
			held.Clear();
			before.Clear();
			axes.Clear();
			reset = false;
		}
		internal static void EndFrame() {
			before = new HashSet<string>(held);
			reset = false;
		}

		static bool Held(string name) {
			return !reset && held.Contains(name);
		}
		static bool Down(string name) {
			return Held(name) && !before.Contains(name);
		}

		public static bool GetButton(string buttonName) {
			return Held(buttonName);
		}
		public static float GetAxis(string axisName) {
			float v;
			// An axis that was never set reads 0 here. Unity throws for an axis that is not
			// defined in its input settings.
			return !reset && axes.TryGetValue(axisName, out v) ? v : 0;
		}
		public static bool GetKeyDown(KeyCode key) {
			return Down("key " + key);
		}
		public static bool GetMouseButton(int button) {
			return Held("mouse " + button);
		}
		public static bool GetMouseButtonDown(int button) {
			return Down("mouse " + button);
		}
		public static bool anyKeyDown {
			get {
				foreach (string name in held)
					if (Down(name)) return true;
				return false;
			}
		}
		// Until the end of this frame, every axis and button reads as released.
		public static void ResetInputAxes() {
			reset = true;
		}
	}
}

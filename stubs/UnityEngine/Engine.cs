// Stand-in for Unity's player loop, Application, Time and coroutines: Unity is not on these machines.
// The host (the example) builds each level with Engine.Build and runs it with Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<MonoBehaviour> collecting;
		static List<Coroutine> routines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static object levelToLoad;

		// The host's part: it builds the level it is handed, and learns where the scripts' print and errors go.
		public static Action<object> LevelBuilder;
		public static TextWriter Log = Console.Out;

		public static void Reset() {
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			destroys.Clear();
			levelToLoad = null;
			Time.timeScale = 1;
			Time.time = 0;
			Random.Seed();
			RenderSettings.skybox = null;
			Input.Clear();
		}

		// Builds objects as a scene holds them: every Awake comes once all are built and wired.
		public static void Build(Action build) {
			List<MonoBehaviour> outer = collecting;
			collecting = new List<MonoBehaviour>();
			build();
			List<MonoBehaviour> built = collecting;
			collecting = outer;
			foreach (MonoBehaviour b in built) Awake(b);
		}

		public static void MakePrefab(GameObject g) {
			g.prefab = true;
		}

		internal static void Added(Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			if (collecting != null) collecting.Add(b);
			else Awake(b);
		}

		static void Awake(MonoBehaviour b) {
			if (b.awoken || !b.gameObject.InScene) return;
			b.awoken = true;
			behaviours.Add(b);
			Send(b, "Awake");
		}

		internal static Object Clone(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			Build(() => {
				GameObject copy = CloneTree(source, null, map);
				foreach (Object o in map.Values)
					if (o is Component && !(o is Transform)) Remap(o, map);
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			});
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.position = source.transform.position;
			copy.transform.rotation = source.transform.rotation;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.SetParent(parent);
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				Component k = c.Copy();
				if (k is MonoBehaviour b) b.awoken = b.started = false;
				map[c] = k;
				copy.Attach(k);
			}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		// References into the original now point into the clone, as Unity's Instantiate does.
		static void Remap(Object o, Dictionary<Object, Object> map) {
			for (Type t = o.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(o);
					if (v is Object r && map.TryGetValue(r, out Object mapped)) f.SetValue(o, mapped);
					else if (v is Object[] array) {
						Object[] copy = (Object[])array.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy[i] is Object e && map.TryGetValue(e, out Object m)) copy[i] = m;
						f.SetValue(o, copy);
					}
				}
			}
		}

		internal static void Destroy(Object obj, float t) {
			if (obj) destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void DestroyNow(Object obj) {
			if (!obj) return;
			if (obj is GameObject g) {
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in g.components.ToArray())
					if (!(c is Transform)) DestroyNow(c);
				g.transform.SetParent(null);
				g.destroyed = g.transform.destroyed = true;
				objects.Remove(g);
				return;
			}
			Component component = (Component)obj;
			if (component is Transform) {
				DestroyNow(component.gameObject);
				return;
			}
			if (component is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
			component.destroyed = true;
			component.gameObject.components.Remove(component);
			behaviours.Remove(component as MonoBehaviour);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine c = new Coroutine(owner, routine);
			c.Step();
			if (!c.done) routines.Add(c);
			return c;
		}

		internal static void LoadLevel(object level) {
			levelToLoad = level;
		}

		// One frame, in Unity's order.
		public static void Frame() {
			Time.time += Time.deltaTime;
			Coroutine[] running = routines.ToArray();
			List<MonoBehaviour> pending = behaviours.FindAll(b => !b.started);
			foreach (MonoBehaviour b in pending) b.started = true;
			foreach (MonoBehaviour b in pending) if (b) Send(b, "Main");
			foreach (MonoBehaviour b in pending) if (b) Send(b, "Start");
			// FixedUpdate runs once per frame here while time flows, unlike Unity, which runs it
			// on its own fixed step anywhere from zero to several times a frame.
			if (Time.timeScale > 0) SendAll("FixedUpdate");
			SendAll("Update");
			foreach (Coroutine c in running) {
				if (!c.owner) c.done = true;
				else if (Time.time >= c.resumeAt - 0.0001f) c.Step();
			}
			routines.RemoveAll(c => c.done);
			SendAll("LateUpdate");
			foreach (KeyValuePair<Object, float> d in destroys.ToArray()) {
				if (d.Value > Time.time + 0.0001f) continue;
				destroys.Remove(d);
				DestroyNow(d.Key);
			}
			Input.EndFrame();
			if (levelToLoad == null) return;
			object level = levelToLoad;
			levelToLoad = null;
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null && !g.kept) DestroyNow(g);
			destroys.RemoveAll(d => !d.Key);
			LevelBuilder(level);
		}

		// The host's physics: something entered a trigger.
		public static void Trigger(GameObject target, Collider other) {
			foreach (Component c in target.components.ToArray())
				if (c is MonoBehaviour b && b.awoken) Send(b, "OnTriggerEnter", other);
		}

		public static Component Find(string typeName) {
			foreach (GameObject g in objects)
				if (g.InScene && g.GetComponent(typeName) is Component c) return c;
			return null;
		}

		static void SendAll(string message) {
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b && b.started && b.enabled) Send(b, message);
		}

		static void Send(MonoBehaviour b, string message, Collider other = null) {
			MethodInfo m = FindMethod(b.GetType(), message, other == null ? Type.EmptyTypes : new Type[] { typeof(Collider) });
			if (m == null) return;
			try {
				m.Invoke(b, other == null ? null : new object[] { other });
			} catch (TargetInvocationException e) {
				Report(e.InnerException);
			}
		}

		internal static void Report(Exception e) {
			Log.WriteLine("error: " + e);
		}

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		// Messages are found by name, public or not, as Unity finds them.
		internal static MethodInfo FindMethod(Type type, string name, Type[] types) {
			string key = type.FullName + "." + name + types.Length;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
			return methods[key] = found;
		}
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		IEnumerator routine;
		internal float resumeAt;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}

		internal void Step() {
			try {
				done = !routine.MoveNext();
			} catch (Exception e) {
				done = true;
				Engine.Report(e);
				return;
			}
			// Only WaitForSeconds delays a step here; any other yielded value, a Coroutine
			// included, resumes next frame, unlike Unity, which waits for a yielded Coroutine to
			// finish.
			if (!done && routine.Current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
		}
	}

	public sealed class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public static class Application {
		public static void LoadLevel(int index) {
			Engine.LoadLevel(index);
		}
		public static void LoadLevel(string name) {
			Engine.LoadLevel(name);
		}
	}

	public static class Time {
		public static float timeScale = 1;
		public static float time;
		public static float deltaTime {
			// This is a fixed 0.02 s scaled by timeScale, so 50 frames make one second, unlike
			// Unity, where deltaTime follows the real length of each frame.
			get { return 0.02f * timeScale; }
		}
	}
}

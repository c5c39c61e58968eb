// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform):
// Unity is not on these machines. Only what the game's scripts and the example call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		static bool IsNull(Object o) {
			return ReferenceEquals(o, null) || o.destroyed;
		}
		public static bool operator ==(Object a, Object b) {
			return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}
		public static implicit operator bool(Object o) {
			return !IsNull(o);
		}
		public override bool Equals(object o) {
			return o is Object other ? this == other : ReferenceEquals(o, null) && IsNull(this);
		}
		public override int GetHashCode() {
			return base.GetHashCode();
		}
		public override string ToString() {
			// Gives the bare name here, unlike Unity, which adds the type in brackets, as "Cube
			// (UnityEngine.GameObject)".
			return name;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Engine.Clone(original, position, rotation);
		}
		public static void Destroy(Object obj) {
			Destroy(obj, 0);
		}
		public static void Destroy(Object obj, float t) {
			Engine.Destroy(obj, t);
		}
		public static void DontDestroyOnLoad(Object target) {
			GameObject g = target as GameObject ?? ((Component)target).gameObject;
			// Any object is kept here by marking the root of its hierarchy, unlike Unity, which
			// honours this only for root objects and warns otherwise.
			g.transform.Root().gameObject.kept = true;
		}
	}

	public sealed class GameObject : Object {
		/// <summary>
		/// Any string is taken as a tag here, unlike Unity, which throws when the tag is not
		/// defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool kept, prefab;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		// Outside every scene, as a prefab is: no messages until it is instantiated.
		internal bool InScene {
			get { return !destroyed && !prefab && (transform.parent == null || transform.parent.gameObject.InScene); }
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			Attach(c);
			return c;
		}
		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
		}

		public Component GetComponent(Type type) {
			return components.Find(c => !c.destroyed && type.IsInstanceOfType(c));
		}
		public T GetComponent<T>() where T : class {
			return GetComponent(typeof(T)) as T;
		}
		public Component GetComponent(string type) {
			return components.Find(c => !c.destroyed && c.GetType().Name == type);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public static GameObject FindWithTag(string tag) {
			return Engine.objects.Find(g => g.InScene && g.tag == tag);
		}
		public static GameObject Find(string name) {
			return Engine.objects.Find(g => g.InScene && g.name == name);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Animation animation { get { return gameObject.animation; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }

		public Component GetComponent(Type type) {
			return gameObject.GetComponent(type);
		}
		public T GetComponent<T>() where T : class {
			return gameObject.GetComponent<T>();
		}
		public Component GetComponent(string type) {
			return gameObject.GetComponent(type);
		}

		// A copy for Instantiate; parts that own a value of their own (a material) copy it here.
		internal virtual Component Copy() {
			return (Component)MemberwiseClone();
		}
		public override string ToString() {
			return gameObject.name;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public static void print(object message) {
			Engine.Log.WriteLine(message);
		}
		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(this, routine);
		}
		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), methodName, Type.EmptyTypes).Invoke(this, null));
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) {
			return StartCoroutine(routine);
		}
	}

	public class Transform : Component, IEnumerable {
		Vector3 pos;
		/// <summary>
		/// Changing rotation here moves and turns no child, unlike Unity, where children follow
		/// their parent's rotation. Only position changes reach the children.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		public Transform parent;
		internal List<Transform> children = new List<Transform>();

		// Children keep their offset when their parent moves.
		public Vector3 position {
			get { return pos; }
			set {
				Vector3 delta = value - pos;
				pos = value;
				foreach (Transform child in children)
					child.position += delta;
			}
		}
		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public void SetParent(Transform p) {
			if (parent != null) parent.children.Remove(this);
			parent = p;
			if (p != null) p.children.Add(this);
		}
		internal Transform Root() {
			return parent == null ? this : parent.Root();
		}
		public IEnumerator GetEnumerator() {
			return new List<Transform>(children).GetEnumerator();
		}

		public override string ToString() {
			return gameObject.name + " at " + position + " turned " + eulerAngles;
		}
		public void Rotate(Vector3 eulers) {
			rotation = rotation * Quaternion.Euler(eulers);
		}
		public void Translate(Vector3 translation) {
			position += rotation * translation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}
}

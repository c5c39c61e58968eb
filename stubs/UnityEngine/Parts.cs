// Stand-in for Unity's components and assets (renderer, material, GUI texture, audio, animation,
// character controller, colliders): Unity is not on these machines. They keep what is set; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Texture : Object {
		public int width = 256, height = 64;
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class TextAsset : Object {
		public string text;

		public TextAsset(string text) {
			this.text = text;
		}
	}

	public class AudioClip : Object {
	}

	public class Material : Object {
		public Dictionary<string, object> values = new Dictionary<string, object>();

		public void SetTexture(string property, Texture texture) { values[property] = texture; }
		public void SetTextureScale(string property, Vector2 scale) { values[property + " scale"] = scale; }
		public void SetColor(string property, Color color) { values[property] = color; }
		public void SetMatrix(string property, Matrix4x4 matrix) { values[property] = matrix; }
		public override string ToString() {
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, object> v in values) parts.Add(v.Key + "=" + v.Value);
			return name + " {" + string.Join(", ", parts) + "}";
		}
	}

	public class Renderer : Component {
		public Material material = new Material();

		internal override Component Copy() {
			Renderer r = (Renderer)base.Copy();
			r.material = new Material { name = material.name, values = new Dictionary<string, object>(material.values) };
			return r;
		}
	}

	public class GUITexture : Behaviour {
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture;
		public Rect pixelInset;

		public override string ToString() {
			string at = pixelInset.x != 0 || pixelInset.y != 0 ? " at " + pixelInset.x + "," + pixelInset.y : "";
			return gameObject.name + "(" + (enabled ? "shown " : "hidden ") + texture + at + ")";
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool loop, isPlaying;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AnimationState {
		public int layer;
		public float speed = 1;
	}

	public class Animation : Behaviour {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string playing;

		public AnimationState this[string name] {
			get {
				if (!states.ContainsKey(name)) states[name] = new AnimationState();
				return states[name];
			}
		}
		public void Play(string animation) { playing = animation; }
		/// <summary>
		/// This switches at once and ignores fadeLength, unlike Unity, which fades over that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { playing = animation; }
		/// <summary>
		/// This does nothing here, unlike Unity, which blends the animation's weight toward
		/// targetWeight.
		/// </summary>
		public void Blend(string animation, float targetWeight, float fadeLength) { }
		public void Stop() { playing = null; }
	}

	public class Collider : Component {
	}

	public class Rigidbody : Component {
		public bool isKinematic;
	}

	// Move moves; whether it stands on the ground, the host's physics says.
	public class CharacterController : Collider {
		public static Func<CharacterController, bool> Ground = c => true;

		public bool isGrounded { get { return Ground(this); } }
		/// <summary>
		/// This moves by the whole motion and passes through everything, unlike Unity's
		/// CharacterController, which stops at colliders.
		/// </summary>
		public void Move(Vector3 motion) { transform.position += motion; }
	}

	public static class RenderSettings {
		public static Color fogColor;
		public static Material skybox;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}
}

namespace UnityScript.Lang {
	// Stand-in for UnityScript's Array: a list of objects.
	public class Array {
		List<object> items;

		public Array(params object[] values) {
			items = new List<object>(values);
		}
		public int length { get { return items.Count; } }
		public object this[int index] { get { return items[index]; } }
		public void RemoveAt(int index) { items.RemoveAt(index); }
		public void Clear() { items.Clear(); }
		public void Push(object value) { items.Add(value); }
		public override string ToString() { return string.Join(",", items); }
	}
}

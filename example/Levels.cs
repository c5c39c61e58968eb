/*
 * Builds each level's scene in code. Build resets the shared floor, then picks one builder inside
 * Engine.Build. Each builder makes GameObjects with their scripts and links the references those
 * scripts need. It then calls Blanks on a component, which fills only fields still empty.
 * QubeStage is the only builder that sets floor, which Grounded reads.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// The scenes' part that Unity's editor holds: each level's objects, with the inspector fields the scripts read.
// Art and sound are blank placeholders named after their fields.
public static class Levels {
	static Transform floor;

	public static void Build(object level) {
		// Cleared first so that a level without a floor leaves Grounded always true instead of
		// keeping the last stage's floor.
		floor = null;
		Engine.Build(() => {
			// A string other than "Stage" gives the title. An int picks 0 for the title, 10 for
			// the ending, 11 for the bad end and any other number for the qube stage. Any other
			// value fails at the int cast.
			if (level is string name) {
				if (name == "Stage") TouchStage();
				else Title();
			} else if ((int)level == 0) Title();
			else if ((int)level == 10) Ending();
			else if ((int)level == 11) BadEnd();
			else QubeStage();
		});
	}

	// The host's physics: the character stands while it is over the stage's floor, and anywhere where there is none.
	public static bool Grounded(CharacterController c) {
		if (floor == null) return true;
		Vector3 p = c.transform.position;
		// Worked: a floor at (0, 150, 0) with scale 1 covers x and z from -5 to 5. So (4, 151, -5)
		// stands, while (6, 151, 0) and (4, 149, 0) do not.
		return Mathf.Abs(p.x - floor.position.x) <= 5 * floor.localScale.x
			&& Mathf.Abs(p.z - floor.position.z) <= 5 * floor.localScale.z
			&& p.y >= floor.position.y;
	}

	static void Title() {
		Title title = Make<Title>("Title");
		title.gameObject.AddComponent<AudioSource>();
		GameObject user = Prefab("pr_UserData");
		user.tag = "UserData";
		user.AddComponent<UserData>();
		title.pr_UserData = user;
		Blanks(title);
		// Comes after Blanks, which fills g_Screen if it was still empty.
		title.g_Screen.enabled = false;
	}

	static void QubeStage() {
		World_Status world = Make<World_Status>("World");
		world.gameObject.tag = "GameWorld";
		Blanks(world.gameObject.AddComponent<World_Render>());
		world.gameObject.AddComponent<Panel_Status>();
		world.gameObject.AddComponent<Qube_Walls>();
		Blanks(world.gameObject.AddComponent<Effect_System>());
		World_Stage stage = world.gameObject.AddComponent<World_Stage>();
		// Slot i reads Stages/stage(i+1).txt under the program's base directory. For example, slot
		// 0 reads stage1.txt and is named "stage1". A missing file makes ReadAllText throw.
		for (int i = 0; i < stage.Stages.Length; i++)
			stage.Stages[i] = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Stages", "stage" + (i + 1) + ".txt"))) { name = "stage" + (i + 1) };

		Widget_Controller player = Make<Widget_Controller>("Player");
		player.gameObject.AddComponent<CharacterController>();
		player.gameObject.AddComponent<Animation>();
		player.gameObject.AddComponent<Widget_Status>();
		player.World = world.transform;
		world.CharaEntity = player.transform;

		Widget_Camera camera = Make<Widget_Camera>("Main Camera");
		camera.gameObject.tag = "MainCamera";
		camera.target = player.transform;

		World_Sound sound = Make<World_Sound>("Sound");
		Blanks(sound);
		world.SoundObject = sound.transform;

		GameObject qube = Prefab("pr_Qube");
		qube.AddComponent<Renderer>();
		qube.AddComponent<Qube_Status>();
		world.pr_Qube = qube.transform;
		// Runs after pr_Qube, CharaEntity and SoundObject are set, so those keep the real objects
		// and only the rest become placeholders.
		Blanks(world);
		// Floor_Mirroring, filled by Blanks if empty, is raised to height 150 and becomes the
		// floor that Grounded checks.
		world.Floor_Mirroring.position = new Vector3(0, 150, 0);
		floor = world.Floor_Mirroring;
	}

	static void Ending() {
		Widget_Ending ending = Make<Widget_Ending>("Cirno");
		ending.gameObject.AddComponent<CharacterController>();
		ending.gameObject.AddComponent<Animation>();
		Blanks(ending);
		foreach (GUITexture g in ending.endGUI) g.enabled = false;
		ending.youriq.enabled = false;
		foreach (GUITexture g in ending.iqnum) g.enabled = false;
	}

	static void BadEnd() {
		Blanks(Make<Widget_BadEnd>("BadEnd"));
	}

	static void TouchStage() {
		World world = Make<World>("World");
		Blanks(world.gameObject.AddComponent<World_Sound>());
		world.gameObject.AddComponent<Panel>();
		Blanks(world.gameObject.AddComponent<QCam>());

		Ex_Event events = Make<Ex_Event>("Ex_Event");
		events.pr_World = world.gameObject;
		events.CatwalkDummy = new GameObject("Catwalk");
		events.CatwalkDummy.AddComponent<Rigidbody>().isKinematic = true;
		events.Explosion = Prefab("pr_Explosion");
		events.Explosion.AddComponent<Explosion>();

		Information info = Make<Information>("UI");
		info.gameObject.AddComponent<GUITexture>();
		Blanks(info);
		for (int stage = 1; stage <= 11; stage++) {
			Clear goal = Make<Clear>("Goal" + stage);
			goal.pr_World = world.gameObject;
			goal.pr_UI = info.gameObject;
		}
		RenderSettings.skybox = new Material { name = "skybox" };
		// Named "hand" because Panel turns on only when a collider of that name enters it.
		new GameObject("hand").AddComponent<Collider>();
	}

	static T Make<T>(string name) where T : Component {
		return new GameObject(name).AddComponent<T>();
	}

	static GameObject Prefab(string name) {
		GameObject g = new GameObject(name);
		Engine.MakePrefab(g);
		return g;
	}

	// Every art, sound or object field still empty gets a blank placeholder named after it; "pr_" ones are prefabs.
	static void Blanks(Component c) {
		// Only public instance fields are looked at, and an array field counts by its element
		// type. Worked: Information's tx_Info, a Texture2D[14] of nulls, gets textures named
		// "tx_Info[0]" to "tx_Info[13]".
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type type = f.FieldType.IsSZArray ? f.FieldType.GetElementType() : f.FieldType;
			if (type != typeof(Texture) && type != typeof(Texture2D) && type != typeof(AudioClip) && type != typeof(GUITexture)
				&& type != typeof(GameObject) && type != typeof(Transform)) continue;
			if (f.FieldType.IsSZArray) {
				// The array itself must already exist. Only its null slots are filled, and slots
				// already set are kept.
				Array items = (Array)f.GetValue(c);
				for (int i = 0; i < items.Length; i++)
					if (items.GetValue(i) == null) items.SetValue(Blank(type, f.Name + "[" + i + "]"), i);
			} else if (f.GetValue(c) == null) f.SetValue(c, Blank(type, f.Name));
		}
	}

	static object Blank(Type type, string name) {
		if (type == typeof(AudioClip)) return new AudioClip { name = name };
		if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(256, 64) { name = name };
		GameObject g = name.StartsWith("pr_") ? Prefab(name) : new GameObject(name);
		if (type == typeof(GUITexture)) return g.AddComponent<GUITexture>();
		// Any other object field gets a Renderer, an AudioSource and a child "mesh" with its own
		// Renderer. It is returned as its Transform or as the GameObject, to match the field's
		// type.
		g.AddComponent<Renderer>();
		g.AddComponent<AudioSource>();
		new GameObject("mesh").AddComponent<Renderer>().transform.SetParent(g.transform);
		return type == typeof(Transform) ? (object)g.transform : g;
	}
}

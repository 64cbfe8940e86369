// The start: plays the engine's part. It builds scene 0 with the scripts of src/, then runs frames of
// 1/50 s and turns the typed commands (one a line, from standard input or the file named) into input.
using System.IO;
using System.Linq;
using UnityEngine;
using static System.Console;

public static class Program {

	/// <summary>
	/// Build must be stored in Engine.level0 before LoadLevel(0), since LoadLevel quits the current
	/// scene and then invokes level0. At end of input, Quit destroys the scene so that OnDestroy
	/// runs on every started script.
	/// </summary>
	static void Main(string[] args) {
		Engine.level0 = Build;
		Application.LoadLevel(0);
		var input = args.Length > 0 ? File.OpenText(args[0]) : In;
		// Each line is trimmed and split on single spaces, so words must be one space apart. An
		// empty line gives the word "", which falls to the unknown-command branch.
		for (string line; (line = input.ReadLine()) != null;) Command(line.Trim().Split(' '));
		Engine.Quit();
	}

	static void Command(string[] w) {
		switch (w[0]) {
			// Every frame is 0.02 s of real time. Frame adds seconds × timeScale to what it owes,
			// so at time scale 1 each frame runs one fixed step. At 0.2 it adds 0.004 a frame, so
			// a step runs about every fifth frame.
			case "frames": for (int i = int.Parse(w[1]); i > 0; i--) Engine.Frame(0.02f); break;
			// The caption is the rest of the line, joined back with spaces. Frame clears it at the
			// end of the next frame, so a button can answer it only during that frame.
			case "click": GUI.click = string.Join(" ", w.Skip(1)); break;
			// The key set is cleared after each frame, so GetKeyDown sees the key for one frame
			// only. A name other than Escape or Menu throws from Enum.Parse.
			case "key": Input.keys.Add(System.Enum.Parse<KeyCode>(w[1])); break;
			case "tilt": Input.acceleration = new Vector3(float.Parse(w[1]), 0, 0); break;
			// Unlike keys and taps, the touch is not cleared by Frame. It stays until "lift" or
			// another touch replaces it.
			case "touch": Input.touches = new[] { new Touch { position = new Vector2(float.Parse(w[1]), float.Parse(w[2])), deltaPosition = new Vector2(float.Parse(w[3]), float.Parse(w[4])) } }; break;
			case "lift": Input.touches = new Touch[0]; break;
			// mouseDown lasts one frame, while mousePosition keeps its value.
			case "tap": Input.mouseDown = true; Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0); break;
			// A third word names the tag to strike. Without it, the default tag eSpine is used.
			case "hit": Hit(float.Parse(w[1]), w.Length > 2 ? w[2] : "eSpine"); break;
			// The line "close ad" also lands here, because only the first word is matched.
			case "close": Chartboost.CBBinding.visible = false; break;
			case "pause": Engine.Send("OnApplicationPause", true); break;
			case "resume": Engine.Send("OnApplicationPause", false); break;
			case "show": Show(); break;
			default: WriteLine("unknown command: " + string.Join(" ", w)); break;
		}
	}

	/// <summary>In the next fixed step the right shin strikes the first shown object with that tag (the rival's
	/// spine unless told), as the physics engine would report the collision to kickFace.</summary>
	static void Hit(float speed, string tag) {
		// A second hit before the next fixed step replaces the first. If no active object has
		// either tag, the step does nothing.
		Engine.nextStep = () => {
			var shin = GameObject.FindGameObjectWithTag("ShinR");
			var target = GameObject.FindGameObjectWithTag(tag);
			if (shin && target) shin.SendMessage("OnCollisionEnter", new Collision {
				collider = target.GetComponent<Collider>(),
				relativeVelocity = new Vector3(speed, 0, 0),
				contacts = new[] { new ContactPoint { point = target.transform.position } }
			});
		};
	}

	static readonly (string name, Color color)[] colours = {
		("red", Color.red), ("green", Color.green), ("blue", Color.blue), ("yellow", Color.yellow),
		("magenta", Color.magenta), ("white", Color.white), ("black", Color.black), ("clear", Color.clear) };
	/// <summary>
	/// FirstOrDefault on the tuple array yields a default tuple with a null name. Colours not in
	/// the table therefore print as the record's ToString. Matching uses exact float equality.
	/// </summary>
	static string Name(Color c) => colours.FirstOrDefault(p => p.color == c).name ?? c.ToString();

	/// <summary>Prints what was drawn in the last frame, each active object, the time scale and the save.</summary>
	static void Show() {
		// Frame clears the drawn list just before OnGUI, so this lists only the last frame's GUI.
		foreach (var d in GUI.drawn) WriteLine("gui " + d);
		// Prefabs are out of the scene, so they never appear here.
		foreach (var g in Engine.all.Where(g => g.activeInHierarchy)) {
			var s = "obj " + g.name + " " + g.transform.position + " yaw " + g.transform.rotation.eulerAngles.y;
			var light = g.GetComponent<Light>();
			if (light) s += " light " + Name(light.color) + (light.enabled ? " on" : " off");
			var r = g.GetComponent<Renderer>();
			if (r) s += " renderer " + (r.enabled ? "on " : "off ") + string.Join(",", r.materials.Select(m => Name(m.color)));
			var text = g.GetComponent<TextMesh>();
			if (text) s += " text " + text.text;
			if (g.rigidbody) s += " velocity " + g.rigidbody.velocity;
			var rival = g.GetComponent<danceOther>();
			if (rival) s += " health " + rival.eHealth;
			WriteLine(s);
		}
		// The tests split the output on the word "timeScale ", so this line must stay last.
		WriteLine("timeScale " + Time.timeScale + " save " + string.Join(" ", PlayerPrefs.Load().Select(p => p.Key + "=" + p.Value)));
	}

	static GameObject Make(string name, string tag = "Untagged", GameObject parent = null, float x = 0, float y = 0, float z = 0) {
		var g = new GameObject(name) { tag = tag };
		// x, y and z are local to the parent. With no parent, they are world coordinates.
		g.transform.parent = parent?.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static Material[] Materials(int count) => Enumerable.Range(0, count).Select(i => new Material()).ToArray();

	/// <summary>
	/// The box is centred on the object's position, and its default size is one unit each way.
	/// </summary>
	static Collider Box(GameObject g, float x = 1, float y = 1, float z = 1) {
		var box = g.AddComponent<Collider>();
		box.size = new Vector3(x, y, z);
		return box;
	}

	/// <summary>A player prefab: root tagged Player, an outfit mesh tagged color, two kicking shins.</summary>
	static GameObject Dancer(string name, int materials) {
		var root = Make(name, "Player");
		root.AddComponent<Rigidbody>();
		root.AddComponent<danceMan>();
		Make("mesh", "color", root).AddComponent<SkinnedMeshRenderer>().materials = Materials(materials);
		// The shins sit 0.3 either side of the root and 0.6 below it. They have no gravity, unlike
		// the root body, which keeps the default.
		foreach (var (shin, x) in new[] { ("ShinL", -0.3f), ("ShinR", 0.3f) }) {
			var g = Make(shin, shin, root, x, -0.6f);
			g.AddComponent<Rigidbody>().useGravity = false;
			Box(g, 0.3f, 0.6f, 0.3f);
			g.AddComponent<kickFace>().punch = new AudioClip { name = "punch" };
		}
		// Prefab marks the whole tree as out of the scene, so it gets no messages and no tag
		// search finds it. Instantiate brings a copy back in.
		return Engine.Prefab(root);
	}

	/// <summary>A rival prefab: its mesh, and a spine tagged eSpine with chest and neck, the neck dancing.</summary>
	static GameObject Rival(string name, string mesh, int materials) {
		var root = Make(name);
		Make(mesh, "Untagged", root).AddComponent<SkinnedMeshRenderer>().materials = Materials(materials);
		// The spine sits 0.5 above the root. A root placed at y -0.7 puts the spine, and so a
		// hit's contact point, at y -0.2.
		var spine = Make("spine", "eSpine", root, 0, 0.5f);
		Box(spine);
		var body = spine.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.mass = 50;
		// With drag 5, each fixed step scales the velocity by 1 − 5 × 0.02 = 0.9.
		body.drag = 5;
		// The neck is 0.5 above the chest, which is 0.5 above the spine, so it ends 1.5 above the
		// root. It keeps gravity.
		var neck = Make("neck", "Other", Make("chest", "Untagged", spine, 0, 0.5f), 0, 0.5f);
		Box(neck);
		neck.AddComponent<Rigidbody>();
		neck.AddComponent<danceOther>();
		return Engine.Prefab(root);
	}

	static void Build() {
		var cam = Make("Main Camera", "MainCamera", null, 0, 1, -16);
		cam.AddComponent<Camera>();
		var follow = cam.AddComponent<followDancer>();
		// The button is a camera child, so it moves with the camera. Its box is what a tap's ray
		// can strike.
		Box(Make("menuButton", "Menu", cam, 3, 1.5f, 5));
		Make("money").AddComponent<TextMesh>();
		Make("fadeBlack").AddComponent<MeshRenderer>().materials = new[] { new Material { color = Color.clear } };
		Make("punchLight").AddComponent<Light>().enabled = false;
		var stageLight = Make("stageLight", "Untagged", null, 0, 6, -6.4f);
		stageLight.AddComponent<Light>();
		stageLight.AddComponent<coolLight>();
		Make("floor", "Untagged", null, 0, -2, -6.4f).AddComponent<floorControl>();
		var laser = Make("laser", "Untagged", null, 0, 4, -6.4f);
		laser.AddComponent<LineRenderer>().enabled = false;
		laser.AddComponent<laserControl>();
		// Both edges are triggers, so every fixed step in which a collider overlaps them sends
		// OnTriggerStay.
		Box(Make("edgeL", "EdgeL", null, -10, 0, -6.4f), 2, 20, 20).isTrigger = true;
		Box(Make("edgeR", "Edge", null, 10, 0, -6.4f), 2, 20, 20).isTrigger = true;

		follow.pDefault = Dancer("Dancer", 1);
		follow.pStickman = Dancer("Stickman", 1);
		follow.pDemon = Dancer("Demon", 1);
		// The Chick prefabs get four materials each; the rest get one.
		follow.pChick = Dancer("Chick", 4);
		follow.tDefault = new Texture { name = "Default" };
		follow.tStickman = new Texture { name = "Ninja" };
		follow.tDemon = new Texture { name = "Demon" };
		follow.tChick = new Texture { name = "Chick" };
		follow.defFab = Rival("suitOther", "Cube", 1);
		follow.ninjaFab = Rival("Ninja", "basemesh_male", 1);
		follow.demonFab = Rival("evilmesh", "basemesh_male", 1);
		follow.chickFab = Rival("ChickO", "Female_Base_Mesh_Female_Base_mesh", 4);
		// All four rivals are instantiated into the scene at this same start point.
		var start = new Vector3(7, -0.7f, -6.4f);
		follow.oDefault = (GameObject)Object.Instantiate(follow.defFab, start, Quaternion.identity);
		follow.oNinja = (GameObject)Object.Instantiate(follow.ninjaFab, start, Quaternion.identity);
		follow.oDemon = (GameObject)Object.Instantiate(follow.demonFab, start, Quaternion.identity);
		follow.oChick = (GameObject)Object.Instantiate(follow.chickFab, start, Quaternion.identity);
	}
}

// The host's part (the engine is not here): the scene that the engine would load, built in code from
// blank placeholder objects, and the commands that stand for its frames, touches, button taps, AR
// marker and ad events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class scene {
	/// <summary>
	/// The clips every hero's Animation gets; state() reports the first of them that the marker's
	/// character is playing, and prints nothing there when none is.
	/// </summary>
	static readonly string[] poses = { "shop_sword", "shop_armour", "shop_shield", "shop_naked" };

	public runner game;
	public AudioSource music;
	public chests_button chest;
	public cards_shop shop;
	public ar_cpu marker;
	/// <summary>
	/// Each canvas_button made by button(), keyed by the name that the tap command takes; a second
	/// button under one name replaces the first.
	/// </summary>
	public Dictionary<string, canvas_button> buttons = new Dictionary<string, canvas_button> ();

	public scene () {
		// prefabs stay under an inactive root: outside the running scene, as the engine keeps them
		Transform prefabs = make ("prefabs", null).transform;
		prefabs.gameObject.SetActive (false);

		Camera camera = make ("Camera", null).AddComponent<Camera> ();

		GameObject p = make ("parameters", null);
		parameters_run parms = p.AddComponent<parameters_run> ();
		arthur_shop_items items = p.AddComponent<arthur_shop_items> ();
		items.characters = new Transform[2];
		// Two characters, each with two skin heroes and one naked hero, all under the inactive
		// prefab root, so their scripts get no Start or Update.
		for (int c = 0; c < 2; c++) {
			arthur_character ch = make ("hero " + c, prefabs).AddComponent<arthur_character> ();
			ch.skins = new Transform[] { hero ("hero " + c + " skin 0", false, prefabs), hero ("hero " + c + " skin 1", false, prefabs) };
			ch.naked = hero ("hero " + c + " naked", true, prefabs);
			items.characters [c] = ch.transform;
		}
		items.shields = new Transform[] { make ("shield 0", prefabs).transform, make ("shield 1", prefabs).transform };
		items.weapons = new Transform[] { make ("weapon 0", prefabs).transform, make ("weapon 1", prefabs).transform };
		items.cards = new Transform[4];
		for (int i = 0; i < 4; i++) {
			GameObject card = make ("card current " + i, prefabs);
			card.AddComponent<arthur_card> ().model_prefab = labelled ("card " + i + " model", prefabs);
			// Each card carries its index 0 to 3 as gray_id, and a sphere collider of radius 0.2
			// that rays can hit.
			card.AddComponent<gray_id> ()._id = i;
			card.AddComponent<SphereCollider> ().radius = 0.2f;
			items.cards [i] = card.transform;
		}

		bonus_prefabs bonus = make ("bonus prefabs", null).AddComponent<bonus_prefabs> ();
		// Every public Transform field of bonus_prefabs gets a blank prefab named after the field,
		// so none is left null; the array fields are filled below.
		foreach (FieldInfo f in typeof (bonus_prefabs).GetFields ()) {
			if (f.FieldType == typeof (Transform)) f.SetValue (bonus, make (f.Name, prefabs).transform);
		}
		bonus.collectibles = new Transform[6];
		for (int i = 0; i < 6; i++) {
			GameObject col = make ("collectible " + i, prefabs);
			if (i % 2 == 1) col.AddComponent<arthur_bonus> ();
			bonus.collectibles [i] = col.transform;
		}
		bonus.crystals = new Transform[8];
		for (int i = 0; i < 8; i++) bonus.crystals [i] = make ("crystal " + i, prefabs).transform;

		Transform areas = make ("areas", null).transform;
		make ("decor", areas);
		for (int a = 0; a < 2; a++) {
			GameObject area = make ("area " + a + " prefab", prefabs);
			area.AddComponent<area_descriptor> ();
			rule (area, BonusType.Coins, 3, true);
			rule (area, BonusType.Ammos, 5, false);
			make ("area " + a, areas).AddComponent<areainfo> ().area_prefab = area.transform;
		}
		GameObject tutorial = make ("tutorial area", prefabs);
		tutorial.AddComponent<area_descriptor> ().tutorial_area = true;

		GameObject g = make ("game", null);
		g.AddComponent<AudioSource> ();
		game = g.AddComponent<runner> ();
		game.parms = parms;
		game.bonus_prefabs = bonus;
		game.prefab_area_tutorial = tutorial.GetComponent<area_descriptor> ();
		game.prefab_areas = areas;
		// The player hero sits at the scene root, so unlike the prefab heroes it is active and its
		// scripts run each frame.
		game.player_run = hero ("player", false, null).GetComponent<arthur> ();
		music = make ("GameMusic", null).AddComponent<AudioSource> ();

		GameObject cb = make ("chest button", null);
		cb.AddComponent<Image> ();
		button ("chest", cb, cb, 410);
		chest = cb.AddComponent<chests_button> ();
		// state() finds these by name: dot holding txt, whose text it prints as the count, and
		// _dot, which it prints as the video dot.
		make ("txt", make ("dot", cb.transform).transform).AddComponent<Text> ();
		make ("_dot", cb.transform);

		GameObject s = make ("cards shop", null);
		// Two units along +z, in front of the camera at the origin, which looks along +z.
		s.transform.localPosition = new Vector3 (0f, 0f, 2f);
		shop = s.AddComponent<cards_shop> ();
		shop.camera = camera;
		shop.stand_prefab = labelled ("stand", prefabs);
		s.AddComponent<input> ();
		make ("_man_", s.transform).AddComponent<auto_spin> ();
		GameObject row = make ("items", s.transform);
		row.transform.localPosition = new Vector3 (0f, -0.5f, 0f);
		row.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
		// In world space the box spans x -0.3 to 0.5, y about -0.66 to -0.46 and z 1.9 to 2.1: the
		// centre (0.2, -0.125, 0) and the size scale by 0.5 and shift by the row's (0, -0.5, 2).
		BoxCollider box = row.AddComponent<BoxCollider> ();
		box.center = new Vector3 (0.2f, -0.125f, 0f);
		box.size = new Vector3 (1.6f, 0.4f, 0.4f);
		make ("selected", row.transform);
		Transform canvas = make ("Canvas", s.transform).transform;
		for (int i = 1; i <= 5; i++) button ("page" + i, make ("page " + i, canvas), s, i);
		button ("close", make ("close", canvas), s, 99);
		// The shop stays inactive, so its scripts don't start and state() reports it closed, until
		// the runner's open_shop activates it.
		s.SetActive (false);
		game.shop = shop;

		GameObject m = make ("marker", null);
		// state() prints this position and the y rotation, which reads 30 here.
		m.transform.localPosition = new Vector3 (1f, 0f, 3f);
		m.transform.localRotation = Quaternion.Euler (0f, 30f, 0f);
		m.AddComponent<AudioSource> ();
		marker = m.AddComponent<ar_cpu> ();
		marker.parms = parms;
		marker.rot_btn = make ("rot button", null).transform;
		marker.text = make ("hint", null).AddComponent<Text> ();
		marker.image = make ("hint image", null).AddComponent<RawImage> ();
		marker.blast = new AudioClip { name = "blast" };
		marker.snd_lost = new AudioClip { name = "lost" };
		GameObject ptc = make ("blast particles", prefabs);
		ptc.AddComponent<ParticleSystem> ();
		marker.ptc_prefab = ptc.transform;
		button ("dev", make ("dev button", null), m, 304);
	}

	static GameObject make (string name, Transform parent) {
		GameObject g = new GameObject (name);
		g.transform.parent = parent;
		return g;
	}

	// a child "=name" tells a copy of the prefab apart after the game renames it
	static Transform labelled (string name, Transform parent) {
		GameObject g = make (name, parent);
		make ("=" + name, g.transform);
		return g.transform;
	}

	static Transform hero (string name, bool naked, Transform parent) {
		Transform h = labelled (name, parent);
		h.gameObject.AddComponent<arthur> ().naked = naked;
		Animation anim = h.gameObject.AddComponent<Animation> ();
		foreach (string pose in poses) anim.AddClip (new AnimationClip { name = pose }, pose);
		make ("dummy_shield", h);
		make ("dummy_weapon", h);
		make ("Wings", h).AddComponent<SkinnedMeshRenderer> ();
		return h;
	}

	public static void rule (GameObject area, BonusType type, int every, bool external) {
		bonus_distribution d = area.AddComponent<bonus_distribution> ();
		d.type = type;
		d.every = every;
		d.external = external;
	}

	void button (string name, GameObject on, GameObject target, int fn) {
		canvas_button b = on.AddComponent<canvas_button> ();
		b.target = target;
		b.fn = new int[] { fn };
		buttons [name] = b;
	}

	/// <summary>
	/// Runs one host line: words are split on spaces, runs of blanks ignored, and the first word
	/// picks the action. For example touch 160 240 holds button 0 at (160, 240) and runs one frame.
	/// </summary>
	public void command (string line) {
		string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		try {
			switch (w [0]) {
			case "frame":
				// frame runs n frames, one when n is left out and none when n is zero or negative.
				for (int n = w.Length > 1 ? int.Parse (w [1]) : 1; n > 0; n--) player_loop.frame ();
				break;
			case "touch":
				Input.mouse_buttons [0] = true;
				Input.mousePosition = new Vector3 (float.Parse (w [1], CultureInfo.InvariantCulture), float.Parse (w [2], CultureInfo.InvariantCulture), 0f);
				player_loop.frame ();
				break;
			case "release":
				Input.mouse_buttons [0] = false;
				player_loop.frame ();
				break;
			case "tap":
				// Clicks the named button at once, without running a frame.
				buttons [w [1]].click ();
				break;
			case "shop":
				game.open_shop ();
				break;
			case "found":
				marker.found ();
				break;
			case "lost":
				marker.lost ();
				break;
			case "video":
				ad_network.video_ready = w [1] == "yes";
				break;
			case "prize":
				game_data.Instance ().plr_data.prizes = int.Parse (w [1]);
				break;
			case "state":
				Console.Write (state ());
				break;
			default:
				Console.WriteLine ("unknown command: " + line);
				break;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is KeyNotFoundException) {
			Console.WriteLine ("cannot read: " + line);
		}
	}

	/// <summary>
	/// Four lines: the player data, the chest button, the shop with the equipped items, and the
	/// marker with its sounds, hint and pose.
	/// </summary>
	public string state () {
		player_data p = game_data.Instance ().plr_data;
		Transform dot = chest.transform.FindChild ("dot");
		string s = string.Format ("coins {0} prizes {1} chests {2} ammos {3} shields {4} owls {5} potions {6} collectibles {7}\n",
			p.coins, p.prizes, p.chests, p.ammos, p.shields, p.owls, p.potions, string.Join (",", p.collectibles));
		s += string.Format ("chest button: alpha {0:0.###} dot {1} count {2} video dot {3} enabled {4}\n",
			chest.GetComponent<Image> ().color.a, dot.gameObject.activeSelf, dot.FindChild ("txt").GetComponent<Text> ().text,
			chest.transform.FindChild ("_dot").gameObject.activeSelf, buttons ["chest"].enabled);
		Transform man = shop.transform.FindChild ("_man_");
		// When the shop is closed its private fields and _man_ are not read.
		s += !shop.gameObject.activeSelf ? "shop: closed" : string.Format ("shop: open page {0} index {1} model {2} turned {3:0.#}",
			field (shop, "current_page"), field (shop, "index"), label (last (man, "object")), man.localRotation.eulerAngles.y);
		s += string.Format (" | equipped armour {0} shield {1} weapon {2} owl {3} character {4}\n",
			p.current_armour, p.current_shield, p.current_weapon, p.current_owl, p.current_character);
		Transform chr = last (marker.transform, "character");
		// Array.Find gives null when no pose plays, which prints as an empty slot.
		s += chr == null ? "marker: none" : string.Format ("marker: {0} shield {1} weapon {2} animation {3}",
			label (chr), worn (chr, "dummy_shield"), worn (chr, "dummy_weapon"), Array.Find (poses, chr.GetComponent<Animation> ().IsPlaying));
		// one_shots is never cleared, so sounds lists every clip the marker has played since it
		// was made.
		return s + string.Format (" | sounds {0} | hint alpha {1:0.###} pose {2} {3:0.#}\n",
			string.Join (",", marker.GetComponent<AudioSource> ().one_shots.ConvertAll (c => c.name)),
			marker.text.color.a, marker.transform.localPosition, marker.transform.localRotation.eulerAngles.y);
	}

	/// <summary>
	/// Reads a private instance field by name; GetField gives null for a missing name, so a renamed
	/// field makes this throw.
	/// </summary>
	static object field (object o, string name) {
		return o.GetType ().GetField (name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue (o);
	}

	// the newest child of that name: a replaced one is destroyed only at the frame's end
	static Transform last (Transform parent, string name) {
		// Children stay in the order they were added, so scanning back from the end meets the
		// newest first.
		for (int i = parent.childCount - 1; i >= 0; i--) {
			if (parent.GetChild (i).name == name) return parent.GetChild (i);
		}
		return null;
	}

	/// <summary>
	/// A copy keeps its =name child, so a clone named "card 2 model(Clone)" still reads "card 2
	/// model"; without such a child the object's own name is used, and null reads none.
	/// </summary>
	static string label (Transform t) {
		if (t == null) return "none";
		for (int i = 0; i < t.childCount; i++) {
			if (t.GetChild (i).name.StartsWith ("=")) return t.GetChild (i).name.Substring (1);
		}
		return t.name;
	}

	static string worn (Transform chr, string dummy) {
		// Searches the whole tree under chr, chr included, and reports the dummy's newest child as
		// worn; every hero() has both dummies.
		Transform d = Array.Find (chr.GetComponentsInChildren<Transform> (), t => t.name == dummy);
		return d.childCount > 0 ? d.GetChild (d.childCount - 1).name : "none";
	}
}

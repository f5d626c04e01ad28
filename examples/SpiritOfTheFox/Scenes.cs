// Spirit of the Fox's scenes, built in code as the host: just the objects that a scene and
// its prefabs would hold and that the scripts look up, instantiate or run on. Scene files
// are not written; art, sounds, textures and skins are blank placeholders named after their field.
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each Build tears down the old scene with Host.Clear, creates the new objects in the scene list,
/// then Play runs Awake; the caller's next Host.Frame sends Start.
/// </summary>
public static class SpiritOfTheFoxScenes {
	// Builds the named scene in place of the current one; false when this code has no such scene.
	public static bool Build(string scene) {
		// An unknown name returns before Clear, so a caller can keep running the current scene
		// untouched.
		if (scene != "Title" && scene != "World" && scene != "Main Game Using Mouse" && scene != "Overworld" && scene != "Testbed") {
			return false;
		}
		Host.Clear();
		Make("Main Camera", "MainCamera").AddComponent<Camera>();
		if (scene == "Title") {
			Placeholders(Make("Title", "Untagged").AddComponent<TitleScreen>()).popup = Popup();
		} else if (scene == "Overworld") {
			Overworld();
		} else if (scene == "Testbed") {
			Make("Fox", "Player").AddComponent<Kitsune>();
		} else {
			World(scene == "Main Game Using Mouse");
		}
		// Play comes last so every Awake sees the finished scene with all fields and prefabs
		// already set; prefabs are out of the scene list and get no Awake.
		Host.Play();
		return true;
	}

	static void World(bool using_mouse) {
		Placeholders(Make("ConstantsHolder", "Untagged").AddComponent<TilesetConstants>());

		GameObject controller = Make("GameController", "GameController");
		// The controller sits at 6,6 with a 13 by 13 scale, the middle and size of the 13 by 13
		// grid that Board reads.
		controller.transform.position = new Vector3(6, 6, 0);
		controller.transform.localScale = new Vector3(13, 13, 1);
		// The cast gives both branches of the conditional one type; the two map scripts are then
		// handled alike through reflection by field name.
		Component map = using_mouse ? (Component)controller.AddComponent<TileMapUsingMouse>() : controller.AddComponent<TileMap>();
		Placeholders(map);
		// music_main is read only after Placeholders has filled it, so the clip is a placeholder
		// AudioClip rather than null.
		controller.AddComponent<AudioSource>().clip = (AudioClip)Get(map, "music_main");
		controller.AddComponent<Collider2D>();

		GameObject tile = new GameObject("Tile");
		tile.AddComponent<TileData>();
		tile.AddComponent<SpriteRenderer>();
		GameObject structure = new GameObject("Structure");
		structure.AddComponent<StructureData>();
		structure.AddComponent<SpriteRenderer>();
		// Parenting before MakePrefab lets it pull the child out of the scene too, and Clone
		// copies the child with each tile.
		structure.transform.SetParent(tile.transform);
		Host.MakePrefab(tile);
		Set(map, "Tile", tile);
		GameObject gate_sensor = Prefab("GateSensor", "Gate");
		gate_sensor.AddComponent<Collider2D>();
		Set(map, "GateSensor", gate_sensor);

		GameObject foe = Prefab("Foe", "Foe");
		Character foe_stats = foe.AddComponent<Foe>();
		foe.AddComponent<Animator>();
		foe.AddComponent<SpriteRenderer>();
		foe.AddComponent<Collider2D>();
		Attacks(foe_stats, Effect("fx_die"));
		foe_stats.fx_silent_vanish = Effect("fx_silent_vanish");
		Set(map, "Foe", foe);

		foreach (string effect in new[] { "fx_evil", "fx_good", "fx_heal" }) Set(map, effect, Effect(effect));
		// These three are plain prefabs without Die, so nothing here makes their copies remove
		// themselves.
		foreach (string effect in new[] { "fx_seal", "fx_charge_up_aura", "fx_release_charge" }) Set(map, effect, Prefab(effect, "Untagged"));
		GameObject orb = Prefab("fx_charge_orb", "Untagged");
		if (using_mouse) orb.AddComponent<AuraOrbCollisionUsingMouse>(); else orb.AddComponent<AuraOrbCollision>();
		orb.AddComponent<Rigidbody2D>();
		// AddComponent returns the collider, and its transform is the orb's, so the orb prefab
		// itself is scaled to half size.
		orb.AddComponent<Collider2D>().transform.localScale = new Vector3(0.5f, 0.5f, 1);
		Set(map, "fx_charge_orb", orb);

		GameObject fox = Make("Fox", "Player");
		Character fox_stats = Placeholders(fox.AddComponent<Character>());
		fox.AddComponent<Animator>();
		AudioSource heal_sound = fox.AddComponent<AudioSource>();
		heal_sound.clip = new AudioClip { name = "sound_heal" };
		// Host.Awake plays an AudioSource with a clip only when playOnAwake is set, so clearing it
		// keeps the heal sound silent until played.
		heal_sound.playOnAwake = false;
		fox.AddComponent<Collider2D>();
		fox_stats.fx_heal = Effect("fx_heal");
		Attacks(fox_stats, Prefab("FX_FireRain", "Untagged"));
		GameObject fireball = Effect("fx_fireball");
		fireball.AddComponent<AttackHit>();
		fireball.AddComponent<Rigidbody2D>();
		fireball.AddComponent<Collider2D>();
		fox_stats.fx_fireball = fireball;

		Make("DecorativeGateEffects", "Untagged");
		Placeholders(Make("HUD", "Untagged").AddComponent<LifeMeter>());
	}

	// A creature's melee hit, popup and death effect.
	static void Attacks(Character creature, GameObject fx_die) {
		GameObject melee = Effect("fx_melee");
		melee.AddComponent<AttackHit>();
		melee.AddComponent<Collider2D>();
		creature.fx_melee = melee;
		creature.popup = Popup();
		creature.fx_die = fx_die;
	}

	static void Overworld() {
		Overworld overworld = Make("Overworld", "Untagged").AddComponent<Overworld>();
		GameObject fox = Make("Fox", "Player");
		OverworldFox fox_script = fox.AddComponent<OverworldFox>();
		fox.AddComponent<Animator>();
		fox.AddComponent<Rigidbody2D>();
		fox.AddComponent<Collider2D>();
		GameObject orb = Prefab("fx_orb", "Untagged");
		orb.AddComponent<Rigidbody2D>();
		orb.AddComponent<Collider2D>();
		fox_script.fx_orb = orb;

		int column = 0;
		// LEVEL_NAMES is read by reflection, non-public included, and each name becomes a zone
		// spaced 5 units apart along x: 0, 5, 10 and so on.
		foreach (object level in (Boo.Lang.List)Get(overworld, "LEVEL_NAMES")) {
			GameObject zone = Make((string)level, "Zone");
			zone.transform.position = new Vector3(column * 5, 0, 0);
			zone.transform.localScale = new Vector3(4, 4, 1);
			zone.AddComponent<Collider2D>();
			ZoneInfo info = zone.AddComponent<ZoneInfo>();
			info.zone_name = (string)level;
			info.zone_info = "(info on " + level + ")";
			// Only the first zone names a scene to load; the rest get an empty string.
			info.scene = column == 0 ? "World" : "";
			column++;
		}
	}

	static Transform Popup() {
		GameObject popup = Prefab("popup", "Untagged");
		popup.AddComponent<GUIText>();
		popup.AddComponent<PopUpTextMotion>();
		return popup.transform;
	}

	static GameObject Make(string name, string tag) {
		GameObject made = new GameObject(name);
		made.tag = tag;
		return made;
	}

	static GameObject Prefab(string name, string tag) {
		// Make adds the object to the scene through the GameObject constructor; MakePrefab then
		// takes it and its children back out.
		GameObject prefab = Make(name, tag);
		Host.MakePrefab(prefab);
		return prefab;
	}

	// An effect that removes itself, as its prefab would.
	static GameObject Effect(string name) {
		GameObject effect = Prefab(name, "Untagged");
		effect.AddComponent<Die>();
		return effect;
	}

	// Fills each empty art, sound, texture or skin field with a placeholder named after it.
	static T Placeholders<T>(T script) {
		foreach (FieldInfo field in script.GetType().GetFields()) {
			// Sprite and Texture match subclasses such as Texture2D too; AudioClip and GUISkin
			// must match exactly.
			bool art = typeof(Sprite).IsAssignableFrom(field.FieldType) || typeof(Texture).IsAssignableFrom(field.FieldType)
				|| field.FieldType == typeof(AudioClip) || field.FieldType == typeof(GUISkin);
			// A field already set is kept, and CreateInstance needs a public parameterless
			// constructor on the field's type.
			if (art && field.GetValue(script) == null) {
				UnityEngine.Object placeholder = (UnityEngine.Object)System.Activator.CreateInstance(field.FieldType);
				placeholder.name = field.Name;
				field.SetValue(script, placeholder);
			}
		}
		return script;
	}

	// TileMap and TileMapUsingMouse hold the same fields; Overworld keeps its names protected.
	static FieldInfo Field(object script, string name) {
		return script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
	}

	/// <summary>
	/// Field gives null for a missing name, so Get and Set then throw a NullReferenceException.
	/// </summary>
	static object Get(object script, string name) {
		return Field(script, name).GetValue(script);
	}

	static void Set(object script, string name, object value) {
		Field(script, name).SetValue(script, value);
	}
}

/*
 * Test helper that starts a Spirit of the Fox scene the way the example does. It then reaches into
 * the scene through the shared Host and GameObject lookups, as a calling script would. Play and
 * Seconds send input lines through the example's Play, so tests see the same frames, level loads
 * and cleared keys a player would. Sounds drains the recorded sounds, so each call returns only
 * what played since the last one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene as the example does and reaches into it as a calling script would.
public static class Game {
	public static void Start(string scene, int seed = 7) {
		UnityEngine.Random.seed = seed;
		// Puts the pointer far off the 13 by 13 board and clears the cursor. Hover state from an
		// earlier test cannot carry over.
		Host.pointer = new Vector2(-1000, -1000);
		Host.cursor = null;
		SpiritOfTheFoxScenes.Build(scene);
		Host.Frame();
	}

	public static void Play(string line) {
		SpiritOfTheFoxGame.Play(line);
	}

	public static void Seconds(float seconds) {
		// The seconds become a frame-count token, truncated to whole frames. So 2.9 s and 3.1 s
		// run different frame counts either side of a 3 s mark.
		Play((int)(seconds / Host.step) + "");
	}

	public static TileMap Map {
		get { return GameObject.FindGameObjectWithTag("GameController").GetComponent<TileMap>(); }
	}

	public static TileMapUsingMouse MouseMap {
		get { return GameObject.FindGameObjectWithTag("GameController").GetComponent<TileMapUsingMouse>(); }
	}

	public static Character Fox {
		get { return GameObject.Find("Fox").GetComponent<Character>(); }
	}

	public static Foe[] Foes {
		get { return GameObject.FindGameObjectsWithTag("Foe").Select(g => g.GetComponent<Foe>()).ToArray(); }
	}

	public static TileData Land(int x, int y) {
		// Matches exact positions, since tiles sit one unit apart. First throws if no tile is at
		// x, y.
		return Host.scene.Select(g => g.GetComponent<TileData>())
			.First(t => t != null && t.transform.position.x == x && t.transform.position.y == y);
	}

	// All land at peace, so that no foe spawns unless a test places it.
	public static void Heal() {
		// Walks a copy of the scene list, so objects added or removed while harmony changes cannot
		// break the loop. A change of -3 brings any level from 3 down to 0.
		foreach (GameObject g in Host.scene.ToArray()) {
			if (g.GetComponent<TileData>()) g.GetComponent<TileData>().ChangeHarmony(-3);
		}
	}

	public static Foe FoeAt(int x, int y) {
		GameObject prefab = MouseMap ? MouseMap.Foe : Map.Foe;
		Foe foe = ((GameObject)Object.Instantiate(prefab, new Vector3(x, y, 0.8f), Quaternion.identity)).GetComponent<Foe>();
		foe.coords = new int[] { x, y };
		// Claiming the tile makes moves and spawns treat it as taken, as a foe that spawned there
		// would. The mouse game's prefab is used when that controller is present.
		Land(x, y).Claim(true);
		return foe;
	}

	public static string Drawn {
		get { return string.Join("|", Host.drawn); }
	}

	public static string Sounds() {
		string sounds = string.Join("|", Host.sounds);
		Host.sounds.Clear();
		return sounds;
	}

	public static string[] Popups {
		get { return Host.scene.Where(g => g.GetComponent<GUIText>()).Select(g => g.GetComponent<GUIText>().text).ToArray(); }
	}

	public static bool Has<T>() where T : Component {
		return Host.scene.Any(g => g.GetComponent<T>());
	}

	public static int Named(string name) {
		return Host.scene.Count(g => g.name == name);
	}
}

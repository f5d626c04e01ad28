// Kitsune Quest's example: it does the host's part that Unity would. It builds in code
// what the scene would hold (art is a blank placeholder named after its field), runs the
// first frame and prints the map; each typed "x y" is a gate hit on that tile.
using System.Reflection;
using UnityEngine;

public static class KitsuneQuestScene {
	public static TileMap Build(int seed) {
		Host.Clear();
		UnityEngine.Random.seed = seed;
		GameObject holder = new GameObject("ConstantsHolder");
		TileSetConstants tsc = holder.AddComponent<TileSetConstants>();
		foreach (FieldInfo field in typeof(TileSetConstants).GetFields()) {
			if (field.FieldType == typeof(Sprite)) field.SetValue(tsc, new Sprite { name = field.Name });
		}

		GameObject tile = new GameObject("Tile");
		tile.transform.localScale = new Vector3(2, 2, 1);
		tile.AddComponent<TileData>();
		tile.AddComponent<SpriteRenderer>();
		Host.MakePrefab(tile);
		GameObject sparkles = new GameObject("sfx_heal_land");
		Host.MakePrefab(sparkles);
		GameObject gate_sensor = new GameObject("GateSensor");
		gate_sensor.transform.position = new Vector3(10, 10, 0);

		GameObject controller = new GameObject("GameController");
		controller.tag = "GameController";
		TileMap map = controller.AddComponent<TileMap>();
		map.prefab_tile = tile;
		map.gate_sensor = gate_sensor;
		map.sfx_heal_land = sparkles;
		Host.Play();
		Host.Frame();
		return map;
	}

	// The tile at map coordinates x, y, found by its position as the map spaced it.
	public static TileData Tile(int x, int y) {
		foreach (GameObject g in Host.scene) {
			TileData tile = g.GetComponent<TileData>();
			if (tile != null && g.transform.position.x == x * 2 && g.transform.position.y == y * 2) return tile;
		}
		return null;
	}

	public static int Sparkles() {
		return Host.scene.FindAll(g => g.name == "sfx_heal_land(Clone)").Count;
	}

	// Top row first: each tile's terrain and the level its sprite shows, e.g. g1 or m3.
	public static string Map() {
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		for (int y = TileMap.WORLD_SIZE_Y - 1; y >= 0; y--) {
			for (int x = 0; x < TileMap.WORLD_SIZE_X; x++) {
				TileData tile = Tile(x, y);
				string sprite = tile.GetComponent<SpriteRenderer>().sprite.name;
				text.Append(tile.terrain[0]).Append(sprite[sprite.Length - 1]).Append(' ');
			}
			text.AppendLine();
		}
		return text.ToString();
	}

	public static void Main(string[] args) {
		TileMap map = Build(args.Length > 0 ? int.Parse(args[0]) : System.Environment.TickCount);
		System.Console.WriteLine("Terrain g(rass) d(esert) f(orest) m(ountain); level 1 at peace to 3 most unrest. Gate at 5 5.");
		System.Console.Write(Map());
		string line;
		while ((line = System.Console.ReadLine()) != null) {
			string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
			int x = -1, y = -1;
			if (words.Length != 2 || !int.TryParse(words[0], out x) || !int.TryParse(words[1], out y)
				|| x < 0 || y < 0 || x >= TileMap.WORLD_SIZE_X || y >= TileMap.WORLD_SIZE_Y) {
				System.Console.WriteLine("Type a tile as two numbers, x y, each from 0 to 10.");
				continue;
			}
			int before = Sparkles();
			map.DoGateHitEffect(new Vector2(x, y));
			for (int i = 0; i < 25 / Host.step; i++) Host.Frame();
			System.Console.Write(Map());
			System.Console.WriteLine("Heal sparkles spawned: " + (Sparkles() - before));
		}
	}
}

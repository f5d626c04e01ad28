// Spirit of the Fox's example: it does the host's part that Unity would. Arguments: the scene
// (default Title) and an optional random seed. Each line of standard input is
// "[frames] token ...": KeyCode names held through the frames, MouseX=v, MouseY=v, point=x,y,
// click=Text... (the rest of the line); after each line it prints what a player would see.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class SpiritOfTheFoxGame {
	static readonly Dictionary<string, char> TERRAIN_LETTERS = new Dictionary<string, char> {
		{"grass", 'g'}, {"forest", 'f'}, {"dirt", 'r'}, {"mountain", 'm'}, {"desert", 'd'}, {"water", 'w'}
	};

	public static void Main(string[] args) {
		string scene = args.Length > 0 ? args[0] : "Title";
		UnityEngine.Random.seed = args.Length > 1 ? int.Parse(args[1]) : System.Environment.TickCount;
		if (!SpiritOfTheFoxScenes.Build(scene)) {
			System.Console.WriteLine("No scene \"" + scene + "\" in this code: Title, World, Main Game Using Mouse, Overworld or Testbed.");
			return;
		}
		System.Console.WriteLine("Board: terrain g r(dirt) m d w f and harmony 0 (best) to 2, ## dark; G gate, T town, S seal; @ fox, X foe, o orb, * attack.");
		Host.Frame();
		System.Console.Write(Show());
		string line;
		while ((line = System.Console.ReadLine()) != null) {
			Play(line);
			System.Console.Write(Show());
		}
	}

	// Applies one line of typed input and runs its frames.
	public static void Play(string line) {
		string[] tokens = line.Trim().Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		int frames = 1;
		int first = tokens.Length > 0 && int.TryParse(tokens[0], out frames) ? 1 : 0;
		if (first == 0) frames = 1;
		Host.keys.Clear();
		Host.keys_before.Clear();
		for (int i = first; i < tokens.Length; i++) {
			if (tokens[i].StartsWith("click=")) {
				Host.click = line.Substring(line.IndexOf("click=") + 6);
				break;
			}
			if (!Apply(tokens[i])) System.Console.WriteLine("Unknown token \"" + tokens[i] + "\" skipped.");
		}
		for (int i = 0; i < frames; i++) {
			Host.Frame();
			string level = Host.level_loaded;
			if (level == null) continue;
			Host.level_loaded = null;
			if (SpiritOfTheFoxScenes.Build(level)) {
				System.Console.WriteLine("Level loaded: " + level);
				Host.Frame();  // the new scene's first frame, where its Start lays it out
			} else {
				System.Console.WriteLine("Level \"" + level + "\" asked for: that scene and its scripts are not in this code; the current scene goes on.");
			}
		}
		Host.keys.Clear();
		Host.mouse_x = Host.mouse_y = 0;
	}

	// A held key, the mouse axes or the pointer; false for a token it does not know.
	static bool Apply(string token) {
		string[] pair = token.Split('=', 2);
		if (pair.Length == 2 && pair[0] == "MouseX") return float.TryParse(pair[1], out Host.mouse_x);
		if (pair.Length == 2 && pair[0] == "MouseY") return float.TryParse(pair[1], out Host.mouse_y);
		if (pair.Length == 2 && pair[0] == "point") {
			string[] xy = pair[1].Split(',');
			float x, y;
			if (xy.Length != 2 || !float.TryParse(xy[0], out x) || !float.TryParse(xy[1], out y)) return false;
			Host.pointer = new Vector2(x, y);
			return true;
		}
		foreach (KeyCode key in System.Enum.GetValues<KeyCode>()) {
			if (string.Equals(key.ToString(), token, System.StringComparison.OrdinalIgnoreCase)) {
				Host.keys.Add(key);
				return true;
			}
		}
		return false;
	}

	// What a player would see after a line.
	public static string Show() {
		StringBuilder text = new StringBuilder();
		text.AppendLine("t=" + Time.time.ToString("0.00") + "s  " + string.Join("  ", Host.drawn));
		foreach (GameObject g in Host.scene) {
			GUIText popup = g.GetComponent<GUIText>();
			if (popup != null) text.AppendLine("popup: " + popup.text);
		}
		foreach (string sound in Host.sounds) text.AppendLine("sound: " + sound);
		Host.sounds.Clear();
		if (Host.cursor) text.AppendLine("cursor: " + Host.cursor.name);
		GameObject fox = GameObject.Find("Fox");
		if (GameObject.Find("ConstantsHolder")) {
			text.Append(Board());
		} else if (fox && !fox.GetComponent<Character>()) {
			text.AppendLine("fox at " + fox.transform.position);
			GameObject orb = GameObject.Find("fx_orb(Clone)");
			if (orb) text.AppendLine("orb at " + orb.transform.position);
		}
		return text.ToString();
	}

	// The board, top row first: land (terrain and harmony, ## dark), structure, who is there.
	public static string Board() {
		char[,] who = new char[13, 13];
		TileData[,] lands = new TileData[13, 13];
		foreach (GameObject g in Host.scene) {
			int x = (int)System.Math.Round(g.transform.position.x), y = (int)System.Math.Round(g.transform.position.y);
			if (x < 0 || y < 0 || x > 12 || y > 12) continue;
			if (g.GetComponent<TileData>()) lands[x, y] = g.GetComponent<TileData>();
			else if (g.GetComponent<Foe>()) who[x, y] = 'X';
			else if (g.GetComponent<Character>()) who[x, y] = '@';
			else if (who[x, y] == 0 && g.GetComponent<AttackHit>()) who[x, y] = '*';
			else if (who[x, y] == 0 && g.name == "fx_charge_orb(Clone)") who[x, y] = 'o';
		}
		StringBuilder text = new StringBuilder();
		for (int y = 12; y >= 0; y--) {
			for (int x = 0; x < 13; x++) {
				TileData land = lands[x, y];
				char letter;
				if (land.harmony == 3) text.Append("##");
				else text.Append(land.terrain != null && TERRAIN_LETTERS.TryGetValue(land.terrain, out letter) ? letter : '?').Append(land.harmony);
				text.Append(land.structure == "gate" ? 'G' : land.structure == "town" ? 'T' : land.structure == "seal" ? 'S' : '.');
				text.Append(who[x, y] == 0 ? ' ' : who[x, y]).Append(' ');
			}
			text.AppendLine();
		}
		return text.ToString();
	}
}

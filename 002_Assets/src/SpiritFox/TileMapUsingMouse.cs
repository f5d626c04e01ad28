/*
 * Builds and runs a tile-based defence game on a 13×13 grid, with the hero steering a physics orb
 * by mouse. Start generates random terrain, smooths it, gives each tile a starting harmony level
 * based on its distance from the gate, then places the hero, the gate and up to three towns.
 * FixedUpdate, Update and OnGUI turn input and timers into string messages in a shared list.
 * HandleMessages runs at the end of each Update, applies every queued message against the tile
 * grid, the hero and the foes, and then clears the list. Other objects report deaths, gate hits
 * and orb loss through the Notify methods, which can switch the shared pause state to game over.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class TileMapUsingMouse : MonoBehaviour {
	/// <summary>
	/// Queue of string commands filled by FixedUpdate, Update and OnGUI and drained by
	/// HandleMessages; anything added after HandleMessages runs waits for the next Update.
	/// </summary>
	protected List messages;
	public Sprite gate;
	public GameObject Tile;
	public GameObject GateSensor;
	public GameObject Foe;
	protected readonly double CHARACTER_DRAW_Z = 0.8;
	/// <summary>
	/// Grid is WORLD_SIZE by WORLD_SIZE, so valid tile indices are 0 through 12 on each axis.
	/// </summary>
	protected readonly int WORLD_SIZE = 13;
	protected readonly double TILE_SIZE = 1;
	/// <summary>
	/// Indexed [x, y]; every cell is filled in Start before any other method reads it.
	/// </summary>
	protected TileData[,] lands;
	protected StructureData[,] structures;
	protected int MAX_ENEMIES_AT_ONCE;
	protected int ENEMY_SPAWN_CHANCE;
	protected int ENEMY_DAMAGE_CHANCE;
	protected int TOWN_HEAL_CHANCE;
	protected int TOWN_DREAMS_CHANCE;
	protected float CHARGE_RATE;
	/// <summary>
	/// Harmony value at which a tile counts as destroyed: it blocks hero moves, enemy escapes and
	/// town effects.
	/// </summary>
	protected readonly int DESTROYED = 3;
	/// <summary>
	/// Tile coordinates of the gate; the win check also uses its x and y as the dividing lines that
	/// the four seals must surround.
	/// </summary>
	protected readonly int[] GATE_LOCATION = new int[] {7,7};
	protected GameObject Fox;
	protected int[] Fox_coords;
	protected Character Fox_stats;
	protected TilesetConstants tsc;
	/// <summary>
	/// Movement cost for each terrain name.
	/// </summary>
	protected Hash TERRAIN_COSTS;
	/// <summary>
	/// Time.time thresholds that pace the "hero turn" and "enemy turn" messages.
	/// </summary>
	protected float next_input_time;
	protected float next_enemy_time;
	protected double TIMEDELAY_ENEMY = 1;
	protected double TIMEDELAY_HERO_INPUT = 0.5;
	/// <summary>
	/// which_pause_state holds "regular pause", "instructions", "game over" or "win" and decides
	/// which overlay OnGUI draws and which pause messages are honoured.
	/// </summary>
	public bool state_paused;
	public string which_pause_state;
	protected string INSTRUCTIONS;
	public Texture ICON_SPELL1;
	public Texture ICON_SPELL2;
	public Texture ICON_SPELL3;
	public Texture ICON_SPELL4;
	public Texture ICON_SPELL5;
	public GameObject fx_evil;
	public GameObject fx_good;
	public GameObject fx_heal;
	public GameObject fx_seal;
	public GameObject fx_charge_up_aura;
	public GameObject fx_release_charge;
	public GameObject fx_charge_orb;
	/// <summary>
	/// Dream costs indexed by spell number minus one, matching the spell1 to spell5 messages and
	/// buttons.
	/// </summary>
	public int[] SPELL_COSTS = new int[] {5,20,10,15,5};
	public AudioClip music_main;
	public AudioClip music_win;
	public AudioClip music_lose;
	protected string CREDITS_TEXT;
	public Texture2D cursor_texture;
	/// <summary>
	/// Tile coordinates of Iron-Walled World seals, oldest first, kept in step with seal_effects so
	/// index i of each refers to the same seal.
	/// </summary>
	protected List seal_locations;
	protected List seal_effects;
	/// <summary>
	/// When true, orb steering force is halved and given random jitter.
	/// </summary>
	protected bool mouse_slippery;
	public TileMapUsingMouse() {
	}
	/// <summary>
	/// Random.Range(0, 99) with ints returns 0 to 98, so each roll below has 99 equally likely
	/// outcomes and a check like roll &lt; 25 succeeds 25 times in 99.
	/// </summary>
	public void Start() {
		this.state_paused = false;
		this.which_pause_state = String.Empty;
		// Needs a scene object named ConstantsHolder and a Player-tagged object carrying a
		// Character; with either missing, the lookups below throw.
		GameObject constants_holder = GameObject.Find("ConstantsHolder");
		this.tsc = constants_holder.GetComponent<TilesetConstants>();
		this.MAX_ENEMIES_AT_ONCE = 6;
		this.ENEMY_SPAWN_CHANCE = 12;
		this.ENEMY_DAMAGE_CHANCE = 20;
		this.TOWN_HEAL_CHANCE = 2;
		this.TOWN_DREAMS_CHANCE = 10;
		this.CHARGE_RATE = 0.775f;
		this.TERRAIN_COSTS = new Hash { {"grass", 1}, {"forest", 2}, {"dirt", 1}, {"mountain", 3}, {"desert", 1}, {"water", 3} };
		this.CREDITS_TEXT = "Credits: \'Sample Song\' of Jamendo.com for music, Alex Sample of tiles.example for tile graphics, charas-project.net for sprites, and B. Example (example_artist), Sound Maker One, Sound Maker Two, and Sound Maker Three of opengameart.org for sounds.";
		this.messages = new List();
		this.Fox = GameObject.FindGameObjectWithTag("Player");
		this.Fox_coords = Fox.GetComponent<Character>().coords;
		this.Fox_stats = Fox.GetComponent<Character>();
		this.seal_locations = new List();
		this.seal_effects = new List();
		this.lands = new TileData[WORLD_SIZE, WORLD_SIZE];
		this.structures = new StructureData[WORLD_SIZE, WORLD_SIZE];
		string[,] terrain_map = new string[WORLD_SIZE, WORLD_SIZE];
		// First pass: odds out of 99 are water 25, grass 25, desert 10, mountain 15, forest 24.
		foreach (int x in Builtins.range(WORLD_SIZE)) {
			foreach (int y in Builtins.range(WORLD_SIZE)) {
				int roll = UnityEngine.Random.Range(0, 99);
				if (roll < 25) {
					terrain_map[x, y] = "water";
				} else if (roll < 50) {
					terrain_map[x, y] = "grass";
				} else if (roll < 60) {
					terrain_map[x, y] = "desert";
				} else if (roll < 75) {
					terrain_map[x, y] = "mountain";
				} else {
					terrain_map[x, y] = "forest";
				}
			}
		}
		// Four smoothing passes: each cell is left alone on a roll below 20, otherwise it copies a
		// neighbour's terrain. A branch whose neighbour is off the grid falls through to the next
		// one, so at y = 0 a roll of 30 copies from y + 1; at x = 12, a roll of 90 leaves the cell
		// unchanged.
		for (int pass = 0; pass < 4; ++pass) {
			foreach (int x in Builtins.range(WORLD_SIZE)) {
				foreach (int y in Builtins.range(WORLD_SIZE)) {
					int roll = UnityEngine.Random.Range(0, 99);
					if (roll < 20) {
						continue;
					}
					if (roll < 40 && y > 0) {
						terrain_map[x, y] = terrain_map[x, checked(y - 1)];
					} else if (roll < 60 && y < checked(WORLD_SIZE - 1)) {
						terrain_map[x, y] = terrain_map[x, checked(y + 1)];
					} else if (roll < 80 && x > 0) {
						terrain_map[x, y] = terrain_map[checked(x - 1), y];
					} else if (x < checked(WORLD_SIZE - 1)) {
						terrain_map[x, y] = terrain_map[checked(x + 1), y];
					}
				}
			}
		}
		// Spawns one tile per cell at world position (x, y, 1) scaled by TILE_SIZE.
		foreach (int x in Builtins.range(WORLD_SIZE)) {
			foreach (int y in Builtins.range(WORLD_SIZE)) {
				GameObject tile_object = (GameObject)Instantiate(this.Tile, new Vector3((float)(x * TILE_SIZE), (float)(y * TILE_SIZE), 1f), Quaternion.identity);
				string terrain;
				// Maps the generated name to the tile's terrain, with any unmatched name becoming
				// forest.
				if (terrain_map[x, y] == "water") {
					terrain = "water";
				} else if (terrain_map[x, y] == "grass") {
					terrain = "grass";
				} else if (terrain_map[x, y] == "desert") {
					terrain = "desert";
				} else if (terrain_map[x, y] == "mountain") {
					terrain = "mountain";
				} else {
					terrain = "forest";
				}
				TileData tile = tile_object.GetComponent<TileData>();
				tile.terrain = terrain;
				tile.ChangeHarmony(-1);
				// Manhattan distance to the gate plus a jitter of -1, 0 or 1. A tile at (0,0)
				// scores 14 or so and gets ChangeHarmony(3), while tiles within about two steps of
				// the gate get no extra change.
				int distance = checked(OrthoDistance(GATE_LOCATION, new int[] {x,y}) + UnityEngine.Random.Range(-1, 2));
				if (distance > 4) {
					tile.ChangeHarmony(3);
				} else if (distance > 3) {
					tile.ChangeHarmony(2);
				} else if (distance > 2) {
					tile.ChangeHarmony(1);
				}
				this.lands[x, y] = tile;
				// Each cell stores the StructureData of an object found by name across the whole
				// scene.
				StructureData structure = GameObject.Find("Structure").GetComponent<StructureData>();
				this.structures[x, y] = structure;
			}
		}
		// The hero is placed before the gate and towns, and PlaceHeroAt releases the claim on
		// whatever tile the Character's coords named beforehand.
		PlaceHeroAt(Fox_stats, new int[] {6,6});
		PlaceStructure(GATE_LOCATION, "gate", "Gateless Gate");
		Instantiate(GateSensor, new Vector3(GATE_LOCATION[0], GATE_LOCATION[1], (float)CHARACTER_DRAW_Z), Quaternion.identity);
		// Three random attempts; a roll that hits the gate is skipped and a repeated spot just
		// re-places the same town, so one to three towns result.
		for (int town = 0; town < 3; ++town) {
			int[] spot = new int[] {UnityEngine.Random.Range(0, WORLD_SIZE), UnityEngine.Random.Range(0, WORLD_SIZE)};
			int town_x = spot[0];
			int town_y = spot[1];
			if (lands[town_x, town_y].structure != "gate") {
				PlaceStructure(new int[] {town_x,town_y}, "town", "Town");
			}
		}
		this.next_input_time = Time.time;
		this.next_enemy_time = Time.time;
		this.INSTRUCTIONS = "~ Spirit of the Fox ~\nby Sam Example.\nYou are a magical fox spirit, a kitsune. You\'re trying to defend a tiny world from the evil crow-demons, who assault it from beyond its fringes.\n\nMove: Arrows. Attack: Hold Z to charge, then tap an arrow key. To heal the land, hold Charge (Space), then hit the Gate with the magic orb you create!\n\nWhen your health gets low, retreat to the central Gateless Gate or a town, and wait there to heal.\nTo win: Cast the spell of \'Iron-Walled World\' in each corner of the map, then at the Gate, to protect the world permanently. Each corner must be safe (not dark) *and of the same terrain type* for this final spell to work. You have other spells, all powered by Dreams: the energy generated by towns. Protect them, but protect the Gate at all costs!";
	}
	/// <summary>
	/// coords is read as an enumerable whose first two items are x and y; structure_type and s_name
	/// are converted to strings through Boo runtime coercion.
	/// </summary>
	public void PlaceStructure(object coords, object structure_type, object s_name) {
		IEnumerator coord_values = RuntimeServices.GetEnumerable(coords).GetEnumerator();
		object x = RuntimeServices.MoveNext(coord_values);
		object y = RuntimeServices.MoveNext(coord_values);
		TileData tile = lands[RuntimeServices.UnboxInt32(x), RuntimeServices.UnboxInt32(y)];
		object type_value = structure_type;
		if (!(type_value is string)) type_value = RuntimeServices.Coerce(type_value, typeof(string));
		string type_name = (string)type_value;
		tile.structure = type_name;
		object name_value = s_name;
		// A name that Boo treats as false falls back to the structure type, so passing a null name
		// labels the tile with its type.
		if (!RuntimeServices.ToBool(s_name)) {
			name_value = structure_type;
		}
		if (!(name_value is string)) name_value = RuntimeServices.Coerce(name_value, typeof(string));
		tile.land_name = (string)name_value;
		// Each tile prefab must have a child named Structure with a StructureData and a
		// SpriteRenderer; its type and sprite are set from the same type_name.
		StructureData structure = tile.transform.Find("Structure").GetComponent("StructureData") as StructureData;
		structure.structure_type = type_name;
		structure.SetStructure(type_name);
		SpriteRenderer renderer = structure.GetComponent("SpriteRenderer") as SpriteRenderer;
		renderer.sprite = tsc.GetStructure(type_name);
	}
	/// <summary>
	/// Manhattan distance: (6,6) to (7,7) gives 1 + 1 = 2.
	/// </summary>
	public int OrthoDistance(int[] c1, int[] c2) {
		return checked(Mathf.Abs(c1[0] - c2[0]) + Mathf.Abs(c1[1] - c2[1]));
	}
	/// <summary>
	/// Sums DESTROYED minus harmony over a half-open box: low values are included, high values
	/// excluded. It steps backwards when high is below low, and equal bounds return 0.
	/// </summary>
	public int CountExistingLands(object low_x, object low_y, object high_x, object high_y) {
		int total = 0;
		int y = RuntimeServices.UnboxInt32(low_y);
		int y_end = RuntimeServices.UnboxInt32(high_y);
		int y_step = 1;
		if (y_end < y) y_step = -1;
		while (y != y_end) {
			int row = y;
			y += y_step;
			int x = RuntimeServices.UnboxInt32(low_x);
			int x_end = RuntimeServices.UnboxInt32(high_x);
			int x_step = 1;
			if (x_end < x) x_step = -1;
			while (x != x_end) {
				total = checked(total + (DESTROYED - lands[x, row].harmony));
				x += x_step;
			}
		}
		return total;
	}
	/// <summary>
	/// FixedUpdate polls held keys every physics step; charge fills at CHARGE_RATE per second up to
	/// 1, so a full charge takes about 1 / 0.775 ≈ 1.29 seconds of holding Z.
	/// </summary>
	public void FixedUpdate() {
		if (!this.state_paused) {
			bool was_charging = this.Fox_stats.charging;
			this.Fox_stats.charging = Input.GetKey(KeyCode.Z);
			if (this.Fox_stats.charging) {
				Fox_stats.charge_level = Mathf.Min(1f, Fox_stats.charge_level + CHARGE_RATE * Time.deltaTime);
				// The aura is created only on the step where charging starts, so holding Z does
				// not stack auras.
				if (!was_charging) {
					Fox_stats.aura_instance = (GameObject)Instantiate(fx_charge_up_aura, Fox_stats.transform.position, Quaternion.identity);
				}
			} else {
				// Queued on every physics step that Z is not held; each one destroys the aura and
				// zeroes charge_level when handled.
				messages.Add("release charge");
			}
			bool was_casting = this.Fox_stats.casting_orb;
			this.Fox_stats.casting_orb = Input.GetKey(KeyCode.Mouse0);
			// On the first step the mouse button is down, an orb is spawned at the hero with a
			// random push of -400 to 399 on each axis; releasing the button stops it.
			if (this.Fox_stats.casting_orb) {
				if (!was_casting) {
					Fox_stats.charge_orb_instance = (GameObject)Instantiate(fx_charge_orb, Fox_stats.transform.position, Fox_stats.transform.rotation);
					Vector2 push = new Vector2(UnityEngine.Random.Range(-400, 400), UnityEngine.Random.Range(-400, 400));
					Fox_stats.charge_orb_instance.rigidbody2D.AddForce(push);
				}
			} else if (was_casting) {
				Fox_stats.StopSpellOrb();
			}
			// While held, the mouse movement axes are scaled by 200 and applied as force each
			// physics step. Slippery mode halves that and adds -75 to 74 of random force per axis.
			if (this.Fox_stats.casting_orb) {
				float mouse_x = Input.GetAxis("Mouse X");
				float mouse_y = Input.GetAxis("Mouse Y");
				int strength = 200;
				GameObject orb = Fox_stats.charge_orb_instance;
				Vector2 force;
				if (this.mouse_slippery) {
					force = new Vector2((float)(0.5 * mouse_x * strength + UnityEngine.Random.Range(-75, 75)), (float)(0.5 * mouse_y * strength + UnityEngine.Random.Range(-75, 75)));
				} else {
					force = new Vector2(mouse_x * strength, mouse_y * strength);
				}
				orb.rigidbody2D.AddForce(force);
			}
		}
	}
	public void Update() {
		// While paused, only the Pause key is read. On the game-over screen, each frame has a
		// 10-in-99 chance to raise the harmony of one random tile.
		if (this.state_paused) {
			if (Input.GetKeyDown(KeyCode.Pause)) {
				messages.Add("unpause");
			}
			if (this.which_pause_state == "game over" && UnityEngine.Random.Range(0, 99) < 10) {
				int x = UnityEngine.Random.Range(0, WORLD_SIZE);
				int y = UnityEngine.Random.Range(0, WORLD_SIZE);
				lands[x, y].ChangeHarmony(1);
			}
		} else {
			// The else-if chain queues at most one of pause or a spell per frame, checked in this
			// order.
			if (Input.GetKeyDown(KeyCode.Pause)) {
				messages.Add("pause");
			} else if (Input.GetKeyDown("q")) {
				messages.Add("spell1");
			} else if (Input.GetKeyDown("2")) {
				messages.Add("spell2");
			} else if (Input.GetKeyDown("e")) {
				messages.Add("spell3");
			} else if (Input.GetKeyDown("r")) {
				messages.Add("spell4");
			} else if (Input.GetKeyDown("t")) {
				messages.Add("spell5");
			}
			if (Fox_stats.charging) {
				// Attacks need a full charge; charge_level reaches exactly 1 because FixedUpdate
				// clamps it with Mathf.Min. Direction codes are 0 east, 1 north, 2 west, 3 south.
				if (Fox_stats.charge_level == 1) {
					if (Input.GetKeyDown(KeyCode.W)) {
						Fox_stats.animator.SetInteger("direction", 1);
						messages.Add("attack");
					} else if (Input.GetKeyDown(KeyCode.D)) {
						Fox_stats.animator.SetInteger("direction", 0);
						messages.Add("attack");
					} else if (Input.GetKeyDown(KeyCode.S)) {
						Fox_stats.animator.SetInteger("direction", 3);
						messages.Add("attack");
					} else if (Input.GetKeyDown(KeyCode.A)) {
						Fox_stats.animator.SetInteger("direction", 2);
						messages.Add("attack");
					}
				}
			} else if (!Fox_stats.casting_orb) {
				if (Input.GetKeyDown(KeyCode.W)) {
					messages.Add("move_n");
				} else if (Input.GetKeyDown(KeyCode.D)) {
					messages.Add("move_e");
				} else if (Input.GetKeyDown(KeyCode.S)) {
					messages.Add("move_s");
				} else if (Input.GetKeyDown(KeyCode.A)) {
					messages.Add("move_w");
				}
			}
			float now = Time.time;
			// Emits a hero turn every TIMEDELAY_HERO_INPUT (0.5 s) and an enemy turn every
			// TIMEDELAY_ENEMY (1 s) of game time; a long frame still yields just one of each.
			if (now > next_input_time) {
				this.next_input_time = (float)(now + TIMEDELAY_HERO_INPUT);
				messages.Add("hero turn");
			}
			if (now > next_enemy_time) {
				this.next_enemy_time = (float)(now + TIMEDELAY_ENEMY);
				messages.Add("enemy turn");
			}
		}
		// Runs every frame, paused or not, so unpause and the messages queued by OnGUI are still
		// handled.
		HandleMessages();
	}
	/// <summary>
	/// Returns a new array; bounds are not checked here but by CheckMove.
	/// </summary>
	public int[] MoveCoords(int[] coords, int dx, int dy) {
		int x = coords[0];
		int y = coords[1];
		x = checked(x + dx);
		y = checked(y + dy);
		return new int[] {x,y};
	}
	/// <summary>
	/// Tile to world position, using CHARACTER_DRAW_Z so characters draw in front of the tiles at z
	/// = 1.
	/// </summary>
	public Vector3 GetWorldCoords(int[] tile_coords) {
		int x = tile_coords[0];
		int y = tile_coords[1];
		return new Vector3((float)(x * TILE_SIZE), (float)(y * TILE_SIZE), (float)CHARACTER_DRAW_Z);
	}
	public void HandleMessages() {
		// Hero coordinates are read once, before the loop. If two moves are queued in one batch,
		// each starts from the original tile and the later successful move decides where the hero
		// ends up.
		int[] hero_coords = this.Fox_stats.coords;
		int hero_x = hero_coords[0];
		int hero_y = hero_coords[1];
		foreach (string message in this.messages) {
			// Move messages queued before charging began are dropped here if the hero is charging
			// by the time they are handled.
			if (message == "move_n" && !this.Fox_stats.charging) {
				Fox_stats.animator.SetInteger("direction", 1);
				int[] target = MoveCoords(new int[] {hero_x,hero_y}, 0, 1);
				if (CheckMove(target)) {
					PlaceHeroAt(Fox_stats, target);
				}
			} else if (message == "move_s" && !this.Fox_stats.charging) {
				Fox_stats.animator.SetInteger("direction", 3);
				int[] target = MoveCoords(new int[] {hero_x,hero_y}, 0, -1);
				if (CheckMove(target)) {
					PlaceHeroAt(Fox_stats, target);
				}
			} else if (message == "move_e" && !this.Fox_stats.charging) {
				Fox_stats.animator.SetInteger("direction", 0);
				int[] target = MoveCoords(new int[] {hero_x,hero_y}, 1, 0);
				if (CheckMove(target)) {
					PlaceHeroAt(Fox_stats, target);
				}
			} else if (message == "move_w" && !this.Fox_stats.charging) {
				Fox_stats.animator.SetInteger("direction", 2);
				int[] target = MoveCoords(new int[] {hero_x,hero_y}, -1, 0);
				if (CheckMove(target)) {
					PlaceHeroAt(Fox_stats, target);
				}
			} else if (message == "spell1") {
				int cost = SPELL_COSTS[0];
				if (Fox_stats.dreams >= cost) {
					Fox_stats.dreams = checked(Fox_stats.dreams - cost);
					Fox_stats.Shoot();
				}
			} else if (message == "spell2") {
				int cost = SPELL_COSTS[1];
				if (Fox_stats.dreams >= cost) {
					Fox_stats.dreams = checked(Fox_stats.dreams - cost);
					// Banish All calls Die(false) on every Foe-tagged object.
					GameObject[] foes = GameObject.FindGameObjectsWithTag("Foe");
					for (int index = 0; index < foes.Length; ++index) {
						Foe enemy = foes[index].GetComponent("Foe") as Foe;
						enemy.Die(false);
					}
				}
			} else if (message == "spell3") {
				UnityEngine.Debug.Log("Spell 3");
				int cost = SPELL_COSTS[2];
				if (Fox_stats.dreams >= cost) {
					TileData tile = lands[hero_x, hero_y];
					UnityEngine.Debug.Log(hero_x + "," + hero_y);
					// Iron-Walled World cast on the gate pays the cost and then runs the win
					// check; a win pauses in the "win" state and switches the music.
					if (tile.structure == "gate") {
						UnityEngine.Debug.Log("IWW was cast at the gate.");
						Fox_stats.dreams = checked(Fox_stats.dreams - cost);
						if (CheckForWinCondition()) {
							UnityEngine.Debug.Log("You win!");
							state_paused = true;
							which_pause_state = "win";
							this.audio.clip = music_win;
							this.audio.Play();
						}
					} else {
						if (tile.structure == "town") {
							// Casting on a town skips the rest of this message without paying the
							// cost.
							continue;
						}
						UnityEngine.Debug.Log("IWW cast at a \'corner\'.");
						Fox_stats.dreams = checked(Fox_stats.dreams - cost);
						GameObject tile_object = tile.gameObject;
						seal_locations.Add(new int[] {hero_x,hero_y});
						GameObject seal_fx = (GameObject)Instantiate(fx_seal, tile_object.transform.position + new Vector3(0f, 0f, -0.5f), tile_object.transform.rotation);
						seal_effects.Add(seal_fx);
						UnityEngine.Debug.Log(seal_locations[-1]);
						// When a fifth seal is added, the oldest location and its effect are
						// dropped, so at most four seals count toward the win.
						if (seal_locations.Count == 5) {
							this.seal_locations = seal_locations.GetRange(1);
							UnityEngine.Object.Destroy((UnityEngine.Object)seal_effects[0]);
							this.seal_effects = seal_effects.GetRange(1);
						}
						tile.structure = "seal";
						// Each corner seal raises the enemy spawn odds by 3 in 99, starting from
						// 12.
						ENEMY_SPAWN_CHANCE = checked(ENEMY_SPAWN_CHANCE + 3);
					}
				}
			} else if (message == "spell4") {
				UnityEngine.Debug.Log("Spell 4");
				int cost = SPELL_COSTS[3];
				// Iron Body stops once health_max reaches 8.
				if (Fox_stats.dreams >= cost && Fox_stats.health_max < 8) {
					Fox_stats.dreams = checked(Fox_stats.dreams - cost);
					Fox_stats.health_max = checked(Fox_stats.health_max + 1);
					Fox_stats.ChangeHealth(1, true);
				}
			} else if (message == "spell5") {
				UnityEngine.Debug.Log("Spell 5");
				int cost = SPELL_COSTS[4];
				if (Fox_stats.dreams >= cost) {
					Fox_stats.dreams = checked(Fox_stats.dreams - cost);
					// Create Plains turns the hero's tile into grass and then calls
					// ChangeHarmony(0).
					lands[hero_x, hero_y].terrain = "grass";
					lands[hero_x, hero_y].ChangeHarmony(0);
				}
			} else if (message == "testharmony") {
				lands[hero_x, hero_y].ChangeHarmony(1);
			} else if (message == "fireball") {
				Fox_stats.Shoot();
			} else if (message == "release charge") {
				Fox_stats.DestroyAura();
				Fox_stats.charge_level = 0;
			} else if (message == "attack") {
				Fox_stats.Attack();
			} else if (message == "pause") {
				// A pause request during game over is ignored. Unpause is ignored in both game
				// over and win, so those screens stay paused until Reset.
				if (which_pause_state != "game over") {
					state_paused = true;
					which_pause_state = "regular pause";
					this.gameObject.audio.Stop();
				}
			} else if (message == "unpause") {
				if (which_pause_state != "game over" && which_pause_state != "win") {
					state_paused = false;
					which_pause_state = "regular pause";
					this.gameObject.audio.Play();
				}
			} else if (message == "enemy turn") {
				// Every foe acts once per enemy turn before the chance to spawn a new one.
				GameObject[] foes = GameObject.FindGameObjectsWithTag("Foe");
				for (int index = 0; index < foes.Length; ++index) {
					FoeAct(foes[index]);
				}
				if (UnityEngine.Random.Range(0, 99) < ENEMY_SPAWN_CHANCE) {
					SpawnEnemy();
				}
			} else if (message == "hero turn") {
				// Standing on the gate or a town gives a 45-in-99 chance per hero turn to heal 1
				// health.
				if (lands[hero_x, hero_y].structure == "gate" || lands[hero_x, hero_y].structure == "town") {
					if (UnityEngine.Random.Range(0, 99) < 45) {
						Fox_stats.ChangeHealth(1, false);
					}
				}
				foreach (int x in Builtins.range(WORLD_SIZE)) {
					foreach (int y in Builtins.range(WORLD_SIZE)) {
						TileData tile = lands[x, y];
						// Only tiles below DESTROYED with a non-empty structure type do anything;
						// a destroyed town gives neither healing nor dreams.
						if (tile.harmony < DESTROYED) {
							StructureData structure = tile.transform.Find("Structure").GetComponent("StructureData") as StructureData;
							string structure_type = structure.structure_type;
							if (structure_type == String.Empty) {
								continue;
							}
							if (structure_type == "town") {
								// Each town gives each in-grid neighbour that is not destroyed a
								// 2-in-99 chance of ChangeHarmony(-1), then gives a 10-in-99
								// chance of one dream for the town itself.
								List neighbours = GetAdjacentCoords(new int[] {x,y});
								foreach (int[] neighbour in neighbours) {
									TileData neighbour_tile = lands[neighbour[0], neighbour[1]];
									if (neighbour_tile.harmony < DESTROYED && UnityEngine.Random.Range(0, 99) < TOWN_HEAL_CHANCE) {
										neighbour_tile.ChangeHarmony(-1);
									}
								}
								if (UnityEngine.Random.Range(0, 99) < TOWN_DREAMS_CHANCE) {
									Fox_stats.ChangeDreams(1);
								}
							}
						}
					}
				}
			}
		}
		// The list is replaced instead of cleared after the loop, so nothing is added while
		// foreach is still walking it.
		this.messages = new List();
	}
	/// <summary>
	/// Win requires exactly four seals. Each must still be marked "seal", not be destroyed, sit on
	/// a distinct tile, and share one terrain.
	/// </summary>
	public bool CheckForWinCondition() {
		bool won = seal_locations.Count == 4;
		string corner_terrain = String.Empty;
		List sealed_tiles = new List();
		foreach (int[] location in this.seal_locations) {
			TileData tile = lands[location[0], location[1]];
			if (tile.structure != "seal" || tile.harmony == DESTROYED || sealed_tiles.Contains(tile)) {
				won = false;
			}
			sealed_tiles.Add(tile);
			if (corner_terrain == String.Empty) {
				corner_terrain = tile.terrain;
			} else if (tile.terrain != corner_terrain) {
				won = false;
			}
		}
		UnityEngine.Debug.Log("Got past all-terrain check");
		List x_values = new List();
		List y_values = new List();
		// The seals must use at most two distinct x and two distinct y values, which means they
		// form a rectangle's corners. Values are boxed ints, and Contains compares them by value.
		foreach (int[] location in this.seal_locations) {
			object x = location[0];
			object y = location[1];
			if (!x_values.Contains(x)) {
				x_values.Add(x);
			}
			if (!y_values.Contains(y)) {
				y_values.Add(y);
			}
			UnityEngine.Debug.Log("The list of X values: ");
			foreach (object value in x_values) {
				UnityEngine.Debug.Log(value);
			}
			UnityEngine.Debug.Log("Y values:");
			foreach (object value in y_values) {
				UnityEngine.Debug.Log(value);
			}
			UnityEngine.Debug.Log(x_values.Count + ", " + y_values.Count);
			if (x_values.Count > 2 || y_values.Count > 2) {
				won = false;
				UnityEngine.Debug.Log("Failed the quad test.");
			}
		}
		int low_x = -1;
		int high_x = -1;
		int low_y = -1;
		int high_y = -1;
		// Every x must lie on either side of the gate. Seals at (2,3), (2,11), (10,3) and (10,11)
		// give low_x 2, high_x 10, low_y 3 and high_y 11, which passes. A seal in the gate's
		// column or row leaves a bound at -1 and fails.
		foreach (int x in x_values) {
			if (x < GATE_LOCATION[0]) {
				low_x = x;
			} else if (x > GATE_LOCATION[0]) {
				high_x = x;
			}
		}
		foreach (int y in y_values) {
			if (y < GATE_LOCATION[1]) {
				low_y = y;
			} else if (y > GATE_LOCATION[1]) {
				high_y = y;
			}
		}
		if (low_x == -1 || high_x == -1 || low_y == -1 || high_y == -1) {
			won = false;
			UnityEngine.Debug.Log("Good job, hero, but your rectangle didn\'t include the Gate!");
		}
		return won;
	}
	/// <summary>
	/// Returns up to four orthogonal neighbours clipped to the grid: two for a corner, three for an
	/// edge tile.
	/// </summary>
	public List GetAdjacentCoords(int[] coords) {
		int x = coords[0];
		int y = coords[1];
		List adjacent = new List();
		int[][] candidates = checked(new int[][] {new int[] {x-1,y}, new int[] {x+1,y}, new int[] {x,y-1}, new int[] {x,y+1}});
		foreach (int[] candidate in candidates) {
			int candidate_x = candidate[0];
			int candidate_y = candidate[1];
			if (candidate_x > -1 && candidate_y > -1 && candidate_x < WORLD_SIZE && candidate_y < WORLD_SIZE) {
				adjacent.Add(new int[] {candidate_x,candidate_y});
			}
		}
		return adjacent;
	}
	/// <summary>
	/// Frees the dead creature's tile and sets its terrain to mountain for a tengu and to null for
	/// any other species before calling ChangeHarmony(0).
	/// </summary>
	public void NotifyOfCreatureDeath(int[] coords, string species) {
		lands[coords[0], coords[1]].Claim(false);
		string new_terrain = null;
		if (species == "tengu") {
			new_terrain = "mountain";
		}
		lands[coords[0], coords[1]].terrain = new_terrain;
		lands[coords[0], coords[1]].ChangeHarmony(0);
	}
	/// <summary>
	/// Enters game over, plays the losing music, removes the decorative gate effects and moves the
	/// fire-rain effect to the gate. The existing instance is reused if present, otherwise a new
	/// one is spawned from the hero's fx_die.
	/// </summary>
	public void NotifyOfHeroDeath() {
		this.state_paused = true;
		this.which_pause_state = "game over";
		this.audio.clip = music_lose;
		this.audio.Play();
		GameObject gate_effects = GameObject.Find("DecorativeGateEffects");
		UnityEngine.Object.Destroy(gate_effects);
		GameObject fire_rain = GameObject.Find("FX_FireRain(Clone)");
		if (fire_rain == null) {
			fire_rain = (GameObject)Instantiate(Fox_stats.fx_die, Fox_stats.transform.position, Fox_stats.transform.rotation);
		}
		fire_rain.transform.position = new Vector3(GATE_LOCATION[0], GATE_LOCATION[1], 0f);
	}
	public void NotifyOrbDestroyed() {
		Fox_stats.StopSpellOrb();
	}
	public void NotifyGateWasDestroyed() {
		// Ignored while paused, so a gate loss during a pause or after a win does not switch to
		// game over.
		if (!state_paused) {
			NotifyOfHeroDeath();
		}
	}
	/// <summary>
	/// Heals the hero's current tile, not the gate's tile. Only when ChangeHarmony reports success
	/// does it show the good effect and heal the in-grid neighbours.
	/// </summary>
	public void NotifyGateWasHit() {
		Fox_stats.DestroyAura();
		int[] hero_coords = this.Fox_stats.coords;
		int hero_x = hero_coords[0];
		int hero_y = hero_coords[1];
		TileData tile = lands[hero_x, hero_y];
		bool healed = tile.ChangeHarmony(-1);
		List neighbours = GetAdjacentCoords(new int[] {hero_x,hero_y});
		if (healed) {
			GameObject tile_object = tile.gameObject;
			Instantiate(this.fx_good, tile_object.transform.position + new Vector3(0f, 0f, -0.5f), tile_object.transform.rotation);
			foreach (int[] neighbour in neighbours) {
				TileData neighbour_tile = lands[neighbour[0], neighbour[1]];
				neighbour_tile.ChangeHarmony(-1);
			}
		}
	}
	/// <summary>
	/// Moves a character only if the target tile is unclaimed: it releases the old tile, updates
	/// coords and position, then claims the new tile. Returns true when the move happened.
	/// </summary>
	public bool PlaceHeroAt(Character c, int[] coords) {
		bool occupied = lands[coords[0], coords[1]].claimed;
		if (!occupied) {
			Character character = c.GetComponent<Character>();
			int[] old_coords = character.coords;
			int x = old_coords[0];
			int y = old_coords[1];
			lands[x, y].Claim(false);
			c.SetCoords(coords);
			c.transform.position = GetWorldCoords(coords);
			lands[coords[0], coords[1]].Claim(true);
		}
		return !occupied;
	}
	/// <summary>
	/// Same claim-and-move sequence as PlaceHeroAt, used for foes.
	/// </summary>
	public bool PlaceAt(Character c, int[] coords) {
		bool occupied = lands[coords[0], coords[1]].claimed;
		if (!occupied) {
			Character character = c.GetComponent<Character>();
			int[] old_coords = character.coords;
			int x = old_coords[0];
			int y = old_coords[1];
			lands[x, y].Claim(false);
			character.SetCoords(coords);
			c.transform.position = GetWorldCoords(coords);
			lands[coords[0], coords[1]].Claim(true);
		}
		return !occupied;
	}
	/// <summary>
	/// Spawns nothing at the cap of six foes. Otherwise it makes up to 20 random picks for an
	/// unclaimed tile whose harmony is exactly DESTROYED - 1 (that is 2) and gives up silently if
	/// none is found.
	/// </summary>
	public void SpawnEnemy() {
		if (GameObject.FindGameObjectsWithTag("Foe").Length < MAX_ENEMIES_AT_ONCE) {
			int tries_left = 20;
			bool found = false;
			int x = 0;
			int y = 0;
			while (tries_left > 0 && !found) {
				x = UnityEngine.Random.Range(0, WORLD_SIZE);
				y = UnityEngine.Random.Range(0, WORLD_SIZE);
				if (lands[x, y].harmony == checked(DESTROYED - 1) && !lands[x, y].claimed) {
					found = true;
				} else {
					tries_left = checked(tries_left - 1);
				}
			}
			if (!found) {
				return;
			}
			// The new foe shows the gate sprite, is named Tengu, claims its tile and starts facing
			// south (3).
			GameObject foe_object = (GameObject)Instantiate(this.Foe, new Vector3((float)(x * TILE_SIZE), (float)(y * TILE_SIZE), (float)CHARACTER_DRAW_Z), Quaternion.identity);
			SpriteRenderer renderer = foe_object.GetComponent("SpriteRenderer") as SpriteRenderer;
			renderer.sprite = this.gate;
			foe_object.name = "Tengu";
			Foe enemy = foe_object.GetComponent("Foe") as Foe;
			enemy.coords = new int[] {x, y};
			lands[x, y].Claim(true);
			enemy.animator.SetInteger("direction", 3);
		}
	}
	public void FoeAct(GameObject foe) {
		Foe enemy = foe.GetComponent("Foe") as Foe;
		int[] enemy_coords = enemy.coords;
		int enemy_x = enemy_coords[0];
		int enemy_y = enemy_coords[1];
		TileData tile = lands[enemy_x, enemy_y];
		// With odds of 50 in 99, the foe turns toward an orthogonally adjacent hero, or otherwise
		// faces a random direction from 0 to 3.
		int roll = UnityEngine.Random.Range(0, 99);
		if (roll < 50) {
			int[] hero_coords = Fox_stats.coords;
			int hero_x = hero_coords[0];
			int hero_y = hero_coords[1];
			bool adjacent = false;
			int old_direction = enemy.animator.GetInteger("direction");
			int direction;
			if (OrthoDistance(new int[] {enemy_x,enemy_y}, new int[] {hero_x,hero_y}) == 1) {
				adjacent = true;
				if (hero_x > enemy_x) {
					direction = 0;
				} else if (hero_x < enemy_x) {
					direction = 2;
				} else if (hero_y > enemy_y) {
					direction = 1;
				} else {
					direction = 3;
				}
			} else {
				direction = UnityEngine.Random.Range(0, 4);
			}
			enemy.SetFacing(direction);
			// An adjacent foe attacks if it was already facing that way, or otherwise with odds of
			// 35 in 99.
			if (direction == old_direction || UnityEngine.Random.Range(0, 99) < 35) {
				if (adjacent) {
					enemy.Attack();
				}
			}
		}
		// With odds of 20 in 99, the foe darkens its own tile by one step. If that reaches
		// DESTROYED, it tries to flee, or else dies.
		if (UnityEngine.Random.Range(0, 99) < ENEMY_DAMAGE_CHANCE) {
			tile.ChangeHarmony(1);
			if (tile.harmony == DESTROYED) {
				GameObject tile_object = tile.gameObject;
				Instantiate(fx_evil, tile_object.transform.position + new Vector3(0f, 0f, -0.5f), tile_object.transform.rotation);
				// With odds of 90 in 99, the foe makes eight random neighbour picks with repeats
				// allowed and moves to the first that is not destroyed and not claimed; if all
				// fail, it dies.
				if (UnityEngine.Random.Range(0, 99) < 90) {
					List neighbours = GetAdjacentCoords(enemy.coords);
					for (int attempt = 0; attempt < 8; attempt++) {
						int[] spot = (int[])neighbours[UnityEngine.Random.Range(0, neighbours.Count)];
						enemy_x = spot[0];
						enemy_y = spot[1];
						TileData next_tile = lands[enemy_x, enemy_y];
						if (next_tile.harmony < DESTROYED && !next_tile.claimed && PlaceAt(enemy, new int[] {enemy_x,enemy_y})) {
							return;
						}
					}
				}
				enemy.Die(false);
			}
		}
	}
	/// <summary>
	/// Checks grid bounds and that the tile is not destroyed; occupancy is left to PlaceHeroAt.
	/// </summary>
	public bool CheckMove(int[] coords) {
		int x = coords[0];
		int y = coords[1];
		bool allowed = x > -1;
		if (allowed) {
			allowed = y > -1;
		}
		if (allowed) {
			allowed = x < WORLD_SIZE;
		}
		if (allowed) {
			allowed = y < WORLD_SIZE;
		}
		if (allowed) {
			allowed = lands[x, y].harmony < DESTROYED;
		}
		return allowed;
	}
	/// <summary>
	/// Sets only the tile's structure string, leaving the sprite and StructureData untouched,
	/// unlike PlaceStructure.
	/// </summary>
	public void CreateStructure(string structure, int[] coords) {
		int x = coords[0];
		int y = coords[1];
		lands[x, y].structure = structure;
	}
	/// <summary>
	/// Unity calls this when the pointer enters this object's collider; the cursor hotspot is the
	/// texture's top-left corner.
	/// </summary>
	public void OnMouseEnter() {
		Cursor.SetCursor(this.cursor_texture, Vector2.zero, CursorMode.Auto);
	}
	/// <summary>
	/// Immediate-mode GUI that can run several times per frame; buttons only queue messages, which
	/// are handled on the next Update.
	/// </summary>
	public void OnGUI() {
		GUI.skin = tsc.skin;
		int dreams = Fox_stats.dreams;
		GUI.Box(new Rect(0f, 270f, 250f, 70f), "Dreams: " + dreams);
		// Reset reloads the scene named World, rebuilding the map from scratch.
		if (GUI.Button(new Rect(800f, 500f, 100f, 50f), "Reset")) {
			Application.LoadLevel("World");
		}
		// The Instructions button opens its overlay only when not paused, and closes it only when
		// it is the current pause state.
		if (GUI.Button(new Rect(800f, 550f, 100f, 50f), "Instructions")) {
			if (!state_paused) {
				state_paused = true;
				which_pause_state = "instructions";
			} else if (which_pause_state == "instructions") {
				state_paused = false;
			}
		}
		// Each spell button is drawn only while the hero can afford it; the keyboard path checks
		// the cost again when the message is handled.
		if (dreams >= SPELL_COSTS[0] && GUI.Button(new Rect(5f, 350f, 200f, 50f), new GUIContent("Q: Fireball (" + SPELL_COSTS[0] + ")", ICON_SPELL1))) {
			messages.Add("spell1");
		}
		if (dreams >= SPELL_COSTS[1] && GUI.Button(new Rect(5f, 400f, 200f, 50f), new GUIContent("2: Banish All (" + SPELL_COSTS[1] + ")", ICON_SPELL2))) {
			messages.Add("spell2");
		}
		if (dreams >= SPELL_COSTS[2] && GUI.Button(new Rect(5f, 450f, 200f, 50f), new GUIContent("E: Iron-Walled World (" + SPELL_COSTS[2] + ")", ICON_SPELL3))) {
			messages.Add("spell3");
		}
		if (dreams >= SPELL_COSTS[3] && GUI.Button(new Rect(5f, 500f, 200f, 50f), new GUIContent("R: Iron Body (" + SPELL_COSTS[3] + ")", ICON_SPELL4))) {
			messages.Add("spell4");
		}
		if (dreams >= SPELL_COSTS[4] && GUI.Button(new Rect(5f, 550f, 200f, 50f), new GUIContent("T: Create Plains (" + SPELL_COSTS[4] + ")", ICON_SPELL5))) {
			messages.Add("spell5");
		}
		GUI.Box(new Rect(800f, 150f, 150f, 100f), "Charge: " + (Fox_stats.charge_level == 1));
		GUI.Box(new Rect(250f, 0f, 600f, 60f), "Experiment. WASD to move, hold LMB and mouse to steer orb.");
		if (mouse_slippery) {
			if (GUI.Button(new Rect(800f, 250f, 150f, 75f), "Slippery (click me)")) {
				this.mouse_slippery = false;
			}
		} else {
			if (GUI.Button(new Rect(800f, 250f, 150f, 75f), "Smooth (click me)")) {
				this.mouse_slippery = true;
			}
		}
		// Any pause state other than game over or win, including a regular pause, also draws the
		// instructions box through the final else.
		if (state_paused) {
			if (which_pause_state == "regular pause") {
				GUI.Box(new Rect(400f, 250f, 300f, 100f), "Paused");
			}
			if (which_pause_state == "game over") {
				GUI.Box(new Rect(400f, 500f, 300f, 100f), "This world\'s fate is sealed...\n ~ The End ~");
			} else if (which_pause_state == "win") {
				GUI.Box(new Rect(0f, 200f, 250f, 70f), "Score: " + Fox_stats.score);
				GUI.Box(new Rect(250f, 200f, 550f, 175f), "This world has been saved from the endless demon invasion. Its people can now live in peace! But there are still frontiers, calling to you to expand and explore once more...\n~ The End, for now! ~");
				GUI.Box(new Rect(250f, 450f, 550f, 150f), this.CREDITS_TEXT);
			} else {
				GUI.Box(new Rect(250f, 50f, 550f, 500f), this.INSTRUCTIONS);
			}
		}
	}
}

/*
 * Holds per-tile grid state: terrain, harmony level, structure name and claim flag, with renderers
 * for the tile and its "Structure" child. ChangeHarmony clamps harmony to 0..3 and swaps in the
 * matching terrain sprite variant from TilesetConstants. At 3 it hides both renderers instead. A
 * gate tile reaching 3 notifies whichever tilemap component the controller has.
 */
using UnityEngine;

[System.Serializable]
public class TileData : MonoBehaviour {
	public TileMap tilemap;
	public TileMapUsingMouse tilemap_using_mouse;

	// common
	public string land_name;
	public string terrain;
	public int harmony;
	protected SpriteRenderer sprite_renderer;
	protected SpriteRenderer structure_sprite_renderer;
	public string structure;


	// special
	public GameObject TilesetConstants;
	public TilesetConstants tsc;
	/// <summary>
	/// Harmony level at which the tile counts as destroyed and stops drawing.
	/// </summary>
	protected readonly int DESTROYED = 3;
	public bool claimed;



	public TileData () {}

	public void Awake () {
		GameObject controller = GameObject.FindGameObjectWithTag("GameController");
		tilemap = (TileMap)controller.GetComponent("TileMap");
		tilemap_using_mouse = (TileMapUsingMouse)controller.GetComponent("TileMapUsingMouse");

		land_name = "Wildlands";
		harmony = 0;

		sprite_renderer = GetComponent("SpriteRenderer") as SpriteRenderer;
		structure_sprite_renderer = transform.Find("Structure").GetComponent("SpriteRenderer") as SpriteRenderer;

		TilesetConstants = GameObject.Find("ConstantsHolder");
		tsc = TilesetConstants.GetComponent<TilesetConstants>();
	}
	
	public void Claim ( bool claim ){	// can the Creatures walk onto this space, use it, etc?
		claimed = claim;
	}
	
	// magic power / light or corruption value of THIS tile
	public bool ChangeHarmony ( int n ){
		int marker = harmony;
		
		// Harmony is clamped to 0..3. For example, harmony 2 with n = +5 becomes 3, and 1 with n =
		// -4 becomes 0.
		harmony = Mathf.Min(DESTROYED, Mathf.Max(0, harmony+n));
		
		structure_sprite_renderer.enabled = harmony==DESTROYED? false: true;
		Sprite changed_sprite = null;
		// The gate notice fires on every call that leaves harmony at 3, even if it was already 3
		// before the call.
		if (harmony == DESTROYED){
			sprite_renderer.enabled = false;
			if (structure == "gate"){
				if (tilemap) tilemap.NotifyGateWasDestroyed(); else tilemap_using_mouse.NotifyGateWasDestroyed();
			}
		}
		else {
			sprite_renderer.enabled = true;
			if (terrain == "desert"){
				if (harmony == 0){
					changed_sprite = tsc.desert;
				}
				else if (harmony == 1){
					changed_sprite = tsc.desert1;
				}
				else if (harmony == 2){
					changed_sprite = tsc.desert2;
				}
			}
			else if (terrain == "dirt"){
				if (harmony == 0){
					changed_sprite = tsc.dirt;
				}
				else if (harmony == 1){
					changed_sprite = tsc.dirt1;
				}
				else if (harmony == 2){
					changed_sprite = tsc.dirt2;
				}
			}
			else if (terrain == "forest"){
				if (harmony == 0){
					changed_sprite = tsc.forest;
				}
				else if (harmony == 1){
					changed_sprite = tsc.forest1;
				}
				else if (harmony == 2){
					changed_sprite = tsc.forest2;
				}
			}
			else if (terrain == "grass"){
				if (harmony == 0){
					changed_sprite = tsc.grass;
				}
				else if (harmony == 1){
					changed_sprite = tsc.grass1;
				}
				else if (harmony == 2){
					changed_sprite = tsc.grass2;
				}
			}
			else if (terrain == "mountain"){
				if (harmony == 0){
					changed_sprite = tsc.mountain;
				}
				else if (harmony == 1){
					changed_sprite = tsc.mountain1;
				}
				else if (harmony == 2){
					changed_sprite = tsc.mountain2;
				}
			}
			else if (terrain == "water"){
				if (harmony == 0){
					changed_sprite = tsc.water;
				}
				else if (harmony == 1){
					changed_sprite = tsc.water1;
				}
				else if (harmony == 2){
					changed_sprite = tsc.water2;
				}
			}
			else {
				Debug.LogError("Invalid terrain!");
			}
			
			// This is also reached after the terrain error, since no sprite is picked for an
			// unknown terrain.
			if (changed_sprite == null){
				Debug.LogError("Somehow getting out-of-bounds Harmony ratings.");
			}
		}
		
		// When the tile is destroyed, the sprite is set to null while its renderer is hidden.
		sprite_renderer.sprite = changed_sprite;
		
		// Returns true only if clamping left harmony at a new value, so pushing past 0 or 3
		// returns false.
		return harmony != marker;
	}
	
	public void Update ( ){
		
	}
}

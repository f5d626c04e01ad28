/*
 * Enemy Character with its own stats, the faction "evil" and a species. It reports its death and
 * grid coords to whichever tilemap exists, and a kill credited to the hero gives the hero its
 * dreams.
 */
using UnityEngine;

[System.Serializable]
public class Foe : Character {
	public string species;

	public Foe () {}

	public override void Awake () {
		// Replaces Character.Awake entirely, so fields not set here, such as shooting_force, keep
		// their serialized values. The hero is found by the object name "Fox".
		hero = (Character)GameObject.Find("Fox").GetComponent("Character");
		
		coords = new int[] {10, 10};

		GameObject controller = GameObject.FindGameObjectWithTag("GameController");
		tilemap = controller.GetComponent("TileMap") as TileMap;
		tilemap_using_mouse = controller.GetComponent("TileMapUsingMouse") as TileMapUsingMouse;

		health = 3;
		health_max = 4;
		dreams = 1;
		animator = GetComponent<Animator>();
		animator.speed = 0.3f;

		attack_power_melee = 1;
		cooldown_time_melee = 0.25f;
		cooldown_time_melee_remaining = 0;

		faction = "evil";
		species = "tengu";

		hero = (Character)GameObject.Find("Fox").GetComponent("Character");
	}
	
	public override void Die ( bool slain_by_hero ){
     		// Only a hero kill shows fx_die and transfers dreams. Otherwise the foe vanishes
     		// quietly.
     		if (slain_by_hero){
     			Instantiate(fx_die, transform.position, transform.rotation);
     			hero.ChangeDreams(dreams);
     		}
     		else {
     			Instantiate(fx_silent_vanish, transform.position, transform.rotation);
     		}
		
		if (tilemap) tilemap.NotifyOfCreatureDeath(coords, species); else tilemap_using_mouse.NotifyOfCreatureDeath(coords, species);
	
     		Destroy( gameObject );
     }
     
     /// <summary>
     /// Unlike the base version, healing plays no effect, and a lethal hit passes caused_by_hero on
     /// to Die and returns false.
     /// </summary>
     public override bool ChangeHealth ( int n, bool caused_by_hero ){
		Debug.Log( "Foe took damage: " + n );

		int marker = health;
		
		health = Mathf.Min(health_max, Mathf.Max( 0, health+n ));
		
		if ( health > marker ){
			// healing
			return true;
		}
		else if ( health < marker ){
			// damage
			SpawnPopupMessage( (marker-health).ToString() );
			if ( health == 0 ){
				Die(caused_by_hero);
				return false;
			}
			return true;
		}
		
		return health>0;
	}
}

/*
 * Player character on a tile grid, with health, dreams, melee and fireball attacks, damage popups
 * and death. Awake fetches both tilemap variants from the GameController, and death is reported to
 * TileMap when present, else to TileMapUsingMouse. Attacks read the animator's direction (0 right,
 * 1 up, 2 left, 3 down) and pass damage and faction to the spawned AttackHit, which calls
 * ChangeHealth on whatever it touches. Foe overrides Awake, Die and ChangeHealth.
 */
using UnityEngine;

[System.Serializable]
public class Character : MonoBehaviour {
	public TileMap tilemap;
	public TileMapUsingMouse tilemap_using_mouse;

	// common
	public string my_name;
	public int[] coords;
	public int health;
	public int health_max;
	public int dreams;
	public int score;
	public Animator animator;
	public GameObject fx_heal;
	public GameObject fx_fireball;
	public GameObject fx_melee;
	public AudioClip sound_lowhealth;

	// misc
	public int attack_power_melee;
	public int shooting_force;
	public float cooldown_time_melee;
	public float cooldown_time_melee_remaining;
	public Character hero;
	public Transform popup;
	public GameObject fx_die;
	public GameObject fx_silent_vanish;

	// emerging new gameplay features
	public string faction;
	public bool charging;
	public float charge_level;
	public bool casting_orb;

	// special effects use
	public GameObject aura_instance;
	public GameObject charge_orb_instance;

	public virtual void Awake () {
		GameObject controller = GameObject.FindGameObjectWithTag("GameController");
		tilemap = controller.GetComponent("TileMap") as TileMap;
		tilemap_using_mouse = controller.GetComponent("TileMapUsingMouse") as TileMapUsingMouse;

		my_name = "Amagi";
		
		// Grid position as x, y. Attack uses it directly as world coordinates, so SetCoords must
		// keep it current.
		coords = new int[2];

		health = 4;
		health_max = 4;
		dreams = 0;
		score = 0;
		animator = GetComponent<Animator>();
		animator.speed = 0.3f;

		attack_power_melee = 2;
		shooting_force = 500;
		cooldown_time_melee = 0.25f;
		cooldown_time_melee_remaining = 0;

		faction = "good";
		charging = false;
		charge_level = 0;
		casting_orb = false;
	}
	
	public void Update ( ){
		cooldown_time_melee_remaining = Mathf.Max(0,cooldown_time_melee_remaining-Time.deltaTime);
	}
	
	public void SetFacing ( int direction ){
		animator.SetInteger("direction", direction);
	}
	
	public void DestroyAura ( ){
		if (aura_instance){
			Destroy( aura_instance );
		}
	}
	
	
	public void Attack ( ){
		int direction = animator.GetInteger("direction");
		
		Vector3 spawn_position = new Vector3();
		// Places the hit one tile beside coords in the facing direction. Any other direction value
		// leaves the spawn point at the world origin.
		if ( direction == 0 ){
			spawn_position = new Vector3 ( coords[0]+1, coords[1], transform.position.z );
		}
		else if ( direction == 1 ){
			spawn_position = new Vector3 ( coords[0], coords[1]+1, transform.position.z );
		}
		else if ( direction == 2 ){
			spawn_position = new Vector3 ( coords[0]-1, coords[1], transform.position.z );
		}
		else if ( direction == 3 ){
			spawn_position = new Vector3 ( coords[0], coords[1]-1, transform.position.z );
		}
		
		GameObject melee_hit = (GameObject)Instantiate(fx_melee, spawn_position, transform.rotation);
		AttackHit melee_script = (AttackHit)melee_hit.GetComponent("AttackHit");
		// These are set after Instantiate, so they replace AttackHit's Awake defaults. The faction
		// keeps the hit from damaging this character's own side.
		melee_script.damage = attack_power_melee;
		melee_script.faction_tag = faction;
		

		// A melee swing uses up any charge and removes the aura.
		charging = false;
		charge_level = 0;
		
		DestroyAura();
	}
	
	public void StopSpellOrb ( ){
		if (charge_orb_instance){
			Destroy( charge_orb_instance ); 
		}
		casting_orb = false;
	}
	
	
	
	// useful function (getter and setters)
	public void SetCoords ( int[] new_coords ){
		coords = new_coords;
	}
	
	public void ChangeDreams ( int n ){
		dreams = Mathf.Max( 0, dreams+n );
	}
	
	public void SpawnPopupMessage ( string s ){
		// GUIText is placed in viewport space (0 to 1), so the world position is converted and
		// then raised by a tenth of the screen height.
		Vector3 spawnpoint = Camera.main.WorldToViewportPoint( transform.position );
		spawnpoint.y += 0.1f;
		Transform pop = (Transform)Instantiate(popup, spawnpoint, Quaternion.identity);
		pop.guiText.text = s;
		pop.guiText.color = Color.red;	
	}

	public virtual bool ChangeHealth ( int n, bool caused_by_hero ){
		int marker = health;
		
		// Health is clamped to 0..health_max. For example, health 2 with n = -5 gives 0, and
		// health 3 with n = +4 gives 4.
		health = Mathf.Min(health_max, Mathf.Max( 0, health+n ));
		
		// The value from before the change picks the branch: a rise plays the heal effect and
		// sound, a fall shows the amount actually lost (health 1 hit for 5 shows 1), and reaching
		// zero calls Die(false).
		if ( health > marker ){
			// healing
			Instantiate(fx_heal, transform.position, transform.rotation);
			audio.Play();
		}
		else if ( health < marker ){
			// damage
			SpawnPopupMessage( (marker-health).ToString() );
			
			if ( health == 0 ){
				Die(false);
			}
			else if ( health < 3 ){
				audio.PlayOneShot(sound_lowhealth);
			}
		}
		
		return health>0;
	}
	
	
	public void Shoot ( ){
		// Instantiate a Fireball Prefab instance and fire it in the direction the Hero is facing
		
		int direction = animator.GetInteger("direction");
		// Force stays zero if direction is outside 0..3, so the fireball then spawns without
		// moving.
		Vector2 force = new Vector2(0,0);
		
		if(direction == 0){ // right
			force = new Vector2(shooting_force, 0.0f);
		}
		else if( direction == 1 ){ // up
			force = new Vector2(0.0f, shooting_force);
		}
		
		if(direction == 2){ // left
			force = new Vector2(0-shooting_force, 0.0f);
		}
		else if( direction == 3 ){ // down
			force = new Vector2(0.0f, 0-shooting_force);
		}

		GameObject fireball = (GameObject)Instantiate(fx_fireball, transform.position, transform.rotation);
		fireball.rigidbody2D.AddForce(force);
		AttackHit attack_instance = (AttackHit)fireball.GetComponent("AttackHit");
		// Fireballs carry a fixed 5 damage, independent of attack_power_melee.
		attack_instance.damage = 5;
		attack_instance.faction_tag = faction;

     }
     
     public virtual void Die ( bool slain_by_hero ){
     		Instantiate(fx_die, transform.position, transform.rotation);
     		
     		if (tilemap) tilemap.NotifyOfHeroDeath(); else tilemap_using_mouse.NotifyOfHeroDeath();

     		DestroyAura();

    		Destroy( gameObject );
    }

	
	public int[] GetHealth (){
		// Builds a new two-element array {current, maximum} on each call. LifeMeter reads it on
		// every GUI pass.
		int[] hp = {health, health_max};
		return hp;
	}
}

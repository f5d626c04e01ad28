/*
 * Damages a Character or Foe entering this trigger when its faction differs from faction_tag,
 * spawns death_fx if one is set, then removes the hit object one second later.
 */
using UnityEngine;

[System.Serializable]
public class AttackHit : MonoBehaviour {
	public int damage;
	public GameObject death_fx;
	public string faction_tag;

	public AttackHit () {}

	public void Awake () {
		// Awake runs inside Instantiate, so the damage that Character.Attack or Shoot assigns
		// afterwards replaces this default.
		damage = 1;
	}

	public void OnTriggerEnter2D ( Collider2D other ){
		Character subject = null;
		
		if ( other.tag == "Player" ){
			subject = other.gameObject.GetComponent("Character") as Character;
		}
		else if ( other.tag == "Foe" ){
			subject = other.gameObject.GetComponent("Foe") as Foe;
		}
		else {
			return;
		}
		
		if ( subject.faction != faction_tag ){
			subject.ChangeHealth(0-damage, true);
			
		 	if (death_fx){
				Instantiate(death_fx, transform.position, transform.rotation);
			}
			
			Destroy(gameObject, 1);
		}
	}

}

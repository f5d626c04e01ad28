/*
 * Handles orb collisions the same way as AuraOrbCollision, but reports to the TileMapUsingMouse on
 * the GameController. Colliders with any other tag leave the orb in place.
 */
using UnityEngine;

[System.Serializable]
public class AuraOrbCollisionUsingMouse : MonoBehaviour {
	public TileMapUsingMouse tilemap;

	public AuraOrbCollisionUsingMouse () {}

	public void Awake () {
		GameObject controller = GameObject.FindGameObjectWithTag("GameController");
		tilemap = controller.GetComponent("TileMapUsingMouse") as TileMapUsingMouse;
	}


	public void OnTriggerEnter2D ( Collider2D other ){
		if ( other.tag == "Gate" ){
			tilemap.NotifyGateWasHit();
			tilemap.NotifyOrbDestroyed();
			Destroy(gameObject);
		}
		else if ( other.tag == "Foe" ){
			tilemap.NotifyOrbDestroyed();
			Destroy(gameObject);
		}
	}

}

/*
 * Ends an aura orb when it touches a Gate or Foe by reporting to the controller's TileMap and
 * destroying itself. A Gate hit is also reported as a gate hit.
 */
using UnityEngine;

[System.Serializable]
public class AuraOrbCollision : MonoBehaviour {
	public TileMap tilemap;

	public AuraOrbCollision () {}

	public void Awake () {
		GameObject controller = GameObject.FindGameObjectWithTag("GameController");
		tilemap = controller.GetComponent("TileMap") as TileMap;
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

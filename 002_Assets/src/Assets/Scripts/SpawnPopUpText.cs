/*
 * Spawns a popup GUIText with the given text just above this object's screen position, leaving its
 * color unchanged.
 */
using UnityEngine;

[System.Serializable]
public class SpawnPopUpText : MonoBehaviour {
	public Transform popup;

	public SpawnPopUpText () {}

	public void Spawn ( string t ){
		Vector3 spawnpoint = Camera.main.WorldToViewportPoint( transform.position );
		spawnpoint.y += 0.1f;
		((Transform)Instantiate(popup, spawnpoint, Quaternion.identity)).guiText.text = t;
	}
}

/*
 * Removes its game object three seconds after it starts.
 */
using UnityEngine;

[System.Serializable]
public class Die : MonoBehaviour {
	public Die () {}

	public void Start ( ){
		Destroy(gameObject, 3);
	}
	
	public void Update ( ){
	
	}
}

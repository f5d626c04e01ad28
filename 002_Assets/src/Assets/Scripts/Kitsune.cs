/*
 * Moves the object one unit left or right per horizontal input. It eases toward a destination and
 * accepts new input only once it is within 0.1 units of it.
 */
using UnityEngine;

[System.Serializable]
public class Kitsune : MonoBehaviour {
	protected Vector2 destination;
	protected bool moving;

	public Kitsune () {}

	public void Start ( ){
		moving = false;
		destination = transform.position;
	}
	
	public void Update ( ){
		
	}
	
	public void FixedUpdate ( ){
		float h = Input.GetAxis("Horizontal");
		float v = Input.GetAxis("Vertical");
		
		if (!moving){
			if ( h < 0 ){
			moving = true;
			// Steps are added to destination rather than to the current position, so the small gap
			// left when moving stops does not build up.
			destination = destination+(new Vector2(-1.0f, 0.0f));
			}
			else if ( h > 0 ){
			moving = true;
			destination = destination+(new Vector2(1.0f, 0.0f));
			}
		}
		
		if(moving){
			transform.position = Vector2.Lerp(transform.position,destination,5*Time.deltaTime);
			if (Vector2.Distance(transform.position,destination)<0.1){
				moving = false;
			}
		}
	}
}

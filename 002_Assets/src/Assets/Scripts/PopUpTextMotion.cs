/*
 * Floats a GUIText upward and fades it out, with alpha falling from 1 to 0 over duration seconds
 * (1.5). Once alpha reaches zero, the object is destroyed.
 */
using UnityEngine;

[System.Serializable]
public class PopUpTextMotion : MonoBehaviour {
	protected float alpha;
	public float scroll_speed;
	protected float duration;

	public PopUpTextMotion () {}

	public void Awake () {
		alpha = 1.0f;
		scroll_speed = 0.05f;
		duration = 1.5f;
	}
	
	public void Update ( ){
		if (alpha > 0){
			transform.position += new Vector3(0, scroll_speed*Time.deltaTime, 0);
			alpha -= Time.deltaTime/duration;
			Color tC = guiText.material.color;
			tC.a = alpha;
			guiText.material.color = tC;

		}
		else {
			Destroy(gameObject);
		}
	}
}

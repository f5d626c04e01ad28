/*
 * Draws the player's health bar on each GUI pass from Character.GetHealth, using the skin from the
 * ConstantsHolder's TilesetConstants.
 */
using UnityEngine;

[System.Serializable]
public class LifeMeter : MonoBehaviour {
	public GUISkin skin;
	public Texture2D meter_full;
	public Texture2D meter_empty;
	
	protected int health;
	protected int health_max;
	protected GameObject fox;
	protected Character fox_script;
	protected Boo.Lang.Hash meter_bg;
	protected Boo.Lang.Hash meter_health;
	public Texture2D health_meter_texture;
	protected TilesetConstants tsc;

	public LifeMeter () {}

	public void Start ( ){
		fox = GameObject.FindGameObjectWithTag("Player");
		fox_script = fox.GetComponent<Character>();
	
		GameObject constantsholder = GameObject.Find("ConstantsHolder");
		tsc = constantsholder.GetComponent<TilesetConstants>();
	}
	
	public void OnGUI ( ){
		// Draw the health meter at the top left of the screen based on the player's health
			GUI.skin = tsc.skin;
		
			int[] healthmeter = fox_script.GetHealth();
			health = healthmeter[0];
			health_max = healthmeter[1];
			
			// Each health point is 30 pixels wide and one eighth of the texture width. With health
			// 3 of 4, the empty bar spans 120 pixels and half the texture, and the full bar spans
			// 90 pixels and 0.375 of it, offset 3 pixels right.
			GUI.DrawTextureWithTexCoords(
				new Rect(0, 0, 30*health_max, 25),
				meter_empty,
				new Rect(0, 0, 0.125f*health_max, 1));

			GUI.DrawTextureWithTexCoords(
				new Rect(3, 0, 30*health, 25),
				meter_full,
				new Rect(0, 0, 0.125f*health, 1));
	}
}

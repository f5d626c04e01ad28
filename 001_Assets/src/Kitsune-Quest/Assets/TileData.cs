/*
 * Holds a tile's terrain and harmony, never above 0, and shows the sprite named by terrain plus
 * level 1 to 3; Awake must find its renderer and sprite set first.
 */
using UnityEngine;

public class TileData : MonoBehaviour
{
	public string terrain;
	public int harmony;    // 0 = at peace; lower means more unrest

	private SpriteRenderer sprite_renderer;
	private TileSetConstants tsc;

	void Awake()
	{
		sprite_renderer = GetComponent<SpriteRenderer>();
		tsc = GameObject.Find("ConstantsHolder").GetComponent<TileSetConstants>();
	}

	public void SetTerrain(string new_terrain)
	{
		terrain = new_terrain;
		ChangeHarmony(0);
	}

	public void ChangeHarmony(int n)
	{
		harmony = Mathf.Min(0, harmony + n);

		//Sprite level 1, 2, 3 for harmony 0, -1, -2 and below
		int level = Mathf.Min(3, 1 - harmony);
		sprite_renderer.sprite = tsc.GetSprite(terrain + level);
	}
}

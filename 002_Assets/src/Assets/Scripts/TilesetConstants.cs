/*
 * Holds sprites assigned in the Inspector and, once Start has run, serves them by name: GetTile
 * reads the terrain table and GetStructure reads the structure table, both filled in Start.
 */
using UnityEngine;
using Boo.Lang;
[System.Serializable]
public class TilesetConstants:MonoBehaviour
{
	public Sprite grass;
	public Sprite grass1;
	public Sprite grass2;
	public Sprite forest;
	public Sprite forest1;
	public Sprite forest2;
	public Sprite dirt;
	public Sprite dirt1;
	public Sprite dirt2;
	public Sprite mountain;
	public Sprite mountain1;
	public Sprite mountain2;
	public Sprite desert;
	public Sprite desert1;
	public Sprite desert2;
	public Sprite water;
	public Sprite water1;
	public Sprite water2;
	public Sprite gate;
	public Sprite town;
	public GUISkin skin;
	protected  Hash terrain_sprites;
	protected  Hash structure_sprites;
	public void  Start (){
        // Only the unnumbered sprite of each terrain goes into this table, so the numbered
        // variants are not reachable by name.
        terrain_sprites = new Hash{
            {"grass", grass},
            {"forest", forest},
            {"dirt", dirt},
            {"mountain", mountain},
            {"desert", desert},
            {"water", water}
        };
        structure_sprites = new Hash{
            {"gate", gate},
            {"town", town}
        };
    }

    public void Update (){
        
    }

    public Sprite GetTile (string name){
        return terrain_sprites[name] as Sprite;
    }

    public Sprite GetStructure (string name){
        return structure_sprites[name] as Sprite;
    }
}

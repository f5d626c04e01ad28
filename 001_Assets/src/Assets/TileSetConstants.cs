/*
 * Holds twelve sprites assigned in the editor and, in Awake, files each one in a dictionary under
 * a key made of a terrain name and a number from 1 to 3, so other code can fetch sprites by string
 * through GetSprite. Any lookup made before Awake has run finds tile_sprites still null.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileSetConstants : MonoBehaviour
{

    //Grass Textures
    public Sprite grass1;
    public Sprite grass2;
    public Sprite grass3;

    //Desert Textures
    public Sprite desert1;
    public Sprite desert2;
    public Sprite desert3;

    //Forest Textures
    public Sprite forest1;
    public Sprite forest2;
    public Sprite forest3;

    //Mountain Textures
    public Sprite mountain1;
    public Sprite mountain2;
    public Sprite mountain3;

    /// <summary>
    /// Keys are "grass", "desert", "forest" or "mountain" followed by 1, 2 or 3, so a caller can
    /// build a key as "forest" + 2.
    /// </summary>
    public Dictionary<string, Sprite> tile_sprites;

    public void TestFunction()
    {
        Debug.Log("TSC here. Does grass3 exist? " + tile_sprites.ContainsKey("grass3"));
    }

    void Awake()
    {
        //Initialize dictionary with sprites in editor
        tile_sprites = new Dictionary<string, Sprite>();
        tile_sprites.Add("grass1", grass1);
        tile_sprites.Add("grass2", grass2);
        tile_sprites.Add("grass3", grass3);
        tile_sprites.Add("desert1", desert1);
        tile_sprites.Add("desert2", desert2);
        tile_sprites.Add("desert3", desert3);
        tile_sprites.Add("forest1", forest1);
        tile_sprites.Add("forest2", forest2);
        tile_sprites.Add("forest3", forest3);
        tile_sprites.Add("mountain1", mountain1);
        tile_sprites.Add("mountain2", mountain2);
        tile_sprites.Add("mountain3", mountain3);
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException for any name outside the twelve keys added in Awake.
    /// </summary>
    public Sprite GetSprite(string name)
    {
        return tile_sprites[name];
    }
}

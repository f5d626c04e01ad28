/*
 * Builds an 11 by 11 grid of tiles at start, giving each a random terrain and lowering its harmony
 * the farther it lies from the gate sensor. When the gate is hit, DoGateHitEffect heals outward
 * from a grid cell in breadth-first rings. Tiles with the same terrain as the starting cell can
 * carry the spread onward. Each ring's healing runs through a HealTile coroutine that is delayed
 * by the ring number, so it shows as a wave with particle effects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TileMap : MonoBehaviour
{
    public const int WORLD_SIZE_X = 11;
    public const int WORLD_SIZE_Y = 11;
    public GameObject prefab_tile;
    public GameObject gate_sensor;
    public GameObject sfx_heal_land;

    private GameObject[,] tiles;
    private int[] gate_location;

	// Use this for initialization
	void Start()
    {
        tiles = new GameObject[WORLD_SIZE_X, WORLD_SIZE_Y];
        // The sensor's world position is truncated to an int and then halved; for example (10.4,
        // 6.9) gives cell (5, 3).
        gate_location = new int[] { (int)(gate_sensor.transform.position.x) / 2, (int)(gate_sensor.transform.position.y) / 2 };

        for (int y = 0; y < WORLD_SIZE_Y; y++)
        {
            for (int x = 0; x < WORLD_SIZE_X; x++)
            {

                // The prefab's scale sets the spacing between tiles, and z .25 puts the tiles
                // behind the heal effects spawned at z -.1.
                Vector3 spawn_location = new Vector3(x * prefab_tile.transform.localScale.x, y * prefab_tile.transform.localScale.y, .25f);
                tiles[x, y] = (GameObject)Instantiate(prefab_tile, spawn_location, transform.rotation);
                tiles[x, y].transform.SetParent(transform);
                TileData curTile = tiles[x, y].GetComponent<TileData>();

                //Determine the liklihood a tile spawns as a particular terrain
                string terrain;
                // The integer Range leaves out its maximum, giving 0 to 99: about 15% desert, 15%
                // forest, 45% grass and 25% mountain.
                int terrainSpawnRate = Random.Range(0, 100);
                if (terrainSpawnRate < 15) { terrain = "desert"; }
                else if (terrainSpawnRate < 30) { terrain = "forest"; }
                else if (terrainSpawnRate < 75) { terrain = "grass"; }
                else { terrain = "mountain"; }
                curTile.SetTerrain(terrain);

                //Set tile harmony based off of distance from gate; further from gate, more unrest
                int distance_from_gate = Mathf.Abs(gate_location[0] - x) + Mathf.Abs(gate_location[1] - y);
                if (distance_from_gate < 3) { continue; }
                else if (distance_from_gate < 4) { curTile.ChangeHarmony(-1); }
                else if (distance_from_gate < 5) { curTile.ChangeHarmony(-2); }
                else { curTile.ChangeHarmony(-3); }
            }
        }
	}

    public void DoGateHitEffect(Vector2 kitsune_coords)
    {
        Debug.Log("DGHE");
        Debug.Log("At coords: " + kitsune_coords);
        // visited stops any cell from being handled twice, expanding holds the current ring and
        // expandNext collects the next ring.
        List<Vector2> visited = new List<Vector2>();
        List<Vector2> expanding = new List<Vector2>();
        List<Vector2> expandNext = new List<Vector2>();
        string source_terrain = tiles[(int)kitsune_coords.x, (int)kitsune_coords.y].GetComponent<TileData>().terrain;
        Debug.Log("Looking for tiles of terrain: " + source_terrain);
        tiles[(int)kitsune_coords.x, (int)kitsune_coords.y].GetComponent<TileData>().ChangeHarmony(1);
        visited.Add(kitsune_coords);
        expanding.Add(kitsune_coords);

        int recursion_depth = 0;
        bool running = true;
        while (running)
        {
            // The loop ends after a ring adds no tile to expandNext.
            running = false;
            foreach (Vector2 v in expanding)
            {
                List<Vector2> adjacent = GetAdjacentTiles(v);
                foreach (Vector2 v2 in adjacent)
                {
                    if (visited.Contains(v2)) { continue; }

                    // A cell is marked visited even when it is not healed, so it is never tried
                    // again from another neighbour.
                    visited.Add(v2);
                    // A same-terrain neighbour has a 25% chance to be healed without spreading
                    // further and is otherwise healed and queued. A neighbour of another terrain
                    // is healed 25% of the time and never spreads.
                    if (tiles[(int)v2.x, (int)v2.y].GetComponent<TileData>().terrain == source_terrain)
                    {
                        if (Random.value < .25)
                        {
                            // The delay in seconds equals the ring index, so the first ring heals
                            // at once.
                            StartCoroutine(HealTile(v2, 1*recursion_depth));
                            continue;
                        }
                    }
                    else
                    {
                        if (Random.value < .25)
                        {
                            StartCoroutine(HealTile(v2, 1 * recursion_depth));
                        }
                        continue;
                    }
                    running = true;
                    StartCoroutine(HealTile(v2, 1 * recursion_depth));
                    expandNext.Add(v2);
                }
            }
            // The next ring is copied over only after the foreach ends, because changing a list
            // while iterating over it throws.
            expanding.Clear();
            foreach (Vector2 v3 in expandNext)
            {
                expanding.Add(v3);
            }
            expandNext.Clear();
            recursion_depth++;
        }
    }

    IEnumerator HealTile(Vector2 v, float delay)
    {
        yield return new WaitForSeconds(delay);
        tiles[(int)v.x, (int)v.y].GetComponent<TileData>().ChangeHarmony(1);

        //Spawn some particle effects when tile is healed
        Vector3 position = new Vector3(v.x * prefab_tile.transform.localScale.x, v.y * prefab_tile.transform.localScale.y, -.1f);
        Instantiate(sfx_heal_land, position, transform.rotation);
    }

    /// <summary>
    /// Returns the in-bounds orthogonal neighbours: 2 for a corner, 3 for an edge and 4 for an
    /// interior cell.
    /// </summary>
    List<Vector2> GetAdjacentTiles(Vector2 source)
    {
        List<Vector2> result = new List<Vector2>();
        if (source.x > 0)
            result.Add(new Vector2(source.x - 1, source.y));
        if (source.x < (WORLD_SIZE_X - 1))
            result.Add(new Vector2(source.x + 1, source.y));
        if (source.y > 0)
            result.Add(new Vector2(source.x, source.y - 1));
        if (source.y < (WORLD_SIZE_Y - 1))
            result.Add(new Vector2(source.x, source.y + 1));

        return result;
    }

}

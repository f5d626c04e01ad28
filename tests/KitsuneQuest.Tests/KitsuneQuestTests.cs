/*
 * Drives the Kitsune Quest scene through the example's own KitsuneQuestScene helpers and checks
 * the board the first frame lays out, how a gate hit spreads healing over later frames, how
 * harmony maps to a sprite level, and the TileSetConstants lookups. Every test rebuilds the scene
 * with seed 7, and Build clears the shared static Host first. Parallel runs are turned off because
 * every test reads and writes that one Host.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class KitsuneQuestTests {
	/// <summary>
	/// Manhattan distance from the gate tile at 5,5. For example, tile 3,8 is 2 + 3 = 5 steps away.
	/// </summary>
	static int Steps(int x, int y) {
		return System.Math.Abs(x - 5) + System.Math.Abs(y - 5);
	}

	static string Level(TileData tile) {
		return tile.GetComponent<SpriteRenderer>().sprite.name;
	}

	[Fact]
	public void WorldStartLaysElevenByElevenTilesWithUnrestGrowingFromTheGate() {
		KitsuneQuestScene.Build(7);
		Assert.Equal(121, Host.scene.Count(g => g.GetComponent<TileData>() != null));
		for (int x = 0; x < 11; x++) {
			for (int y = 0; y < 11; y++) {
				TileData tile = KitsuneQuestScene.Tile(x, y);
				Assert.Contains(tile.terrain, new[] { "desert", "forest", "grass", "mountain" });
				Assert.Equal(tile.terrain + System.Math.Min(3, 1 - tile.harmony), Level(tile));
				if (Steps(x, y) >= 5) Assert.Equal(-3, tile.harmony);
				if (Steps(x, y) < 3) Assert.Equal(0, tile.harmony);
			}
		}
	}

	/// <summary>
	/// Counts tiles of one terrain whose harmony is now above the snapshot. Tiles of other terrains
	/// never count, so the count follows the spread through the hit tile's terrain only.
	/// </summary>
	static int HealedOfTerrain(int[,] before, string terrain) {
		int healed = 0;
		for (int x = 0; x < 11; x++) {
			for (int y = 0; y < 11; y++) {
				TileData tile = KitsuneQuestScene.Tile(x, y);
				if (tile.terrain == terrain && tile.harmony > before[x, y]) healed++;
			}
		}
		return healed;
	}

	[Fact]
	public void GateHitHealsTheTileAtOnceThenSpreadsThroughItsTerrainRingByRing() {
		TileMap map = KitsuneQuestScene.Build(7);
		TileData hit = KitsuneQuestScene.Tile(3, 8);
		int[,] before = new int[11, 11];
		for (int x = 0; x < 11; x++) for (int y = 0; y < 11; y++) before[x, y] = KitsuneQuestScene.Tile(x, y).harmony;

		// The hit tile gains 1 harmony at once, and no other tile has changed yet. The loop then
		// runs enough frames for 0.5 s of game time, and the first ring is counted after it.
		map.DoGateHitEffect(new Vector2(3, 8));
		Assert.Equal(before[3, 8] + 1, hit.harmony);
		Assert.Equal(1, HealedOfTerrain(before, hit.terrain));
		for (int i = 0; i < 0.5f / Host.step; i++) Host.Frame();
		int first_ring = HealedOfTerrain(before, hit.terrain);
		for (int i = 0; i < 25 / Host.step; i++) Host.Frame();

		Assert.True(HealedOfTerrain(before, hit.terrain) > first_ring);
		// After 25 more seconds more tiles have healed. The spawned sparkles must number at least
		// one fewer than the healed tiles.
		Assert.True(KitsuneQuestScene.Sparkles() >= HealedOfTerrain(before, hit.terrain) - 1);
	}

	[Fact]
	public void HarmonyNeverRisesAbovePeaceAndTheSpriteShowsItsLevel() {
		// Tile 5,5 is 0 steps from the gate, so it starts at harmony 0. A +1 change leaves it at
		// 0, since harmony never rises above 0.
		KitsuneQuestScene.Build(7);
		TileData tile = KitsuneQuestScene.Tile(5, 5);
		tile.SetTerrain("forest");
		tile.ChangeHarmony(1);
		Assert.Equal(0, tile.harmony);
		Assert.Equal("forest1", Level(tile));
		tile.ChangeHarmony(-1);
		Assert.Equal("forest2", Level(tile));
		tile.ChangeHarmony(-1);
		Assert.Equal("forest3", Level(tile));
		// Harmony keeps falling past -3, to -6 here, while the sprite stays at level 3.
		tile.ChangeHarmony(-4);
		Assert.Equal(-6, tile.harmony);
		Assert.Equal("forest3", Level(tile));
	}

	[Fact]
	public void TileSetConstantsGivesTheNamedSpriteAndLogsItsTestLine() {
		KitsuneQuestScene.Build(7);
		TileSetConstants tsc = GameObject.Find("ConstantsHolder").GetComponent<TileSetConstants>();
		Assert.Equal("mountain2", tsc.GetSprite("mountain2").name);
		// Console output is captured here because the stub's Debug.Log writes to the console. The
		// finally block restores the old writer even if TestFunction throws, so later tests still
		// print normally.
		StringWriter log = new StringWriter();
		TextWriter console = System.Console.Out;
		System.Console.SetOut(log);
		try {
			tsc.TestFunction();
		} finally {
			System.Console.SetOut(console);
		}
		Assert.Equal("TSC here. Does grass3 exist? True", log.ToString().Trim());
	}
}

/*
 * Tests the rules that play rests on. These are move limits, harmony clamping and sprites, health
 * and dreams, spell costs and seal limits, the win rectangle, foe spawning and movement, and
 * faction damage. It also checks that the mouse game's events reach its own controller. Seal and
 * Charge wrap the key lines a player would type, so each rule is reached through real input. The
 * direct calls to TileMap, or through dynamic to either controller, test the rule itself.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that play rests on, related cases grouped, and how the mouse game reaches its controller.
public class RuleTests {
	/// <summary>
	/// Clears the structure first, since E does nothing on a town. It also tops dreams up to the
	/// seal's cost of 10.
	/// </summary>
	static void Seal(int x, int y) {
		Game.Land(x, y).structure = null;
		Game.Map.PlaceHeroAt(Game.Fox, new[] { x, y });
		Game.Fox.dreams = 10;
		Game.Play("E");
	}

	/// <summary>
	/// Charges Z for 70 frames and turns toward the target while Z is held. The empty line releases
	/// Z and fires the attack.
	/// </summary>
	static void Charge(string toward) {
		Game.Play("70 Z");
		Game.Play("Z " + toward);
		Game.Play("");
	}

	[Fact]
	public void MovesStayOnTheBoardOffDarkLandAndOffClaimedTiles() {
		Game.Start("World");
		Game.Heal();
		TileMap map = Game.Map;
		// Coordinates must lie from 0 to 12. A dark tile, or one claimed by a foe, refuses the
		// move, and the fox stays at 6,6.
		Assert.False(map.CheckMove(new[] { -1, 0 }));
		Assert.False(map.CheckMove(new[] { 0, -1 }));
		Assert.False(map.CheckMove(new[] { 13, 0 }));
		Assert.False(map.CheckMove(new[] { 0, 13 }));
		Assert.True(map.CheckMove(new[] { 12, 12 }));
		Game.Land(12, 12).ChangeHarmony(3);
		Assert.False(map.CheckMove(new[] { 12, 12 }));
		Game.FoeAt(6, 7);
		Assert.False(map.PlaceHeroAt(Game.Fox, new[] { 6, 7 }));
		Assert.Equal(new[] { 6, 6 }, Game.Fox.coords);
	}

	[Fact]
	public void HarmonyIsClampedShowsEachTerrainsSpriteAndGoesDark() {
		Game.Start("World");
		Game.Heal();
		TileData land = Game.Land(3, 4);
		// Harmony cannot go below 0, and the false return says nothing changed.
		Assert.False(land.ChangeHarmony(-1));
		Assert.Equal(0, land.harmony);
		foreach (string terrain in new[] { "grass", "forest", "dirt", "mountain", "desert", "water" }) {
			land.terrain = terrain;
			for (int harmony = 0; harmony < 3; harmony++) {
				// Changing by the difference sets harmony exactly. The sprite name is the bare
				// terrain at 0 and the terrain plus the level otherwise, for example forest2.
				land.ChangeHarmony(harmony - land.harmony);
				Assert.Equal(terrain + (harmony == 0 ? "" : harmony.ToString()), land.GetComponent<SpriteRenderer>().sprite.name);
			}
		}
		// A change of +5 from 2 stops at 3. Dark land hides both the tile and its structure, but
		// only a dark gate ends the game.
		Assert.True(land.ChangeHarmony(5));
		Assert.Equal(3, land.harmony);
		Assert.False(land.GetComponent<SpriteRenderer>().enabled);
		Assert.False(land.transform.Find("Structure").GetComponent<SpriteRenderer>().enabled);
		Assert.Equal("", Game.Map.which_pause_state);

		Game.Land(7, 7).ChangeHarmony(3);
		Assert.Equal("game over", Game.Map.which_pause_state);
	}

	[Fact]
	public void HealthHealsDamagesWithAPopupWarnsWhenLowAndDies() {
		Game.Start("World");
		Game.Heal();
		Character fox = Game.Fox;
		Game.Sounds();
		// At full health, 4 of 4, healing still returns true but plays no sound. Then 3 damage
		// leaves 1 health, a popup showing 3 and the low-health warning.
		Assert.True(fox.ChangeHealth(1, false));
		Assert.Equal("", Game.Sounds());
		Assert.True(fox.ChangeHealth(-3, false));
		Assert.Equal(1, fox.health);
		Assert.Contains("3", Game.Popups);
		Assert.Equal("play sound_lowhealth", Game.Sounds());
		Assert.True(fox.ChangeHealth(2, false));
		Assert.Equal(3, fox.health);
		Assert.Equal("play sound_heal", Game.Sounds());
		Assert.Equal(1, Game.Named("fx_heal(Clone)"));

		Foe foe = Game.FoeAt(2, 2);
		Assert.True(foe.ChangeHealth(1, false));
		Assert.True(foe.ChangeHealth(1, false));
		Assert.True(foe.ChangeHealth(-1, false));
		Assert.Contains("1", Game.Popups);
		fox.dreams = 0;
		// Losing 9 health without the hero's kill flag returns false. The foe vanishes silently
		// and gives no dream, while a slain foe gives 1 dream and its death effect.
		Assert.False(foe.ChangeHealth(-9, false));
		Assert.Equal(0, fox.dreams);
		Assert.Equal(1, Game.Named("fx_silent_vanish(Clone)"));
		Foe slain = Game.FoeAt(3, 3);
		slain.ChangeHealth(-3, true);
		Assert.Equal(1, fox.dreams);
		Assert.Equal(1, Game.Named("fx_die(Clone)"));
	}

	[Fact]
	public void SpellsNeedEnoughDreamsIronBodyStopsAtEightAndSealsSkipTownsKeepingFour() {
		Game.Start("World");
		Game.Heal();
		Character fox = Game.Fox;
		Game.Land(6, 6).structure = null;
		Game.Land(6, 6).terrain = "water";
		string[] keys = { "Q", "W", "E", "R", "T" };
		for (int spell = 0; spell < 5; spell++) {
			// Each spell is tried with one dream too few. It must keep the dreams and have no
			// visible effect.
			fox.dreams = Game.Map.SPELL_COSTS[spell] - 1;
			Game.Play(keys[spell]);
			Assert.Equal(Game.Map.SPELL_COSTS[spell] - 1, fox.dreams);
		}
		Assert.Equal(0, Game.Named("fx_fireball(Clone)") + Game.Named("fx_seal(Clone)"));
		Assert.Equal(4, fox.health_max);
		Assert.Equal("water", Game.Land(6, 6).terrain);

		// At health_max 8, R is refused and keeps its 15 dreams.
		fox.health_max = 8;
		fox.dreams = 15;
		Game.Play("R");
		Assert.Equal(8, fox.health_max);
		Assert.Equal(15, fox.dreams);

		Game.Land(6, 6).structure = "town";
		fox.dreams = 10;
		Game.Play("E");
		Assert.Equal("town", Game.Land(6, 6).structure);
		Assert.Equal(10, fox.dreams);

		// Seals go on five tiles in a row, and one frame runs before counting. Only four seal
		// effects remain.
		for (int x = 1; x <= 5; x++) Seal(x, 2);
		Game.Play("");
		Assert.Equal(4, Game.Named("fx_seal(Clone)"));
	}

	[Fact]
	public void WinNeedsARectangleOfSafeSealsOfOneTerrainRoundTheGate() {
		Game.Start("World");
		Game.Heal();
		int[][] corners = { new[] { 5, 5 }, new[] { 9, 5 }, new[] { 5, 9 }, new[] { 9, 9 } };
		Game.Land(5, 5).terrain = Game.Land(9, 9).terrain = "grass";
		Seal(5, 5);
		Seal(9, 9);
		// Two opposite corners are not enough, and sealing them again does not help. All four
		// grass corners are needed.
		Assert.False(Game.Map.CheckForWinCondition());
		Seal(5, 5);
		Seal(9, 9);
		Assert.False(Game.Map.CheckForWinCondition());
		foreach (int[] c in corners) {
			Game.Land(c[0], c[1]).terrain = "grass";
			Seal(c[0], c[1]);
		}
		Assert.True(Game.Map.CheckForWinCondition());

		// A corner of a different terrain breaks the win, and so does a dark corner. Restoring
		// both restores the win.
		Game.Land(9, 9).terrain = "water";
		Assert.False(Game.Map.CheckForWinCondition());
		Game.Land(9, 9).terrain = "grass";
		Game.Land(9, 9).ChangeHarmony(3);
		Assert.False(Game.Map.CheckForWinCondition());
		Game.Land(9, 9).ChangeHarmony(-3);
		Assert.True(Game.Map.CheckForWinCondition());

		// An extra seal on the edge between 5,9 and 9,9 makes the check fail. A second grass
		// rectangle from 8,8 to 10,10 does not restore it, since it does not surround the gate at
		// 7,7.
		Game.Land(8, 9).terrain = "grass";
		Seal(8, 9);
		Assert.False(Game.Map.CheckForWinCondition());

		foreach (int[] c in new[] { new[] { 8, 8 }, new[] { 10, 8 }, new[] { 8, 10 }, new[] { 10, 10 } }) {
			Game.Land(c[0], c[1]).terrain = "grass";
			Seal(c[0], c[1]);
		}
		Assert.False(Game.Map.CheckForWinCondition());
	}

	[Fact]
	public void FoesStopSpawningAtSixAndLeaveOrVanishWhenTheirLandGoesDark() {
		Game.Start("World");
		Game.Heal();
		// All land is set to harmony 2 so spawning has room. Five foes are placed down the east
		// column, from 12,8 to 12,12. The first spawn adds a sixth foe, and the next adds none.
		foreach (GameObject g in Host.scene.Where(g => g.GetComponent<TileData>()).ToArray()) g.GetComponent<TileData>().ChangeHarmony(2);
		for (int i = 0; i < 5; i++) Game.FoeAt(12, 8 + i);
		Game.Map.SpawnEnemy();
		Assert.Equal(6, Game.Foes.Length);
		Game.Map.SpawnEnemy();
		Assert.Equal(6, Game.Foes.Length);

		Game.Heal();
		Foe mover = Game.Foes.First(f => f.coords[0] != 12);
		int[] from = mover.coords;
		// Each FoeAct here darkens the foe's land until it reaches 3. The foe then moves to a
		// neighbour one step away and claims it.
		Game.Land(from[0], from[1]).ChangeHarmony(2);
		while (Game.Land(from[0], from[1]).harmony < 3) Game.Map.FoeAct(mover.gameObject);
		Game.Play("");
		Assert.True(mover);
		Assert.Equal(1, Game.Map.OrthoDistance(from, mover.coords));
		Assert.True(Game.Land(mover.coords[0], mover.coords[1]).claimed);

		// The foe at 12,8 has dark land at 11,8 and 12,7 and another foe at 12,9, and the board
		// ends at x 12. With no free neighbour, it is gone after the frame.
		Foe trapped = Game.Foes.First(f => f.coords[1] == 8);
		Game.Land(11, 8).ChangeHarmony(3);
		Game.Land(12, 7).ChangeHarmony(3);
		Game.Land(12, 8).ChangeHarmony(2);
		while (Game.Land(12, 8).harmony < 3) Game.Map.FoeAct(trapped.gameObject);
		Game.Play("");
		Assert.False(trapped);
	}

	[Theory]
	[InlineData("World")]
	[InlineData("Main Game Using Mouse")]
	public void FoesSpawnOnTheLastRowFaceAnyWayLeaveByAnyNeighbourAndTheLastRowDecays(string scene) {
		Game.Start(scene);
		Game.Heal();
		// Dynamic dispatch lets one test body call either scene's controller.
		dynamic map = Game.MouseMap ? (object)Game.MouseMap : Game.Map;
		// The last row and column go to harmony 2, and foes spawn there.
		for (int i = 0; i < 12; i++) {
			Game.Land(i, 12).ChangeHarmony(2);
			Game.Land(12, i).ChangeHarmony(2);
		}
		map.SpawnEnemy();
		map.SpawnEnemy();
		Assert.NotEmpty(Game.Foes);

		Foe turner = Game.FoeAt(2, 2);
		bool faced_south = false;
		// Its land is healed before each act so it never goes dark. It keeps acting, up to 200
		// acts, until it faces direction 3.
		for (int act = 0; act < 200 && !faced_south; act++) {
			Game.Land(2, 2).ChangeHarmony(-3);
			map.FoeAct(turner.gameObject);
			faced_south = turner.animator.GetInteger("direction") == 3;
		}
		Assert.True(faced_south);

		// With 4,5, 6,5 and 5,4 dark, the only open neighbour of 5,5 is 5,6. New foes are tried
		// for up to 20 rounds until one leaves.
		Game.Land(4, 5).ChangeHarmony(3);
		Game.Land(6, 5).ChangeHarmony(3);
		Game.Land(5, 4).ChangeHarmony(3);
		int[] at = { 5, 5 };
		for (int round = 0; round < 20 && at[1] == 5; round++) {
			Foe foe = Game.FoeAt(5, 5);
			Game.Land(5, 5).ChangeHarmony(2 - Game.Land(5, 5).harmony);
			while (Game.Land(5, 5).harmony < 3) map.FoeAct(foe.gameObject);
			at = foe.coords;
		}
		Assert.Equal(new[] { 5, 6 }, at);

		Game.Heal();
		// With the fox dead, ten seconds of decay must leave some tile on the last row or column
		// above harmony 0.
		Game.Fox.ChangeHealth(-4, false);
		Game.Seconds(10);
		Assert.Contains(Host.scene, g => g.GetComponent<TileData>() && g.GetComponent<TileData>().harmony > 0
			&& (g.transform.position.x == 12 || g.transform.position.y == 12));
	}

	[Fact]
	public void AttacksHurtOnlyTheOtherFaction() {
		Game.Start("World");
		Game.Heal();
		Foe foe = Game.FoeAt(2, 2);
		Foe other = Game.FoeAt(2, 3);
		// The first attack points at the other foe on 2,3, which keeps all 3 health. After the fox
		// stands one tile east, at 3,2, facing 0 hits it, taking it from 4 to 3.
		foe.SetFacing(1);
		foe.Attack();
		Game.Map.PlaceHeroAt(Game.Fox, new[] { 3, 2 });
		foe.SetFacing(0);
		foe.Attack();
		Game.Play("");
		Assert.Equal(3, other.health);
		Assert.Equal(3, Game.Fox.health);
	}

	[Fact]
	public void MouseGameFoeDeathHeroDeathAndGateLossReachItsController() {
		Game.Start("Main Game Using Mouse");
		Game.Heal();
		Foe foe = Game.FoeAt(6, 7);
		// In the mouse game W faces north, so two charges kill the foe at 6,7. Its land becomes
		// mountain.
		Charge("W");
		Charge("W");
		Assert.False(foe);
		Assert.Equal("mountain", Game.Land(6, 7).terrain);

		// The fox's death and a dark gate must each set game over on TileMapUsingMouse.
		Game.Fox.ChangeHealth(-4, false);
		Assert.Equal("game over", Game.MouseMap.which_pause_state);

		Game.Start("Main Game Using Mouse");
		Game.Land(7, 7).ChangeHarmony(3);
		Assert.Equal("game over", Game.MouseMap.which_pause_state);
	}
}

/*
 * Plays each scene as a player would, line by line through Game.Play. Each check is read from
 * Host's drawn GUI list, recorded sounds, popups and scene objects. Most World tests call Heal
 * first, so no foe appears unless the test places it with FoeAt. The input lines follow the
 * example's format: an optional frame count, then held keys, axes or click=. Keys are released at
 * the end of each line.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One short test for each thing a player can do, each through the example's scene.
public class PlayTests {
	[Fact]
	public void TitleShowsFiveButtonsLoadsLevelsAndPopsUpQuotes() {
		Game.Start("Title");
		Assert.Equal(5, Host.drawn.Count(d => d.StartsWith("<")));
		// Plays single frames until a popup appears. The cap of 2000 frames makes the test fail
		// instead of hanging if none ever does.
		for (int frames = 0; Game.Popups.Length == 0 && frames < 2000; frames++) Game.Play("");
		GameObject quote = Host.scene.First(g => g.GetComponent<GUIText>());
		float y = quote.transform.position.y;
		// Ten frames later the quote must have risen, and its alpha must have dropped below 1.
		// After 1.5 s more it must be gone from the scene.
		Game.Play("10");
		Assert.True(quote.transform.position.y > y);
		Assert.True(quote.GetComponent<GUIText>().material.color.a < 1);
		Game.Seconds(1.5f);
		Assert.DoesNotContain(quote, Host.scene);
		for (int frames = 0; !Game.Popups.Contains("Their footsteps turn sunshine into murk.") && frames < 20000; frames++) Game.Play("");
		Assert.Contains("Their footsteps turn sunshine into murk.", Game.Popups);

		// A click matches any button whose text starts with the given words. A level asked for is
		// built within the same Play call.
		Game.Play("click=Latest Gameplay Prototype");
		Assert.True(Game.Has<TitleScreen>());
		Game.Play("click=Game Mechanics Testbed");
		Assert.True(Game.Has<Kitsune>());
	}

	[Fact]
	public void WorldStartsWithSmoothedTerrainTheGateTownsAndTheFox() {
		Game.Start("World");
		int towns = 0;
		for (int x = 0; x < 13; x++) {
			for (int y = 0; y < 13; y++) {
				TileData land = Game.Land(x, y);
				// The gate is at 7,7. Tiles 6 or more steps from it start dark, with harmony 3,
				// and the gate and its four neighbours start at peace, with harmony 0.
				int steps = System.Math.Abs(x - 7) + System.Math.Abs(y - 7);
				Assert.Contains(land.terrain, new[] { "water", "grass", "desert", "mountain", "forest" });
				if (steps >= 6) Assert.Equal(3, land.harmony);
				if (steps <= 1) Assert.Equal(0, land.harmony);
				if (land.structure == "town") towns++;
			}
		}
		Assert.Equal("gate", Game.Land(7, 7).structure);
		GameObject sensor = GameObject.FindGameObjectWithTag("Gate");
		Assert.Equal(7f, sensor.transform.position.x);
		Assert.Equal(7f, sensor.transform.position.y);
		Assert.InRange(towns, 0, 3);
		Assert.Equal(new[] { 6, 6 }, Game.Fox.coords);
		// Tiles are spaced one unit apart, so the fox's coordinates 6,6 are also its world
		// position.
		Assert.Equal(6f, Game.Fox.transform.position.x);
	}

	[Fact]
	public void ArrowsMoveTheFoxOneTileAPressButNeverOntoDarkLand() {
		Game.Start("World");
		Game.Heal();
		// Holding UpArrow for five frames still moves only one tile. So these two lines take the
		// fox from 6,6 to 6,8, and a dark 6,9 then blocks the third press.
		Game.Play("UpArrow");
		Game.Play("5 UpArrow");
		Assert.Equal(new[] { 6, 8 }, Game.Fox.coords);
		Game.Land(6, 9).ChangeHarmony(3);
		Game.Play("UpArrow");
		Assert.Equal(new[] { 6, 8 }, Game.Fox.coords);
		Game.Play("LeftArrow");
		Assert.Equal(new[] { 5, 8 }, Game.Fox.coords);
	}

	[Fact]
	public void ChargedAttackHitsTheFacingFoeUntilItDies() {
		Game.Start("World");
		Game.Heal();
		Foe foe = Game.FoeAt(7, 6);
		// Thirty frames of Z is too short a charge. After the release on the empty line, the
		// charge level is 0 and no aura exists.
		Game.Play("30 Z");
		Game.Play("");
		Assert.Equal(0, Game.Fox.charge_level);
		Assert.False(Game.Fox.aura_instance);
		Game.Play("70 Z");
		// A 70-frame charge is released while facing east, toward the foe at 7,6. The foe drops
		// from 3 to 1 health, and the popup shows the 2 damage. A second charge kills it, which
		// adds a dream and leaves mountain on its tile.
		Game.Play("Z RightArrow");
		Game.Play("");
		Assert.Equal(1, foe.health);
		Assert.Contains("2", Game.Popups);
		Game.Play("70 Z");
		int dreams = Game.Fox.dreams;
		Game.Play("Z RightArrow");
		Game.Play("");
		Assert.False(foe);
		Assert.Equal(dreams + 1, Game.Fox.dreams);
		Assert.Equal("mountain", Game.Land(7, 6).terrain);
	}

	[Fact]
	public void AuraOrbHittingTheGateHealsTheLandUnderTheFox() {
		Game.Start("World");
		Game.Heal();
		Game.Land(6, 6).ChangeHarmony(1);
		Game.Land(6, 5).ChangeHarmony(1);
		Game.Play("Space");
		GameObject orb = Game.Fox.charge_orb_instance;
		// The orb is stopped and set on the gate at 7,7. On the next Space line it is destroyed,
		// and the two tiles at harmony 1 heal back to 0.
		orb.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		orb.transform.position = new Vector3(7, 7, 0);
		Game.Play("Space");
		Assert.False(orb);
		Assert.Equal(0, Game.Land(6, 6).harmony);
		Assert.Equal(0, Game.Land(6, 5).harmony);

		Game.Play("Space");
		orb = Game.Fox.charge_orb_instance;
		orb.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		// With the orb stopped, holding Space and UpArrow must give it an upward velocity of 1, to
		// three decimals. After the release the orb is gone.
		Game.Play("Space UpArrow");
		Assert.Equal(1f, orb.GetComponent<Rigidbody2D>().velocity.y, 3);
		Game.Play("");
		Assert.False(orb);
	}

	[Fact]
	public void SpellsCostDreamsAndDoTheirWork() {
		Game.Start("World");
		Game.Heal();
		Foe foe = Game.FoeAt(9, 6);
		// Q at 4 dreams casts nothing, while Q at 5 spends all 5. The fireball removes the foe
		// three tiles east within 0.5 s.
		Game.Fox.dreams = 4;
		Game.Play("Q");
		Assert.Equal(4, Game.Fox.dreams);
		Game.Fox.dreams = 5;
		Game.Play("Q");
		Assert.Equal(0, Game.Fox.dreams);
		Game.Seconds(0.5f);
		Assert.False(foe);

		Game.FoeAt(3, 3);
		Game.FoeAt(9, 9);
		Game.Fox.dreams = 20;
		Game.Play("W");
		Game.Play("");
		Assert.Empty(Game.Foes);

		// Clearing the structure on the fox's tile lets the E seal go there. The later lines show
		// that R, at 15 dreams, raises health from 4 to 5, and that T turns water to grass for 5
		// dreams.
		Game.Land(6, 6).structure = null;
		Game.Fox.dreams = 10;
		Game.Play("E");
		Assert.Equal("seal", Game.Land(6, 6).structure);
		Assert.Equal(1, Game.Named("fx_seal(Clone)"));

		Game.Fox.dreams = 15;
		Game.Play("R");
		Assert.Equal(5, Game.Fox.health_max);
		Assert.Equal(5, Game.Fox.health);

		Game.Land(6, 6).terrain = "water";
		Game.Fox.dreams = 5;
		Game.Play("T");
		Assert.Equal("grass", Game.Land(6, 6).terrain);
		Assert.Equal(0, Game.Fox.dreams);
	}

	[Fact]
	public void EnemyTurnsSpawnFoesThatDamageTheirLand() {
		// Seed 3 is checked over 60 seconds, one second per line. Foes must appear but never
		// exceed six at once. Every foe must stand where its coordinates say, on land it has
		// claimed.
		Game.Start("World", 3);
		int most = 0;
		for (int second = 0; second < 60; second++) {
			Game.Seconds(1);
			most = System.Math.Max(most, Game.Foes.Length);
			foreach (Foe foe in Game.Foes) {
				Assert.Equal(foe.coords[0], (int)foe.transform.position.x);
				Assert.True(Game.Land(foe.coords[0], foe.coords[1]).claimed);
			}
		}
		Assert.InRange(most, 1, 6);
	}

	[Fact]
	public void HeroTurnsHealTheFoxAtTheGateAndTownsGiveDreams() {
		Game.Start("World");
		Game.Heal();
		// Ten seconds on the gate must take the fox from 2 health to 4. It must also gain dreams
		// from nothing.
		Game.Map.PlaceHeroAt(Game.Fox, new[] { 7, 7 });
		Game.Fox.health = 2;
		Game.Fox.dreams = 0;
		Game.Seconds(10);
		Assert.Equal(4, Game.Fox.health);
		Assert.True(Game.Fox.dreams > 0);
	}

	[Fact]
	public void PauseStopsTheMusicInstructionsToggleAndResetLoadsWorld() {
		Game.Start("World");
		// Drains the start-up sounds, so the next reads hold only what Pause caused.
		Game.Sounds();
		Game.Play("Pause");
		Assert.Equal("stop music_main", Game.Sounds());
		Assert.Contains("[Paused]", Host.drawn);
		Game.Play("Pause");
		Assert.Equal("play music_main", Game.Sounds());
		Game.Play("click=Instructions");
		// One more frame runs so that the drawn list shows the instructions box after the click.
		// The same is done when the second click hides it.
		Game.Play("");
		Assert.Contains(Host.drawn, d => d.StartsWith("[~ Spirit of the Fox ~"));
		Game.Play("click=Instructions");
		Game.Play("");
		Assert.DoesNotContain(Host.drawn, d => d.StartsWith("[~ Spirit of the Fox ~"));
		TileMap old = Game.Map;
		// Reset destroys the old controller and builds a new one, with the fox back on the board.
		Game.Play("click=Reset");
		Assert.False(old);
		Assert.True(Game.Map);
		Assert.Contains("@", SpiritOfTheFoxGame.Show());
	}

	[Fact]
	public void FoxDeathEndsTheWorldWhoseLandKeepsDecaying() {
		Game.Start("World");
		Game.Heal();
		Game.Sounds();
		// The fox starts at 4 health, so 2 damage brings the low-health warning. The next 2 kill
		// it, and one frame later the fox and the gate effects are gone and fire rain falls at the
		// gate's x.
		Game.Fox.ChangeHealth(-2, false);
		Assert.Equal("play sound_lowhealth", Game.Sounds());
		Game.Fox.ChangeHealth(-2, false);
		Game.Play("");
		Assert.False(GameObject.Find("Fox"));
		Assert.False(GameObject.Find("DecorativeGateEffects"));
		Assert.Equal(7f, GameObject.Find("FX_FireRain(Clone)").transform.position.x);
		Assert.Contains("play music_lose", Game.Sounds());
		Assert.Contains(Host.drawn, d => d.StartsWith("[This world's fate is sealed"));
		Game.Seconds(10);
		// Even after Heal, ten seconds after death some land has decayed above harmony 0.
		Assert.Contains(Host.scene, g => g.GetComponent<TileData>() && g.GetComponent<TileData>().harmony > 0);
	}

	[Fact]
	public void SealsRoundTheGateThenIronWalledWorldAtTheGateWin() {
		Game.Start("World");
		Game.Heal();
		// Seals go on four grass corners two tiles from the gate, and then a seal is cast on the
		// gate itself. The win state must hold through a later Pause, which still leaves the game
		// paused.
		foreach (int[] corner in new[] { new[] { 5, 5 }, new[] { 9, 5 }, new[] { 5, 9 }, new[] { 9, 9 } }) {
			Game.Land(corner[0], corner[1]).terrain = "grass";
			Game.Land(corner[0], corner[1]).structure = null;
			Game.Map.PlaceHeroAt(Game.Fox, corner);
			Game.Fox.dreams = 10;
			Game.Play("E");
		}
		Game.Map.PlaceHeroAt(Game.Fox, new[] { 7, 7 });
		Game.Fox.dreams = 10;
		Game.Sounds();
		Game.Play("E");
		Assert.Equal("win", Game.Map.which_pause_state);
		Assert.Contains("[Score: 0]", Host.drawn);
		Assert.Contains(Host.drawn, d => d.StartsWith("[Credits:"));
		Assert.Equal("play music_win", Game.Sounds());
		Game.Play("Pause");
		Assert.True(Game.Map.state_paused);
		Assert.Equal("win", Game.Map.which_pause_state);
	}

	[Fact]
	public void HudShowsDreamsChargeAffordableSpellsHealthAndTheCursor() {
		Game.Start("World");
		Game.Heal();
		Game.Land(6, 6).structure = null;
		Game.Fox.dreams = 10;
		// With 10 dreams, only the 5- and 10-cost spell buttons are drawn. The d[2] == ':' filter
		// keeps just those spell buttons. At 3 of 4 health, the full meter is 90 of 120 px and its
		// texture span is 0.375 of 0.5, so both show 3/4.
		Game.Fox.ChangeHealth(-1, false);
		Game.Play("");
		Assert.Contains("[Dreams: 10]", Host.drawn);
		Assert.Contains("[Charge: False]", Host.drawn);
		Assert.Equal(new[] { "<Q: Fireball (5)>", "<E: Iron-Walled World (10)>", "<T: Create Plains (5)>" },
			Host.drawn.Where(d => d.StartsWith("<") && d[2] == ':'));
		Assert.Contains("meter_empty 120px from 0.5", Host.drawn);
		Assert.Contains("meter_full 90px from 0.375", Host.drawn);
		// The click spends all 10 dreams on E. Pointing at tile 6,6 then sets the board cursor.
		Game.Play("click=E: Iron");
		Game.Play("");
		Assert.Equal(0, Game.Fox.dreams);
		Game.Play("point=6,6");
		Assert.Equal("cursor_texture", Host.cursor.name);
	}

	[Fact]
	public void MouseGameMovesWithWasdAndSteersTheOrbWithTheMouse() {
		Game.Start("Main Game Using Mouse");
		Game.Heal();
		// In the mouse game, D moves the fox east to 7,6, and Mouse0 fires the orb. A MouseX of 1
		// gives the orb an x velocity of 4, to three decimals.
		Game.Play("D");
		Assert.Equal(new[] { 7, 6 }, Game.Fox.coords);
		Game.Play("A");
		Game.Play("Mouse0");
		Rigidbody2D orb = Game.Fox.charge_orb_instance.GetComponent<Rigidbody2D>();
		orb.velocity = Vector2.zero;
		Game.Play("Mouse0 MouseX=1");
		Assert.Equal(4f, orb.velocity.x, 3);
		Game.Play("");
		Assert.False(orb);
		Game.Play("click=Smooth");
		Game.Play("");
		Assert.Contains("<Slippery (click me)>", Host.drawn);

		Game.FoeAt(9, 9);
		Game.Fox.dreams = 20;
		// Here W moves the fox north to 6,7 and leaves the 20 dreams unspent. Alpha2 casts the
		// spell that clears all foes.
		Game.Play("W");
		Assert.Equal(new[] { 6, 7 }, Game.Fox.coords);
		Assert.Equal(20, Game.Fox.dreams);
		Game.Play("Alpha2");
		Assert.Empty(Game.Foes);
		foreach (int[] corner in new[] { new[] { 5, 5 }, new[] { 9, 9 }, new[] { 7, 7 } }) {
			Game.Land(corner[0], corner[1]).terrain = "grass";
			Game.MouseMap.PlaceHeroAt(Game.Fox, corner);
			Game.Fox.dreams = 10;
			Game.Play("E");
		}
		// Seals on only two corners plus the gate do not win. The second round fills the other two
		// corners, and the state reads win after Pause.
		Assert.Equal("", Game.MouseMap.which_pause_state);
		foreach (int[] corner in new[] { new[] { 9, 5 }, new[] { 5, 9 }, new[] { 7, 7 } }) {
			Game.Land(corner[0], corner[1]).terrain = "grass";
			Game.MouseMap.PlaceHeroAt(Game.Fox, corner);
			Game.Fox.dreams = 10;
			Game.Play("E");
		}
		Game.Play("Pause");
		Assert.Equal("win", Game.MouseMap.which_pause_state);
	}

	[Fact]
	public void OverworldFoxIsPushedShowsTheZoneAndEntersTheGate() {
		Game.Start("Overworld");
		// After five frames at the start, the zone name and info boxes for the gate are drawn.
		// Space with MouseX=1 fires an orb that is gone one line later.
		Game.Play("5");
		Assert.Contains("[Gate of Origin]", Host.drawn);
		Assert.Contains("[(info on Gate of Origin)]", Host.drawn);
		Game.Play("Space MouseX=1");
		Assert.True(GameObject.Find("fx_orb(Clone)"));
		Game.Play("");
		Assert.False(GameObject.Find("fx_orb(Clone)"));
		Game.Play("click=Enter This Land");
		Assert.True(Game.Has<TileMap>());

		Game.Start("Overworld");
		// This starts again and holds RightArrow for 30 frames, pushing the fox past x 3 into
		// another zone.
		Game.Play("30 RightArrow");
		Assert.True(GameObject.Find("Fox").transform.position.x > 3);
		Game.Play("");
		Assert.Contains("[Shore of Void]", Host.drawn);
	}

	[Fact]
	public void TestbedFoxGlidesOneUnitAtATime() {
		Game.Start("Testbed");
		Transform fox = GameObject.Find("Fox").transform;
		// Five frames of RightArrow leave the fox partway to x 1. Another 100 frames finish the
		// glide without going past 1. Holding LeftArrow takes it below 0.
		Game.Play("5 RightArrow");
		Assert.InRange(fox.position.x, 0.1f, 0.9f);
		Game.Play("100");
		Assert.InRange(fox.position.x, 0.9f, 1f);
		Game.Play("100 LeftArrow");
		Assert.True(fox.position.x < 0);
	}

	[Fact]
	public void PublicCallsSpawnPopupsGiveTilesCountLandsAndDieAfterThreeSeconds() {
		Game.Start("World");
		Game.Heal();
		// TilesetConstants here is a different component from Kitsune Quest's TileSetConstants. It
		// gives tiles and structures by name.
		TilesetConstants tsc = GameObject.Find("ConstantsHolder").GetComponent<TilesetConstants>();
		Assert.Equal("water", tsc.GetTile("water").name);
		Assert.Equal("town", tsc.GetStructure("town").name);
		Game.Land(0, 0).ChangeHarmony(3);
		// Swapping the argument pairs changes the count from 9 to 12, so their order matters. Tile
		// 0,0 is dark for both counts.
		Assert.Equal(9, Game.Map.CountExistingLands(0, 0, 2, 2));
		Assert.Equal(12, Game.Map.CountExistingLands(2, 2, 0, 0));
		Game.Map.CreateStructure("town", new[] { 1, 1 });
		Assert.Equal("town", Game.Land(1, 1).structure);

		SpawnPopUpText spawner = GameObject.Find("HUD").AddComponent<SpawnPopUpText>();
		spawner.popup = Game.Fox.popup;
		spawner.Spawn("Welcome!");
		Assert.Contains("Welcome!", Game.Popups);

		GameObject effect = (GameObject)Object.Instantiate(Game.Map.fx_good, new Vector3(0, 0, 0), Quaternion.identity);
		// The effect must still exist at 2.9 s and be gone by 3.1 s, which brackets its 3-second
		// life.
		Game.Seconds(2.9f);
		Assert.True(effect);
		Game.Seconds(0.2f);
		Assert.False(effect);
	}
}

using UnityEngine;
using System.Linq;
using Xunit;

// Combat, the action icons, the boss levels (InGameGUI, PlayerControls, Monster, ActionGUI,
// CombatActionGUI, EndBossLevelEvents), and the rules of damage, armor, action points and turns they rest on
public class CombatTests
{
	/// <summary>
	/// A property, so each read repeats the lookup by name and finds the skeleton of whichever
	/// level was loaded last.
	/// </summary>
	static Monster Skeleton { get { return Game.Get<Monster>("Skeleton"); } }
	static Monster Boss { get { return Game.Get<Monster>("Rosswode the Mighty"); } }

	// Clicks a monster where it stands and lets the blow land
	static void Strike(Game game, Monster monster)
	{
		// Only x and z pick the tile; the monster's height plays no part.
		Vector3 p = monster.transform.position;
		game.Tile(p.x, p.z);
		game.Wait(2.5f);
	}

	// Clicks the dwarf: ends his turn
	static void EndTurn(Game game)
	{
		// A click on the tile he stands on ends his turn rather than moving him.
		game.Tile(Game.DwarfTile.x, Game.DwarfTile.z);
	}

	static int Count(string texture)
	{
		// One record per icon drawn in the last frame, so for the action point icon the count
		// follows his points: 3 at a turn's start, 1 after two steps.
		return Host.Screen.Count(r => r.Texture == texture);
	}

	// A level from a fresh save: the start chest's gold buys this blessing at the altar, the dwarf enters the
	// monsters' room and plays the card from the inventory on his first turn
	static Game Blessed(int level, string card)
	{
		Game game = Game.Level(level);
		game.OpenStartChest();
		// The start chest's 320 gold buys any one 300-gold card here and leaves 20.
		game.Tile(0, -2);
		game.Wait(2);
		game.Tile(-2, -2);
		game.Wait(1.5f);
		game.ClickOn(card);
		game.ClickOn("Back");
		game.GoThrough("Dungeon/Rooms/Room 0, 0/Door East");
		game.GoThrough("Dungeon/Corridors/Corridor horizontal 0, 0/Door East");
		// Closes the room's tutorial text, which holds the game paused until then.
		game.Press("Submit");
		// The card is played from the opened inventory, which is closed again so the screen is
		// back to combat.
		game.Press("Inventory");
		game.ClickOn(card);
		game.Press("Inventory");
		return game;
	}

	// In Room 1, 0 his last point takes him beside its barrel
	static Game BesideTheBarrel()
	{
		Game game = Game.Level(1);
		game.EnterSkeletonRoom();
		game.Tile(11, 0);
		game.Wait(1);
		game.Tile(10, 0);
		game.Wait(1);
		// No wait here: callers time the rest themselves, one clicking the Break icon half a
		// second later while the monsters' turn is on.
		game.Tile(10, -2);
		return game;
	}

	[Fact]
	public void Combat()
	{
		Game game = Game.Level(1);
		game.EnterSkeletonRoom();
		Assert.True(Game.Gui.CombatMode);
		Assert.Equal(GameModeOption.playerturn, Game.Gui.GameMode);
		Assert.Equal(3, Count("Action Point Icon"));

		// Three tiles to the skeleton use up his points: the skeleton strikes twice for 2
		Strike(game, Skeleton);
		// Strike's 2.5 s plus 2 s cover his walk and both of the skeleton's strikes.
		game.Wait(2);
		Assert.Equal(new Vector3(12, 0, 1), Game.DwarfTile);
		// 10 - 2 - 2 = 6: with no points left his axes' armor takes nothing off.
		Assert.Equal(6f, Game.Dwarf.HealthPoints);
		Assert.Equal(GameModeOption.playerturn, Game.Gui.GameMode);
		// The monsters' turn gave him back all 3 points.
		Assert.Equal(3, Game.Dwarf.ActionPoints);

		// A click on the dwarf ends his turn; with points left his axes' armor takes 1 off each strike
		EndTurn(game);
		Assert.Equal(GameModeOption.monsterturn, Game.Gui.GameMode);
		game.Wait(4);
		// 6 - (2 - 1) - (2 - 1) = 4.
		Assert.Equal(4f, Game.Dwarf.HealthPoints);

		// Two axes: 6 less the skeleton's shield 1 takes its 5; it drops its gold and its first item
		Monster skeleton = Skeleton;
		Strike(game, skeleton);
		Assert.Equal(MonsterState.dead, skeleton.State);
		// 320 from the start chest plus 150 from the skeleton.
		Assert.Equal(470, Game.Dwarf.Gold);
		Assert.Contains(InventoryItem.key, Game.Dwarf.InventoryList);
		// The potion stays on the corpse; ActionIcons picks it up from there.
		Assert.Equal(new[] { InventoryItem.healingpotion }, skeleton.InventoryList);
		Assert.False(Game.Gui.CombatMode);

		// Level 5's hall: his points spent on steps two turns running, the guard and Rosswode strike him dead and the
		// level reloads
		game = Game.Level(5);
		game.EnterSkeletonRoom();
		// Three steps a turn, back and forth between two tiles, spend all 3 points; the 6 s after
		// the third step let the monsters' first turn pass.
		for (int i = 0; i < 6; i++)
		{
			game.Tile(i % 2 == 0 ? 10 : 9, 0);
			game.Wait(i == 2 ? 6 : 1);
		}
		game.Wait(8);
		Assert.True(game.Shows("Level 5: the hall of Rosswode the Mighty."));
		// The level's start tile and full health show the reload began the level over.
		Assert.Equal(new Vector3(-2, 0, 1), Game.DwarfTile);
		Assert.Equal(10f, Game.Dwarf.HealthPoints);
	}

	[Fact]
	public void ActionIcons()
	{
		// His last point takes him beside the barrel with none left to strike: the Break icon stays over it into his
		// next turn, and a click on it breaks the barrel
		Game game = BesideTheBarrel();
		game.Wait(6);
		Breakable barrel = Game.Get<Breakable>("Room 1, 0/Barrel");
		Assert.False(barrel.Broken);
		game.ClickOn("Break Icon");
		game.Wait(2);
		Assert.True(barrel.Broken);

		// His turn again, the skeleton in reach: the attack button stands over it
		Strike(game, Skeleton);
		game.Wait(2);
		GUIRecord icon = game.Shown("Dual Attack Icon");
		Vector3 over = Camera.main.WorldToScreenPoint(Skeleton.transform.position);
		// The icon's rectangle spans the skeleton's screen x.
		Assert.True(icon != null && icon.Rect.x < over.x && over.x < icon.Rect.x + icon.Rect.width);
		game.ClickOn("Dual Attack Icon");
		game.Wait(2);
		Assert.Equal(MonsterState.dead, Skeleton.State);
		Assert.Equal(new Vector3(12, 0, -1), Game.DwarfTile);

		// It handed him its key; a click on it shows the potion it still holds, a click on that takes it
		game.Press("Submit");
		game.Wait(1);
		game.Tile(13, -1);
		game.Wait(1);
		game.ClickOn("Healing Potion Icon");
		Assert.Empty(Skeleton.InventoryList);
		Assert.Empty(Skeleton.InventoryListParameter);
		// 2: the start chest's one potion plus the skeleton's.
		Assert.Equal(2, Game.Dwarf.InventoryListCounter[Game.Dwarf.InventoryList.IndexOf(InventoryItem.healingpotion)]);

		// A click on the Break icon in the monsters' turn, with no point to strike, does nothing: his next blow
		// still strikes the skeleton
		game = BesideTheBarrel();
		// Half a second in, his points are spent and the monsters' turn has begun.
		game.Wait(0.5f);
		game.ClickOn("Break Icon");
		// 0.5 + 5.5 = 6 s, the same wait as the first case, so his next turn has begun.
		game.Wait(5.5f);
		Strike(game, Skeleton);
		Assert.Equal(MonsterState.dead, Skeleton.State);
		Assert.False(Game.Get<Breakable>("Room 1, 0/Barrel").Broken);
	}

	[Fact]
	public void BossLevels()
	{
		Game game = Game.Level(5);
		game.EnterSkeletonRoom();
		AudioSource music = Game.Object("MusicSource").audio;
		game.Tile(11, 0);
		game.Wait(1);

		// 6 less his shield 1: below 75 % Rosswode teleports out of the hall, onto a tile of Room 2, 0
		Monster boss = Boss;
		Strike(game, boss);
		// 12 - (6 - 1) = 7; 7 / 12 is about 58 %, below 75 %.
		Assert.Equal(7, boss.HealthPoints);
		Assert.Equal("Room 2, 0", boss.transform.parent.name);
		Assert.Equal(new Vector3(23, 0, -1), boss.transform.position);
		Assert.False(boss.gameObject.active);
		game.Wait(4);

		// The guards fall: the music fades
		Strike(game, Game.Get<Monster>("Guard"));
		game.Wait(1);
		// One guard down, the music still plays.
		Assert.True(music.isPlaying);
		Strike(game, Skeleton);
		game.Press("Submit");
		game.GoThrough("Dungeon/Rooms/Room 1, 0/Door East");
		game.GoThrough("Dungeon/Corridors/Corridor horizontal 1, 0/Door East");
		Assert.False(music.isPlaying);

		// He comes to the dwarf; 6 less his shield: below 25 % back to the hall
		EndTurn(game);
		game.Wait(4);
		Strike(game, boss);
		// 7 - (6 - 1) = 2; 2 / 12 is about 17 %, below 25 %.
		Assert.Equal(2, boss.HealthPoints);
		Assert.Equal("Room 1, 0", boss.transform.parent.name);
		Assert.Equal(new Vector3(12, 0, 0), boss.transform.position);
		game.GoThrough("Dungeon/Rooms/Room 2, 0/Door West");
		game.GoThrough("Dungeon/Corridors/Corridor horizontal 1, 0/Door West");
		EndTurn(game);
		game.Wait(4);
		game.Tile(boss.transform.position.x, boss.transform.position.z);
		// Frame by frame, at most 60 frames, until his health reaches 0, so the music is read just
		// as he dies.
		for (int i = 0; i < 60 && boss.HealthPoints > 0; i++) game.Wait(1f / Player.FramesPerSecond);

		// His death plays his victory track once, as the level's end fades it
		Assert.Equal("Victory 1", music.clip.name);
		Assert.False(music.loop);
		Assert.True(music.isPlaying);
		game.Wait(2.5f);

		// The outro; OK saves, fades to black and loads level 6
		Assert.True(game.Shows("Rosswode flees down the icy stairs. Gresh follows him into the snow."));
		game.Press("Submit");
		// The saved level still reads 5 right after OK.
		Assert.Equal(5, PlayerPrefs.GetInt("Current Level"));
		Assert.Equal(Game.Dwarf.Gold, PlayerPrefs.GetInt("Player Gold"));
		game.Wait(0.5f);
		Assert.True(Game.Object("Fade To Black Plane").renderer.material.color.a > 0.5f);
		// Half a second in the fade is past halfway and Level5 is still loaded; a second later
		// Level6 is.
		Assert.Equal("Level5", Application.loadedLevelName);
		game.Wait(1);
		Assert.Equal("Level6", Application.loadedLevelName);

		// Level 9's hall: Rosswode's cutscene, and the fight track after the hall's
		game = Game.Level(9);
		game.EnterSkeletonRoom();
		Assert.Contains("Playing cutscene 1.", Host.Log);
		// Looked up again: the object from level 5 went with its scene.
		Assert.Equal("Boss Fight 2", Game.Object("MusicSource").audio.clip.name);
	}

	[Fact]
	public void DamageAndArmor()
	{
		// Deflect takes 3 off the first strike only; a vampire heals by what it strikes, up to 2; a monster's shield
		// takes 1 off a blow while it has a point (the designer's Vampire and damage set on the skeleton)
		Game game = Blessed(1, "Deflect");
		Monster skeleton = Skeleton;
		skeleton.Vampire = true;
		skeleton.AttackDamage = 4;
		// Leaves it 1 health, so what the vampire heals shows plainly.
		skeleton.ReceiveDamage(null, 5);
		Assert.Equal(1, skeleton.HealthPoints);
		Strike(game, skeleton);
		game.Wait(2);
		// Two strikes of 4 with no points left: 4 - 3 = 1, then 4; 10 - 1 - 4 = 5.
		Assert.Equal(5f, Game.Dwarf.HealthPoints);
		// It heals 1 from the first strike and 2, the cap, from the second: 1 + 1 + 2 = 4.
		Assert.Equal(4, skeleton.HealthPoints);
		Assert.False(Game.Dwarf.DeflectActive);

		// Stoneskin takes 1 off every strike; the locked chest's shield gives a load-out of armor 3
		game = Blessed(1, "Stoneskin");
		Strike(game, Skeleton);
		game.Wait(2);
		// 10 - (2 - 1) - (2 - 1) = 8, with no points left for the axes' armor.
		Assert.Equal(8f, Game.Dwarf.HealthPoints);
		Strike(game, Skeleton);
		game.Press("Submit");
		game.Wait(1);
		game.Tile(10, 2);
		game.Wait(3);
		game.Press("Submit");
		Assert.Equal(PlayerLoadOut.axeshield, Game.Dwarf.LoadOut);
		// 4 less armor 3 leaves 1.
		Assert.Equal(1f, Game.Dwarf.ReceiveDamage(null, 4, false));

		// Focus adds 1 to his blows, warcry 3 to one: Rosswode (12, shield 1) measures them
		game = Blessed(5, "Focus");
		game.Tile(11, 0);
		game.Wait(1);
		Strike(game, Boss);
		// 12 - (6 + 1 - 1) = 6.
		Assert.Equal(6, Boss.HealthPoints);
		Assert.True(Game.Dwarf.FocusActive);
		game = Blessed(5, "Warcry");
		game.Tile(11, 0);
		game.Wait(1);
		Strike(game, Boss);
		// 12 - (6 + 3 - 1) = 4.
		Assert.Equal(4, Boss.HealthPoints);
		// Warcry is spent after one blow, while Focus stays active.
		Assert.False(Game.Dwarf.WarcryActive);
	}

	[Fact]
	public void ActionPointsAndTurns()
	{
		Game game = Game.Level(5);
		game.EnterSkeletonRoom();
		Assert.Equal(3, Count("Action Point Icon"));

		// A tile costs a point, there and back
		game.Tile(10, 0);
		game.Wait(1);
		game.Tile(9, 0);
		game.Wait(1);
		// 3 - 2 = 1: the step back costs a point like the step out.
		Assert.Equal(1, Game.Dwarf.ActionPoints);
		Assert.Equal(1, Count("Action Point Icon"));

		// A click on the dwarf ends his turn: the guard and Rosswode spend theirs coming up beside him
		EndTurn(game);
		game.Wait(5);
		Assert.Equal(new Vector3(9, 0, -1), Game.Get<Monster>("Guard").transform.position);
		Assert.Equal(new Vector3(10, 0, 0), Boss.transform.position);
		// Both monsters spent their points walking, so he took no damage.
		Assert.Equal(10f, Game.Dwarf.HealthPoints);
		Assert.Equal(GameModeOption.playerturn, Game.Gui.GameMode);
		Assert.Equal(3, Game.Dwarf.ActionPoints);

		// His turn ended with all his points: the monsters strike, each strike taking a point and, while he has one,
		// his axes' armor 1
		EndTurn(game);
		game.Wait(8);
		Assert.Equal(3f, Game.Dwarf.HealthPoints);
		Assert.Equal(GameModeOption.playerturn, Game.Gui.GameMode);
		Assert.Equal(3, Game.Dwarf.ActionPoints);

		// An attack costs a point, the potion one; none left ends his turn
		Strike(game, Game.Get<Monster>("Guard"));
		Assert.Equal(2, Game.Dwarf.ActionPoints);
		game.Press("Inventory");
		game.ClickOn("Healing Potion");
		game.Press("Inventory");
		// 3 + 5 = 8: the potion heals half his maximum of 10.
		Assert.Equal(8f, Game.Dwarf.HealthPoints);
		Assert.Equal(1, Game.Dwarf.ActionPoints);
		Strike(game, Boss);
		Assert.Equal(0, Game.Dwarf.ActionPoints);
		// At 0 the monsters' turn begins without a click on the dwarf.
		Assert.Equal(GameModeOption.monsterturn, Game.Gui.GameMode);

		// A monster whose first step is barred, with no other way to turn, ends its turn with all its points
		game = Game.Level(1);
		game.EnterSkeletonRoom();
		Skeleton.transform.position = new Vector3(13, 0, 0);
		// The barrel on the next tile west bars the skeleton's first step.
		Game.Object("Room 1, 0/Barrel").transform.position = new Vector3(12, 0, 0);
		EndTurn(game);
		game.Wait(1);
		Assert.Equal(GameModeOption.playerturn, Game.Gui.GameMode);
		Assert.Equal(3, Skeleton.ActionPoints);
	}
}

using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Chests, breakables, levers and bridges, the altar, the inventory, traps, scene pieces
public class ObjectTests
{
	[Fact]
	public void TreasureChests()
	{
		Game game = Game.Level(1);
		TreasureChest chest = Game.Get<TreasureChest>("Treasure Chest");
		game.Tile(-2, 2);
		game.Wait(2.5f);
		// Partway through, the counter is still rising toward 320.
		Assert.InRange(int.Parse(GoldCounter()), 1, 319);
		Assert.Equal(TreasureChestState.open, chest.State);
		Assert.Empty(chest.InventoryList);
		Assert.Equal(0, chest.Gold);
		game.Press("Submit");
		game.Wait(4);
		Assert.Equal("320", GoldCounter());
		Assert.Equal(new[] { InventoryItem.axe, InventoryItem.healingpotion, InventoryItem.note, InventoryItem.key }, Game.Dwarf.InventoryList);
		// Counts in the list's order: two axes, one potion, one note, one key.
		Assert.Equal(new[] { 2, 1, 1, 1 }, Game.Dwarf.InventoryListCounter);

		// The locked chest in Room 1, 0 opens with the skeleton's key, which is used up
		game.GoThrough("Dungeon/Rooms/Room 0, 0/Door East");
		game.GoThrough("Dungeon/Corridors/Corridor horizontal 0, 0/Door East");
		game.Press("Submit");
		KillSkeleton(game);
		Assert.Contains(InventoryItem.key, Game.Dwarf.InventoryList);
		game.Tile(10, 2);
		game.Wait(3);
		Assert.Equal(TreasureChestState.open, Game.Get<TreasureChest>("Locked Chest").State);
		// The key is used up and the shield takes its place.
		Assert.Equal(new[] { InventoryItem.axe, InventoryItem.healingpotion, InventoryItem.note, InventoryItem.shield }, Game.Dwarf.InventoryList);
		// 320 from the start chest, 150 from the skeleton, 100 from the locked chest.
		Assert.Equal(320 + 150 + 100, Game.Dwarf.Gold);
	}

	[Fact]
	public void BreakableObjects()
	{
		Game game = Game.Level(1);
		Breakable barrel = Game.Get<Breakable>("Barrel");
		game.Tile(-2, 0);
		game.Wait(0.5f);
		Assert.Equal(PlayerState.attack, Game.Dwarf.State);
		game.Wait(1.5f);
		Assert.True(barrel.Broken);
		Assert.Null(Player.FindObject("Room 0, 0/Barrel/Barrel Model"));
		// A destroyed collider equals null only through Unity's == operator, which Assert.Null
		// does not use.
		Assert.True(barrel.collider == null);
		Assert.True(Game.Object("Barrel/Barrel Pieces").active);
		Assert.Contains(barrel.Loot, barrel.LootList);
		// The loot picked from its list becomes his battle card.
		Assert.Equal(new[] { barrel.Loot }, Game.Dwarf.BattleCardList);
		Assert.True(game.Shows("A battle card! Play it from the inventory on your turn in combat."));
	}

	[Fact]
	public void LeversAndBridges()
	{
		Game game = Game.Level(1);
		game.GoThrough("Dungeon/Rooms/Room 0, 0/Door North");
		game.GoThrough("Dungeon/Corridors/Corridor vertical 0, 0/Door North");
		Lever lever = Game.Get<Lever>("Lever");
		Transform bridge = Game.Object("Bridge").transform;
		Walk(game, 0, 13);
		Walk(game, 2, 13);
		// Without the bridge he stops at the chasm's edge.
		Assert.Equal(new Vector3(0, 0, 13), Game.DwarfTile);

		// The chasm runs the room's length: no way round the bridge
		Walk(game, 2, 11);
		// Going round fails too: he stops at (0, 0, 11).
		Assert.Equal(new Vector3(0, 0, 11), Game.DwarfTile);
		Walk(game, 0, 13);

		// The bridge rises; a click while it moves is ignored; then the lane across it is open
		game.Tile(-2, 14);
		game.Wait(2.5f);
		Assert.True(lever.Activated);
		Assert.Equal(45, lever.LeverObject.transform.localEulerAngles.z, 1);
		// Still rising, between its lowered and raised heights.
		Assert.InRange(bridge.position.y, -0.99f, -0.01f);
		game.Tile(-2, 14);
		game.Wait(4);
		// The click while it moved left the lever as it was.
		Assert.True(lever.Activated);
		Assert.Equal(0, bridge.position.y, 3);

		Walk(game, 0, 13);
		Walk(game, 2, 13);
		Assert.Equal(new Vector3(2, 0, 13), Game.DwarfTile);
	}

	[Fact]
	public void AltarShop()
	{
		Game game = Game.Level(1);
		game.OpenStartChest();
		OpenAltar(game);
		Assert.True(game.Shows("Choose Your Blessing"));
		foreach (string card in new[] { "Restoration", "Focus", "Warcry", "Stoneskin", "Deflect" }) Assert.True(game.Shows(card));
		Assert.Equal(5, Host.Screen.FindAll(r => r.Text == "300 gold").Count);
		game.ClickOn("Stoneskin");
		// 320 - 300 = 20, saved on purchase.
		Assert.Equal(20, Game.Dwarf.Gold);
		Assert.Equal(new[] { BattleCard.stoneskin }, Game.Dwarf.BattleCardList);
		Assert.Equal(20, PlayerPrefs.GetInt("Player Gold"));
		game.ClickOn("Back");
		Assert.Equal(GameModeOption.play, Game.Gui.GameMode);
		Assert.False(game.Shows("Choose Your Blessing"));
	}

	[Fact]
	public void Inventory()
	{
		Game game = Game.Level(1);
		game.OpenStartChest();
		OpenAltar(game);
		game.ClickOn("Focus");
		game.ClickOn("Back");
		game.Press("Inventory");
		foreach (string item in new[] { "Axe", "Healing Potion", "Note", "Key", "Focus" }) Assert.True(game.Shows(item));
		// The "2" in the counter style is the count of the two axes.
		Assert.Equal("Item Counter 1", game.Shown("2")?.Style);
		game.ClickOn("Note");
		Assert.Equal("Note Text 1", game.Shown(Game.Get<global::Inventory>("In-Game GUI").Note[1])?.Style);
		game.Press("Submit");
		game.Press("Inventory");

		// In combat, on the dwarf's turn: wounded below half, a potion heals half his maximum, focus blesses him
		game.GoThrough("Dungeon/Rooms/Room 0, 0/Door East");
		game.GoThrough("Dungeon/Corridors/Corridor horizontal 0, 0/Door East");
		game.Press("Submit");
		// Ends his turns until he is at 4 health or less and it is his turn; at most 40
		// half-seconds, 20 s.
		for (int i = 0; i < 40 && (Game.Dwarf.HealthPoints > 4 || Game.Gui.GameMode != GameModeOption.playerturn); i++)
		{
			if (Game.Gui.GameMode == GameModeOption.playerturn) game.Tile(Game.DwarfTile.x, Game.DwarfTile.z);
			game.Wait(0.5f);
		}
		float health = Game.Dwarf.HealthPoints;
		game.Press("Inventory");
		game.ClickOn("Healing Potion");
		// Half his maximum of 10 is 5.
		Assert.Equal(health + 5, Game.Dwarf.HealthPoints);
		game.ClickOn("Focus");
		Assert.True(Game.Dwarf.FocusActive);
		// A played card leaves the card list.
		Assert.Empty(Game.Dwarf.BattleCardList);
		game.ClickOn("Back");
		Assert.True(game.Shows("Focus Card"));

		// The shield of the locked chest, then the axes and the shield from the inventory
		KillSkeleton(game);
		game.Tile(10, 2);
		game.Wait(3);
		game.Press("Submit");
		game.Press("Inventory");
		game.ClickOn("Axe");
		Assert.Equal(PlayerLoadOut.dualaxe, Game.Dwarf.LoadOut);
		game.ClickOn("Shield");
		Assert.Equal(PlayerLoadOut.axeshield, Game.Dwarf.LoadOut);

		// The card played stays played after a reload
		Game.Level(1, false);
		// The empty card list was saved, so the played card does not return.
		Assert.Empty(Game.Dwarf.BattleCardList);
	}

	[Fact]
	public void TrapsAndFountains()
	{
		Game game = Game.Level(1);
		game.EnterFountainRoom();
		Walk(game, 12, 13);
		Renderer[] fireballs = { Game.Object("Fireball 1").renderer, Game.Object("Fireball 2").renderer };
		List<int> shots = new List<int>(), frames = new List<int>();
		bool[] flying = new bool[2];
		// Each launch, in frames: fireball 1, half a second later fireball 2, then the cool-down
		for (int frame = 0; frame < 9 * 30; frame++)
		{
			game.Wait(1 / 30f);
			for (int i = 0; i < 2; i++)
			{
				// A launch is the frame a fireball's renderer turns on.
				if (fireballs[i].enabled && !flying[i])
				{
					shots.Add(i);
					frames.Add(frame);
				}
				flying[i] = fireballs[i].enabled;
			}
		}
		Assert.Equal(new[] { 0, 1, 0, 1 }, shots.GetRange(0, Mathf.Min(4, shots.Count)));
		// 10 to 20 frames at 30 a second: about a half second apart.
		Assert.InRange(frames[1] - frames[0], 10, 20);
		// 90 to 120 frames: 3 to 4 s of cool-down.
		Assert.InRange(frames[2] - frames[1], 90, 120);
		float health = Game.Dwarf.HealthPoints;
		// Below his starting 10 less 2.
		Assert.True(health < 8, "hit by " + health);

		// Beside the fountain the dwarf heals, up to his maximum
		Walk(game, 13, 12);
		game.Wait(1);
		Assert.True(Game.Dwarf.HealthPoints > health);
		game.Wait(10);
		Assert.Equal(Game.Dwarf.MaxHealthPoints, Game.Dwarf.HealthPoints);
	}

	[Fact]
	public void ScenePieces()
	{
		Game game = Game.Level(1);
		game.EnterFountainRoom();
		AnimationState dead = Game.Object("Dead Guard").animation["dead"];
		// Held at the end of its death animation and stopped there.
		Assert.Equal(1, dead.normalizedTime);
		Assert.False(dead.enabled);
		Assert.True(Game.Get<ParticleEmitter>("Torch").particleCount > 0);

		PlayerAnimationManager manager = Game.Get<PlayerAnimationManager>("Dwarf/Dwarf Model");
		manager.Walk();
		Assert.True(manager.animation.IsPlaying("walk"));
		manager.Idle();
		Assert.True(manager.animation.IsPlaying("idle"));
		Assert.False(manager.animation.IsPlaying("walk"));

		// Whatever enters the Dungeon Manager's trigger box is destroyed: a fireball (collider and rigidbody)
		GameObject fireball = Game.Object("Fireball 1");
		fireball.transform.position = Game.Dungeon.transform.position;
		game.Wait(0.1f);
		// A destroyed object compares equal to null through Unity's == operator.
		Assert.True(fireball == null);
	}

	// ---------------------------------------------------------------- Rules

	[Fact]
	public void LockedDoorOrChestWithoutKeyStaysShut()
	{
		Game game = Game.Level(1);
		game.GoThrough("Dungeon/Rooms/Room 0, 0/Door East");
		game.ClickDoor("Dungeon/Corridors/Corridor horizontal 0, 0/Door East");
		game.Wait(2.5f);
		Assert.Equal(DoorState.locked, Game.Get<PortalManager>("Dungeon/Corridors/Corridor horizontal 0, 0/Door East/Portal").State);
		// The locked door kept him in the corridor.
		Assert.Equal("Corridor horizontal 0, 0", Game.Dungeon.ActiveRoomObject.name);

		// Round by the north rooms into Room 1, 0; the skeleton's key is spent on that door from the corridor
		game.GoThrough("Dungeon/Corridors/Corridor horizontal 0, 0/Door West");
		game.EnterFountainRoom();
		game.GoThrough("Dungeon/Rooms/Room 1, 1/Door South");
		game.GoThrough("Dungeon/Corridors/Corridor vertical 1, 0/Door South");
		game.Press("Submit");
		KillSkeleton(game);
		game.GoThrough("Dungeon/Rooms/Room 1, 0/Door West");
		game.GoThrough("Dungeon/Corridors/Corridor horizontal 0, 0/Door East");
		// The key went on the door, so none is left for the chest.
		Assert.DoesNotContain(InventoryItem.key, Game.Dwarf.InventoryList);
		game.Tile(10, 2);
		game.Wait(3);
		Assert.Equal(TreasureChestState.locked, Game.Get<TreasureChest>("Locked Chest").State);
		Assert.DoesNotContain(InventoryItem.shield, Game.Dwarf.InventoryList);
	}

	[Fact]
	public void NoGoldBuysNothingAndFullHealthDrinksNothing()
	{
		Game game = Game.Level(1);
		OpenAltar(game);
		game.ClickOn("Focus");
		Assert.Empty(Game.Dwarf.BattleCardList);
		// With no gold the card is not bought and the gold stays 0.
		Assert.Equal(0, Game.Dwarf.Gold);
		game.ClickOn("Back");

		game.OpenStartChest();
		game.Press("Inventory");
		game.ClickOn("Healing Potion");
		Assert.Equal(10, Game.Dwarf.HealthPoints);
		// At full health the potion is not drunk and its count stays 1.
		Assert.Equal(new[] { 2, 1, 1, 1 }, Game.Dwarf.InventoryListCounter);
	}

	[Fact]
	public void RotatingBridgeTurnsAQuarterPerFlip()
	{
		Game game = Game.Level(2);
		game.GoThrough("Dungeon/Rooms/Room 0, 0/Door North");
		game.GoThrough("Dungeon/Corridors/Corridor vertical 0, 0/Door North");
		Lever lever = Game.Get<Lever>("Lever");
		GameObject[] planes = { lever.CollisionPlane1, lever.CollisionPlane2, lever.CollisionPlane3, lever.CollisionPlane4 };
		// Lying along the chasm at 90 it takes nobody across: he steps on it from the west, its east side is closed
		Walk(game, 0, 13);
		Walk(game, 2, 13);
		// He stops on the bridge at (1, 0, 13).
		Assert.Equal(new Vector3(1, 0, 13), Game.DwarfTile);

		// The one closed plane (layer 22) of the corner shape for each quarter turn: 180 south, 270 west, 0 north, 90 east
		int[] closed = { 2, 3, 0, 1 };
		for (int turn = 0; turn < 4; turn++)
		{
			game.Tile(-2, 14);
			game.Wait(3);
			game.Tile(-2, 14);
			// The lever toggles with each flip: on after even flips.
			Assert.Equal(turn % 2 == 0, lever.Activated);
			game.Wait(4);
			// Each flip turns it 90 from its start at 90: 180, 270, 0, 90.
			Assert.Equal(90 * ((turn + 2) % 4), lever.BridgeObject.transform.eulerAngles.y, 1);
			// The closed plane is on layer 22, the other three on 0.
			for (int i = 0; i < 4; i++) Assert.Equal(i == closed[turn] ? 22 : 0, planes[i].layer);
		}

		// Turned across it, it takes him over
		game.CrossChasm();
	}

	// ---------------------------------------------------------------- Helpers

	// The counter by the gold icon at the top of the screen
	static string GoldCounter()
	{
		// Only the gold counter has this style above y 100.
		return Host.Screen.Find(r => r.Style == "Clean Label 1" && r.Rect.y < 100).Text;
	}

	static void Walk(Game game, float x, float z)
	{
		game.Tile(x, z);
		game.Wait(2);
	}

	// From the start room to the altar, whose blessings then show
	static void OpenAltar(Game game)
	{
		Walk(game, 0, -1);
		game.Tile(-2, -2);
		game.Wait(1.5f);
	}

	// Attacks the skeleton on each of the dwarf's turns until it falls, then closes the event text
	static void KillSkeleton(Game game)
	{
		Monster skeleton = Game.Get<Monster>("Skeleton");
		// At most 12 tries of 1.5 s, 18 s, striking only on his turn.
		for (int i = 0; i < 12 && skeleton.HealthPoints > 0; i++)
		{
			if (Game.Gui.GameMode == GameModeOption.playerturn) game.Tile(skeleton.transform.position.x, skeleton.transform.position.z);
			game.Wait(1.5f);
		}
		// Closes the text the kill brings up.
		game.Press("Submit");
		game.Wait(1.5f);
	}
}

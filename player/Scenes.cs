/*
 * Builds each scene of the game in code and registers its builder with Host under a name and an
 * index: 0 is the main menu, 1 to 9 the dungeon levels, 10 to 14 music-only scenes and 15 the
 * credits. The builders compose objects from the Assets helpers and fill in their components'
 * fields by hand. Level is the long path: it seeds Random, builds the dwarf, camera and GUI, hands
 * prefabs to the dungeon generator, generates the dungeon, then finds the generated rooms and a
 * corridor door by path to furnish them, and finally fills the level's event tables.
 */
using UnityEngine;
using System.Collections.Generic;
using static Assets;

// The game's scenes, built the way the designer laid them out in the editor, registered with the host by name and index.
public static class Scenes
{
	/// <summary>
	/// Register creates the scenes "Level1" to "Level9" from this count, at indices 1 to 9.
	/// </summary>
	public const int Levels = 9;

	// The seed each level's dungeon was generated with (index = level)
	public static int[] Seeds = { 0, 1231, 1002, 1003, 1374, 1025, 1926, 1557, 1008, 1072 };
	/// <summary>
	/// Makes Register run only once, so later calls add no scene twice and do not repeat the
	/// physics setting.
	/// </summary>
	static bool registered;

	public static void Register()
	{
		if (registered) return;
		registered = true;
		// The project's physics settings: fireballs pass through each other
		Physics.IgnoreLayerCollision(18, 18);
		Host.AddScene(0, "MainMenu", MainMenu);
		for (int i = 1; i <= Levels; i++)
		{
			// The lambdas capture a variable, not its value, and a for loop's i is one variable
			// shared by every iteration. Without this copy, each level scene would see i after the
			// loop ends (10), and Seeds[10] is out of range.
			int level = i;
			Host.AddScene(level, "Level" + level, () => Level(level));
		}
		// Loop is the opposite of intro here: this scene's intro clip is 8 seconds, its theme is
		// 60 seconds, Loop is false and Persist is true.
		Host.AddScene(10, "LevelTrack1", () => Tracks(true, true, "Level Theme 1 Intro", "Level Theme 1"));
		Host.AddScene(11, "LevelTrack2", () => Tracks(true, true, "Level Theme 2 Intro", "Level Theme 2"));
		Host.AddScene(12, "SnowTracks", () => Tracks(false, false, "Snow Theme"));
		Host.AddScene(13, "BossFight1Tracks", () => Tracks(false, false, "Boss Hall 1", "Boss Fight 1", "Victory 1"));
		Host.AddScene(14, "BossFight2Tracks", () => Tracks(false, true, "Boss Hall 2 Intro", "Boss Hall 2", "Boss Fight 2", "Victory 2"));
		Host.AddScene(15, "Credits", Credits);
	}

	/// <summary>
	/// Tracks builds a music object. The first clip lasts 8 seconds when intro is set, and every
	/// other clip lasts 60 seconds. SnowTracks, for example, gets one 60-second clip with Loop
	/// true.
	/// </summary>
	static void Tracks(bool persist, bool intro, params string[] tracks)
	{
		GameObject go = Obj("MusicSource");
		Sound(go);
		MusicSource music = go.AddComponent<MusicSource>();
		music.Persist = persist;
		music.Intro = intro;
		music.Loop = !intro;
		music.MusicTracks = new AudioClip[tracks.Length];
		for (int i = 0; i < tracks.Length; i++) music.MusicTracks[i] = Clip(tracks[i], i == 0 && intro ? 8f : 60f);
	}

	static void Credits()
	{
		GameObject go = Obj("Credits");
		go.AddComponent<Credits>().DQSkin = Skin;
	}

	/// <summary>
	/// Puts GameDataManager and Utils on one object; the main menu and each level create their own.
	/// </summary>
	static GameObject GameData()
	{
		GameObject data = Obj("GameDataManager");
		data.AddComponent<GameDataManager>();
		data.AddComponent<Utils>();
		return data;
	}

	/// <summary>
	/// The main menu passes 0 and hides the plane; levels pass 1, which gives an opaque black
	/// plane.
	/// </summary>
	static GameObject FadePlane(float alpha)
	{
		GameObject fade = Obj("Fade To Black Plane");
		Model(fade, "Fade To Black").material.color = new Color(0, 0, 0, alpha);
		return fade;
	}

	static GameObject MainCamera(GameObject parent)
	{
		// The offset is local to the parent. In levels the parent is the dwarf, so the camera
		// moves with him, 5.5 up, 10.8 behind and pitched 27 degrees down.
		GameObject camera = Obj("Main Camera", parent, 0, 5.5f, -10.8f);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.localEulerAngles = new Vector3(27, 0, 0);
		return camera;
	}

	// ---------------------------------------------------------------- Main menu

	static void MainMenu()
	{
		GameObject data = GameData();
		MainCamera(null);
		GameObject fade = FadePlane(0);
		// Starts hidden; the menu gets the reference at FadeToBlackObject.
		fade.active = false;

		// The dwarf becomes a child of this object at x = 3, so the parent's one-shot "run off"
		// clip carries him along.
		GameObject dwarfParent = Obj("Dwarf Animation Parent", null, 3, 0, 0);
		Anim(dwarfParent, "run off", 1.5f, false);
		// false: on the menu the dwarf is shown but not played.
		GameObject dwarf = Dwarf(false);
		dwarf.transform.parent = dwarfParent.transform;

		GameObject gui = Obj("GUI");
		gui.AddComponent<GUIText>().material = new Material(Shader.Find("GUI/Text Shader"));
		AudioSource confirm = Sound(gui, Clip("Confirm"));
		AudioSource cancel = Sound(gui, Clip("Cancel"));
		MainMenuGUI menu = gui.AddComponent<MainMenuGUI>();
		gui.AddComponent<MusicManager>();
		menu.DQSkin = Skin;
		menu.SplashTexture = Tex("Splash", 1024, 768);
		menu.LogoTexture = Tex("Logo", 1024, 512);
		menu.FadeToBlackObject = fade;
		menu.BlackBackGroundTexture = Tex("Black Background", 16, 16);
		menu.CreditsBackGroundTexture = Tex("Credits Background", 1024, 768);
		menu.GameDataManagerScript = data.GetComponent<GameDataManager>();
		menu.PlayerScript = dwarf.GetComponent<PlayerControls>();
		menu.DwarfAnimationParent = dwarfParent;
		// The menu's sources are in the order confirm, then cancel.
		menu.audioSource = new AudioSource[] { confirm, cancel };
		menu.CreditsTime = 40f;
		menu.IntroText = "Gresh the dwarf wakes in a cell deep under the mountain. The Red Fangs took his clan's gold and threw him in their prison. He will take it back, room by room.";

		// One 60-second title clip that loops and does not persist.
		Tracks(false, false, "Title Theme");
	}

	// ---------------------------------------------------------------- The dwarf

	static GameObject Dwarf(bool playerActive)
	{
		GameObject dwarf = Obj("Dwarf");
		dwarf.tag = "Player";
		// Box 0.6 by 1.8 by 0.6, with its centre at 0.9 so that it stands on the dwarf's feet at y
		// = 0.
		Box(dwarf, PlayerLayer, new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f));
		// The root holds eight clips with idle first, so idle is its default; the child model
		// holds only idle and walk.
		Anim(dwarf, "idle", 2f, true, "walk", 1f, true, "run", 0.8f, true, "attack-axe-shield", 1f, false, "attack-dual-axes", 1f, false,
			"attack-two-handed-hammer", 1.2f, false, "shield-block", 0.5f, false, "die", 1.5f, false);
		// Two sources, handed over later in the order left, right.
		AudioSource left = Sound(dwarf);
		AudioSource right = Sound(dwarf);

		GameObject model = Obj("Dwarf Model", dwarf);
		Model(model, "Dwarf");
		Anim(model, "idle", 2f, true, "walk", 1f, true);
		model.AddComponent<PlayerAnimationManager>();

		PlayerControls player = dwarf.AddComponent<PlayerControls>();
		player.State = PlayerState.combatstance;
		player.PlayerActive = playerActive;
		player.PlayerModel = model;
		player.LeftAxeModel = Obj("Left Axe", model);
		player.RightAxeModel = Obj("Right Axe", model);
		player.ShieldModel = Obj("Shield", model);
		player.HammerModel = Obj("Hammer", model);
		Model(player.LeftAxeModel, "Axe");
		Model(player.RightAxeModel, "Axe");
		Model(player.ShieldModel, "Shield");
		Model(player.HammerModel, "Hammer");
		player.AncientArmorMaterial = Mat("Ancient Armor");
		player.MaxHealthPoints = 10;
		player.SuperArmor = 1;
		player.FootStepSound = Clips("Footstep");
		player.AttackSound = Clips("Axe Swoosh");
		player.HitSound = Clips("Axe Hit");
		player.MissSound = Clips("Axe Miss");
		player.BlockSound = Clips("Block");
		player.ImpactSound = Clips("Dwarf Hurt");
		player.audioSource = new AudioSource[] { left, right };
		// Navigation hits only the ground (4096). CollisionMask lists the layers that block
		// movement, while FreeTilesMask holds the ground and the layers of what can stand on it,
		// but no walls or doors.
		player.NavigationMask = Mask(GroundLayer);
		player.CollisionMask = Mask(WallLayer, WestWallLayer, MonsterLayer, DoorLayer, ChestLayer, DeadMonsterLayer, InvisibleColliderLayer, SwitchLayer, AltarLayer, BreakableLayer);
		player.FreeTilesMask = Mask(GroundLayer, PlayerLayer, MonsterLayer, ChestLayer, DeadMonsterLayer, SwitchLayer, AltarLayer, BreakableLayer);
		player.LineOfSightMask = Mask(WallLayer, WestWallLayer);
		player.MonsterMask = Mask(MonsterLayer);
		player.DeadMonsterMask = Mask(DeadMonsterLayer);
		player.BreakableMask = Mask(BreakableLayer);
		player.PlayerMask = Mask(PlayerLayer);
		player.DoorMask = Mask(DoorLayer);
		player.TreasureChestMask = Mask(ChestLayer);
		player.AltarMask = Mask(AltarLayer);
		player.SwitchMask = Mask(SwitchLayer);
		player.FloorBlockMask = Mask(FloorBlockLayer);
		// An empty object with no components.
		player.touchObject = Obj("Touch Marker");
		return dwarf;
	}

	// ---------------------------------------------------------------- Monsters

	static Monster Monster(string name, int healthPoints, int damage, int gold, params InventoryItem[] loot)
	{
		// Shared by the werewolf prefab, the skeleton, the guard and the boss.
		GameObject go = Obj(name);
		go.tag = "Monster";
		// A 1 by 1.8 by 1 box, standing on the feet like the dwarf's.
		Box(go, MonsterLayer, new Vector3(0, 0.9f, 0), new Vector3(1, 1.8f, 1));
		Model(go, name);
		Anim(go, "idle", 2f, true, "walk", 1f, true, "attack", 1f, false, "attack2", 1.2f, false, "hit", 0.4f, false, "die", 1f, false, "dead", 1f, false);
		AudioSource left = Sound(go);
		AudioSource right = Sound(go);

		// Sword on the right at x 0.3 and shield on the left at x -0.3, both 0.8 up, relative to
		// the monster.
		GameObject sword = Obj("Sword", go, 0.3f, 0.8f, 0);
		Model(sword, "Sword");
		sword.AddComponent<Weapon>().Range = 1.0f;
		GameObject shield = Obj("Shield", go, -0.3f, 0.8f, 0);
		Model(shield, "Shield");
		shield.AddComponent<Weapon>().Armor = 1;

		Monster monster = go.AddComponent<Monster>();
		monster.MaxHealthPoints = healthPoints;
		monster.MaxActionPoints = 3;
		monster.AttackDamage = damage;
		monster.Gold = gold;
		monster.InventoryList = new List<InventoryItem>(loot);
		// One parameter per loot item, all zero: the skeleton's two items give [0, 0].
		monster.InventoryListParameter = new List<int>(new int[loot.Length]);
		monster.LoadOut = MonsterLoadOut.swordshield;
		monster.RightMeleeWeapon = sword;
		monster.LeftMeleeWeapon = shield;
		monster.WalkSpeed = 2f;
		monster.WalkAnimSpeed = 1f;
		// Unlike the dwarf's, this mask holds PlayerLayer and has neither DoorLayer nor
		// DeadMonsterLayer.
		monster.CollisionMask = Mask(WallLayer, WestWallLayer, PlayerLayer, MonsterLayer, ChestLayer, InvisibleColliderLayer, SwitchLayer, AltarLayer, BreakableLayer);
		monster.LineOfSightMask = Mask(WallLayer, WestWallLayer);
		monster.FreeTilesMask = Mask(GroundLayer, PlayerLayer, MonsterLayer, ChestLayer, DeadMonsterLayer, SwitchLayer, AltarLayer, BreakableLayer);
		monster.DQSkin = Skin;
		monster.HealthBarTexture = Tex("Monster Health Bar");
		monster.ActionBarTexture = Tex("Monster Action Bar");
		monster.BarBGTexture = Tex("Monster Bar Background");
		monster.footStepSound = Clips("Monster Footstep");
		monster.AttackSound = Clips("Sword Swoosh");
		monster.HitSound = Clips("Sword Hit");
		monster.MissSound = Clips("Sword Miss");
		monster.BlockSound = Clips("Shield Block");
		monster.ImpactSound = Clips("Monster Hurt");
		monster.audioSource = new AudioSource[] { left, right };
		return monster;
	}

	static GameObject Place(GameObject go, GameObject room, float x, float y, float z)
	{
		// The position is set after parenting and in world space, so x, y and z are world
		// coordinates, unlike Obj's local ones.
		go.transform.parent = room.transform;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	// ---------------------------------------------------------------- A level

	static readonly string[] TutorialTexts =
	{
		"Monsters! Click one to walk up to it and attack. Moving and attacking cost action points; click your dwarf to end the turn.",
		"Well fought. A fallen monster drops its gold and its items.",
		"A second axe! Your dwarf now fights with both.",
		"A shield! Your dwarf now fights with axe and shield.",
		"A battle card! Play it from the inventory on your turn in combat.",
		"So the dwarf found his way to my hall. Guards!",
	};

	static void Level(int level)
	{
		// Seeds[level] is set before generation, so a level lays out the same dungeon each time it
		// loads; only indices 1 to 9 are used.
		Random.seed = Seeds[level];
		bool bossLevel = level == 5 || level == 9;

		GameData();
		FadePlane(1);

		// The dwarf, with the camera that follows him
		GameObject dwarf = Dwarf(true);
		// A child of the dwarf, so it follows him.
		MainCamera(dwarf);

		// In-Game GUI
		GameObject gui = Obj("In-Game GUI");
		AudioSource click = Sound(gui, Clip("Click"));
		InGameGUI inGameGUI = gui.AddComponent<InGameGUI>();
		ActionGUI actionGUI = gui.AddComponent<ActionGUI>();
		CombatActionGUI combatActionGUI = gui.AddComponent<CombatActionGUI>();
		Inventory inventory = gui.AddComponent<Inventory>();
		BattleCards battleCards = gui.AddComponent<BattleCards>();
		gui.AddComponent<MusicManager>();
		inGameGUI.DQSkin = Skin;
		inGameGUI.showIntro = true;
		inGameGUI.audioSource = new AudioSource[] { click };
		inGameGUI.TopBarGradientTexture = Tex("Top Bar Gradient", 1024, 150);
		inGameGUI.PortraitTexture = Tex("Portrait", 128, 128);
		inGameGUI.HealthIconTexture = Tex("Health Icon", 64, 64);
		inGameGUI.ActionIconTexture = Tex("Action Icon", 64, 64);
		inGameGUI.GoldIconTexture = Tex("Gold Icon", 64, 64);
		inGameGUI.BarBGTexture = Tex("Bar Background", 536, 64);
		inGameGUI.HealthbarFillTexture = Tex("Healthbar Fill", 484, 34);
		inGameGUI.ActionBarFillTexture = Tex("Action Bar Fill", 484, 34);
		inGameGUI.InGameMenuPlayTexture = Tex("Play");
		inGameGUI.InGameMenuPauseTexture = Tex("Pause");
		inGameGUI.EndPlayerTurnTexture = Tex("End Turn");
		inGameGUI.MonsterTurnTexture = Tex("Monster Turn");
		// The cache returns the same 16 by 16 texture for this name each time, here and at
		// BlackBGCamera.
		inGameGUI.BlackBGTexture = Tex("Black Background", 16, 16);
		inGameGUI.BattleCardBackground = Tex("Battle Card Background", 128, 192);
		inGameGUI.PlayerSelectionCircle = Obj("Player Selection Circle");
		inGameGUI.ActiveMonsterCircle = Obj("Active Monster Circle");
		inGameGUI.TargetSelectionCircle = Obj("Target Selection Circle");
		inGameGUI.FloorHighlight = Obj("Floor Highlight");
		Model(inGameGUI.PlayerSelectionCircle, "Selection Circle");
		Model(inGameGUI.ActiveMonsterCircle, "Selection Circle");
		Model(inGameGUI.TargetSelectionCircle, "Selection Circle");
		inGameGUI.BlackBGCamera = Obj("Black BG Camera");
		inGameGUI.BlackBGCamera.AddComponent<Camera>();
		inGameGUI.BlackBGCamera.AddComponent<GUITexture>().texture = Tex("Black Background", 16, 16);
		inGameGUI.goldParticles = Particles("Gold Particles");
		Sound(inGameGUI.goldParticles.gameObject);
		inGameGUI.GoldSounds = Clips("Gold", 3);
		inGameGUI.itemParticle = Particles("Item Particle");

		actionGUI.DQSkin = Skin;
		actionGUI.IconTexture = Texs("Attack Icon", "Dual Attack Icon", "Ranged Attack Icon", "Defend Icon", "Drink Potion Icon", "Pick Up Icon",
			"Unlock Icon", "Dual Axe Icon", "Axe Shield Icon", "Switch Icon", "Break Icon");
		combatActionGUI.DQSkin = Skin;
		combatActionGUI.ActionIconTexture = Tex("Action Point Icon", 46, 46);
		combatActionGUI.ShieldIconTexture = Tex("Shield Point Icon", 46, 46);
		// The three inventory arrays run in parallel over nine entries. Entries 0 and 7 both use
		// "Nothing Icon", which the cache resolves to one texture.
		inventory.ItemName = new string[] { "Nothing", "Gold", "Healing Potion", "Key", "Note", "Shield", "Ancient Armor", "", "Axe" };
		inventory.IconTexture = Texs("Nothing Icon", "Gold Icon", "Healing Potion Icon", "Key Icon", "Note Icon", "Shield Icon", "Ancient Armor Icon", "Nothing Icon", "Axe Icon");
		inventory.ItemEffect = new string[] { "", "", "Heals half your health", "Opens a lock", "Read it", "Axe and shield", "Sturdy armor", "", "Two axes" };
		// Five cards in parallel arrays, in the same order as the barrel's LootList.
		battleCards.CardName = new string[] { "Restoration", "Focus", "Warcry", "Stoneskin", "Deflect" };
		battleCards.CardTexture = Texs("Restoration Card", "Focus Card", "Warcry Card", "Stoneskin Card", "Deflect Card");
		battleCards.CardEffect = new string[] { "Full health", "+1 damage", "+3 damage once", "-1 damage taken", "-3 damage once" };

		// Level events and their texts
		GameObject events = Obj("LevelEvents");
		LevelEvents levelEvents = events.AddComponent<LevelEvents>();
		TutorialManager tutorials = events.AddComponent<TutorialManager>();
		tutorials.DQSkin = Skin;
		// The text at position n matches the event that Level gives parameter n: room (1, 0), the
		// skeleton, the two chests, the barrel and the boss's hall, for 0 to 5.
		tutorials.TutorialText = TutorialTexts;

		// The dungeon, laid out with the designer's generator
		GameObject dungeon = Obj("Dungeon");
		DungeonGenerator generator = dungeon.AddComponent<DungeonGenerator>();
		generator.DungeonParentObject = dungeon;
		generator.RoomParentObject = Obj("Rooms", dungeon);
		generator.CorridorParentObject = Obj("Corridors", dungeon);
		generator.MinimapParentObject = Obj("Minimap", dungeon);
		// 3 by 2 rooms, which are the six "Room c, r" paths looked up below.
		generator.maxHorRooms = 3;
		generator.maxVerRooms = 2;
		// The boss teleports half a tile from a room's centre: his levels' rooms are of even size, so he lands on a tile
		generator.MinRoomSize = bossLevel ? 6 : 5;
		generator.MaxRoomSize = 6;
		generator.MaxCorridorSize = 3;
		Prefabs(generator);

		GameObject managerObject = Obj("Dungeon Manager");
		DungeonManager manager = managerObject.AddComponent<DungeonManager>();
		// A trigger on layer 0, 100 by 100 wide, covering x -38 to 62 and z -44 to 56 at y -10.5
		// to -9.5, far below the floor at y = 0.
		Box(managerObject, 0, Vector3.zero, new Vector3(100, 1, 100), true).transform.position = new Vector3(12, -10, 6);
		manager.Level = level;
		manager.PlayerObject = dwarf;
		manager.InGameGUIScript = inGameGUI;
		manager.DungeonGeneratorScript = generator;
		manager.IntroText = "Level " + level + (bossLevel ? ": the hall of Rosswode the Mighty." : ": the Red Fangs' prison. Take back your gold.");

		// The steps run in this order: reset, build rooms and corridors, add monsters, choose the
		// start room. All of them must finish before the Find calls below.
		generator.ResetDungeon();
		generator.GenerateDungeon();
		generator.GenerateDungeonMonsters();
		manager.SetStartRoom();

		// Furnishing, room by room
		GameObject room00 = GameObject.Find("Dungeon/Rooms/Room 0, 0");
		GameObject room10 = GameObject.Find("Dungeon/Rooms/Room 1, 0");
		GameObject room20 = GameObject.Find("Dungeon/Rooms/Room 2, 0");
		GameObject room01 = GameObject.Find("Dungeon/Rooms/Room 0, 1");
		GameObject room11 = GameObject.Find("Dungeon/Rooms/Room 1, 1");
		GameObject room21 = GameObject.Find("Dungeon/Rooms/Room 2, 1");

		// The items are axe, potion, note and key, so index 2 on the next line gives the note the
		// parameter 1.
		TreasureChest chest = Chest(room00, -2, 2, TreasureChestState.closed, 320, InventoryItem.axe, InventoryItem.healingpotion, InventoryItem.note, InventoryItem.key);
		chest.InventoryListParameter[2] = 1;
		// Chest, barrel and altar share x = -2, at z = 2, 0 and -2.
		Place(Altar(), room00, -2, 0, -2);
		Breakable barrel = Barrel(room00, -2, 0);

		// The "Door East" portal of corridor (0, 0) starts locked; the key comes from this chest
		// and from the skeleton.
		GameObject lockedDoor = GameObject.Find("Dungeon/Corridors/Corridor horizontal 0, 0/Door East/Portal");
		lockedDoor.GetComponent<PortalManager>().State = DoorState.locked;

		// Place returns the GameObject, so GetComponent recovers the Monster: 5 health, 2 damage
		// and 150 gold.
		Monster skeleton = Place(Monster("Skeleton", 5, 2, 150, InventoryItem.key, InventoryItem.healingpotion).gameObject, room10, 13, 0, 1).GetComponent<Monster>();
		TreasureChest lockedChest = Chest(room10, 10, 2, TreasureChestState.locked, 100, InventoryItem.shield);
		Barrel(room10, 10, -2);

		// Odd levels raise the bridge and even levels turn it, so boss levels 5 and 9 both raise
		// it.
		Lever lever = Lever(room01, level % 2 == 1 ? LeverType.verticaltranslate : LeverType.rotation);
		manager.Switches = new Lever[] { lever };

		// Room (1, 1) holds the shooter, the fountain, the dead guard and a torch.
		Shooter(room11, 10, 13);
		GameObject fountain = Place(Obj("Healing Fountain"), room11, 13, 0, 11);
		Model(fountain, "Fountain");
		fountain.AddComponent<HealingFountain>().HealSpeed = 1f;
		GameObject deadGuy = Place(Obj("Dead Guard"), room11, 14, 0, 10);
		Model(deadGuy, "Dead Guard");
		Anim(deadGuy, "dead", 1f, false);
		deadGuy.AddComponent<DeadGuy>();
		ParticleEmitter torch = Particles("Torch");
		Place(torch.gameObject, room11, 10, 1.5f, 10);
		torch.gameObject.AddComponent<ParticleSystemStarter>();

		// Events
		List<GameObject> rooms = new List<GameObject> { room10, room01 };
		// Rooms, events and parameters are parallel lists, where entry i of each belongs together.
		// A normal level ends with 4 entries, level 5 with 6 and level 9 with 7.
		List<EventType> roomEvents = new List<EventType> { EventType.tutorialtext, EventType.playmusiconceandnextloop };
		List<int> roomParameters = new List<int> { 0, 0 };
		if (!bossLevel)
		{
			rooms.Add(room21);
			roomEvents.Add(EventType.endoflevel);
			// Room (2, 1) ends the level with the next level's number: level 3 passes 4.
			roomParameters.Add(level + 1);
			rooms.Add(room11);
			roomEvents.Add(EventType.fademusic);
			roomParameters.Add(0);
		}
		else
		{
			// On boss levels room (1, 0) appears once per event, and level 9 first adds
			// disablesaving.
			if (level == 9)
			{
				rooms.Add(room10);
				roomEvents.Add(EventType.disablesaving);
				roomParameters.Add(0);
			}
			rooms.Add(room10);
			roomEvents.Add(EventType.cutscene);
			roomParameters.Add(1);
			rooms.Add(room10);
			roomEvents.Add(EventType.dialogtext);
			roomParameters.Add(5);
			rooms.Add(room10);
			roomEvents.Add(EventType.playmusic);
			// 1 and 2 are the positions of "Boss Fight 1" and "Boss Fight 2" in their Tracks
			// lists, counted from 0.
			roomParameters.Add(level == 5 ? 1 : 2);
		}
		levelEvents.Rooms = rooms.ToArray();
		levelEvents.RoomEvents = roomEvents.ToArray();
		levelEvents.RoomEventParameters = roomParameters.ToArray();
		// One flag per entry, all false at the start.
		levelEvents.RoomEventDone = new bool[rooms.Count];
		List<GameObject> monsters = new List<GameObject> { skeleton.gameObject };
		List<EventType> monsterEvents = new List<EventType> { EventType.tutorialtext };
		List<int> monsterParameters = new List<int> { 1 };
		if (bossLevel)
		{
			// The boss's death plays his victory track once
			monsters.Add(BossFight(level, room10, room20, room11, skeleton).gameObject);
			monsterEvents.Add(EventType.playmusiconce);
			// 2 and 3 are the positions of "Victory 1" and "Victory 2" in their Tracks lists.
			monsterParameters.Add(level == 5 ? 2 : 3);
		}
		levelEvents.Monsters = monsters.ToArray();
		levelEvents.MonsterEvents = monsterEvents.ToArray();
		levelEvents.MonsterEventParameters = monsterParameters.ToArray();
		levelEvents.MonsterEventDone = new bool[monsters.Count];
		levelEvents.TreasureChests = new GameObject[] { chest.gameObject, lockedChest.gameObject };
		levelEvents.ChestEvents = new EventType[] { EventType.tutorialtext, EventType.dialogtext };
		// The plain chest takes tutorial text 2 and the locked one dialog 3; the barrel below
		// takes text 4.
		levelEvents.ChestEventParameters = new int[] { 2, 3 };
		levelEvents.ChestEventDone = new bool[2];
		levelEvents.BreakableObjects = new GameObject[] { barrel.gameObject };
		levelEvents.BreakableEvents = new EventType[] { EventType.tutorialtext };
		levelEvents.BreakableEventParameters = new int[] { 4 };
		levelEvents.BreakableEventDone = new bool[1];

		// The map view
		GameObject minimap = Obj("Minimap View");
		Minimap minimapScript = minimap.AddComponent<Minimap>();
		minimapScript.dungeonGeneratorScript = generator;
		// 10 units above the minimap object.
		minimapScript.MinimapCamera = Obj("Minimap Camera", minimap, 0, 10, 0);
		minimapScript.MinimapCamera.AddComponent<Camera>();
		minimapScript.PlayerMarker = Obj("Player Marker", minimap);
		Model(minimapScript.PlayerMarker, "Player Marker");
		inGameGUI.MinimapObject = minimap;
	}

	// The generator's prefabs: room, doors, floor, wall, arch, light and the werewolf it scatters
	static void Prefabs(DungeonGenerator generator)
	{
		GameObject room = Obj("Room");
		room.AddComponent<RoomManager>();
		// The room's trigger box is a unit cube on RoomLayer, centred 0.5 up.
		Box(Obj("Room Collision Object", room), RoomLayer, new Vector3(0, 0.5f, 0), Vector3.one, true);
		// Made a prefab, which the generator copies as it builds each room; the walls, floor,
		// arch, light and werewolf below go the same way.
		Host.MakePrefab(room);
		generator.RoomObject = room;

		// Both door prefabs share one wood material.
		generator.DoorObjectArray = new GameObject[] { Door("Door Horizontal"), Door("Door Vertical") };
		generator.DoorMaterialArray = new Material[] { Mat("Door Wood") };
		generator.MinimapDoorMaterial = Mat("Minimap Door");

		GameObject floor = Obj("Floor");
		floor.AddComponent<MeshFilter>().mesh = Quad();
		Model(floor, "Floor");
		// Centred at -0.05 with a height of 0.1, so the box's top is flush with the quad at y = 0.
		Box(floor, GroundLayer, new Vector3(0, -0.05f, 0), new Vector3(1, 0.1f, 1));
		Host.MakePrefab(floor);
		generator.FloorObject = floor;
		generator.FloorMaterialArray = new Material[] { Mat("Floor Stone 1"), Mat("Floor Stone 2") };
		generator.CorridorFloorMaterialArray = new Material[] { Mat("Corridor Floor") };

		GameObject wall = Obj("Wall");
		wall.AddComponent<MeshFilter>().mesh = Quad();
		Model(wall, "Wall");
		// A thin wall box, 1 wide and 1 high from y 0 to 1, and 0.02 deep.
		Box(wall, WallLayer, new Vector3(0, 0.5f, 0), new Vector3(1, 1, 0.02f));
		Host.MakePrefab(wall);
		generator.WallObject = wall;
		generator.WallMaterialArray = new Material[] { Mat("Wall Stone 1"), Mat("Wall Stone 2") };

		GameObject arch = Obj("Arch");
		Model(arch, "Arch");
		Host.MakePrefab(arch);
		generator.ArchObject = arch;

		GameObject light = Obj("Room Light");
		generator.RoomLight = light.AddComponent<Light>();
		Host.MakePrefab(light);

		// Built like every other monster, with 4 health, 2 damage, 40 gold and no loot.
		GameObject werewolf = Monster("Werewolf", 4, 2, 40).gameObject;
		Host.MakePrefab(werewolf);
		generator.MonsterObject = werewolf;
		// The bit for layer 20, which is 1048576.
		generator.RoomCollisionLayer = Mask(RoomLayer);
	}

	static GameObject Door(string name)
	{
		GameObject door = Obj(name);
		Model(Obj("Wall", door), "Door Wall");
		GameObject portal = Obj("Portal", door);
		// The portal box spans y 0 to 2.5 and z -0.3 to 0, in front of the door's plane.
		Box(portal, DoorLayer, new Vector3(0, 1.25f, -0.15f), new Vector3(1, 2.5f, 0.3f));
		Model(portal, "Door");
		Anim(portal, "open", 1f, false);
		Sound(portal, Clip("Door Open"));
		portal.AddComponent<PortalManager>();
		Host.MakePrefab(door);
		return door;
	}

	static TreasureChest Chest(GameObject room, float x, float z, TreasureChestState state, int gold, params InventoryItem[] items)
	{
		// The object's name follows its state.
		GameObject go = Place(Obj(state == TreasureChestState.locked ? "Locked Chest" : "Treasure Chest"), room, x, 0, z);
		go.tag = "TreasureChest";
		Box(go, ChestLayer, new Vector3(0, 0.4f, 0), new Vector3(1, 0.8f, 1));
		Model(go, "Chest");
		Anim(go, "open", 1f, false);
		Sound(go, Clip("Chest Open"));
		TreasureChest chest = go.AddComponent<TreasureChest>();
		chest.State = state;
		chest.Gold = gold;
		chest.InventoryList = new List<InventoryItem>(items);
		// One zero parameter per item; Level sets index 2 afterwards, so that chest needs at least
		// three items.
		chest.InventoryListParameter = new List<int>(new int[items.Length]);
		return chest;
	}

	static GameObject Altar()
	{
		GameObject altar = Obj("Altar");
		altar.tag = "Altar";
		Box(altar, AltarLayer, new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1));
		Model(altar, "Altar");
		altar.AddComponent<Altar>();
		return altar;
	}

	static Breakable Barrel(GameObject room, float x, float z)
	{
		GameObject barrel = Place(Obj("Barrel"), room, x, 0, z);
		barrel.tag = "Breakable";
		Box(barrel, BreakableLayer, new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1));
		Sound(barrel, Clip("Barrel Break"));
		GameObject whole = Obj("Barrel Model", barrel);
		Model(whole, "Barrel");
		GameObject pieces = Obj("Barrel Pieces", barrel);
		// Three pieces at heights 0, 0.3 and 0.6, with gravity off.
		for (int i = 0; i < 3; i++)
		{
			GameObject piece = Obj("Piece " + (i + 1), pieces, 0, 0.3f * i, 0);
			Model(piece, "Barrel Piece");
			piece.AddComponent<Rigidbody>().useGravity = false;
		}
		Breakable breakable = barrel.AddComponent<Breakable>();
		breakable.StaticObject = whole;
		breakable.DynamicObject = pieces;
		// All five battle cards, in the same order as the GUI's CardName.
		breakable.LootList = new BattleCard[] { BattleCard.restoration, BattleCard.focus, BattleCard.warcry, BattleCard.stoneskin, BattleCard.deflect };
		breakable.BattleCardEmitter = Particles("Battle Card Particles", barrel);
		return breakable;
	}

	// A lever and the bridge it raises (or turns) over the lane x = 1, z = 13, with the collision planes at its ends
	static Lever Lever(GameObject room, LeverType type)
	{
		// The lever stands at world (-2, 0, 14). The bridge sits on tile (1, 13): at y = 0 when it
		// turns, and at y = -1 when it rises.
		GameObject leverObject = Place(Obj("Lever"), room, -2, 0, 14);
		leverObject.tag = "Switch";
		Box(leverObject, SwitchLayer, new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1));
		Model(leverObject, "Lever Base");
		GameObject handle = Obj("Lever Handle", leverObject, 0, 0.5f, 0);
		Model(handle, "Lever Handle");

		bool rotation = type == LeverType.rotation;
		GameObject bridge = Place(Obj("Bridge"), room, 1, rotation ? 0 : -1, 13);
		// A turning bridge's box is 3 wide in x and a rising one's is 1.
		Box(bridge, AltarLayer, new Vector3(0, -0.05f, 0), new Vector3(rotation ? 3 : 1, 0.1f, 1));
		Model(bridge, "Bridge");
		Sound(bridge, Clip("Bridge Moving", 4f));
		Chasm(room, 1, 13);

		Lever lever = leverObject.AddComponent<Lever>();
		lever.LeverObject = handle;
		lever.DeactivatedAngle = -45;
		lever.ActivatedAngle = 45;
		lever.BridgeObject = bridge;
		lever.Type = type;
		// The end point is one unit above the bridge's start, relative to the room: a bridge at y
		// -1 ends at y 0 when the room sits at y 0.
		lever.BridgeEndPosition = bridge.transform.localPosition + new Vector3(0, 1, 0);
		lever.RotateRight = true;
		if (!rotation)
		{
			lever.BridgeShape = BridgeType.straight;
			lever.CollisionPlane1 = Plane(room, "Collision Plane West", 0.5f, 13, false);
			// Thin in x, at the west and east edges (0.5 and 1.5) of the bridge's tile column x =
			// 1.
			lever.CollisionPlane2 = Plane(room, "Collision Plane East", 1.5f, 13, false);
		}
		else
		{
			// Lying along the chasm at 90 and 270 degrees, across it at 0 and 180: the corner shape's planes close the
			// crossing's west or east side at the first two
			lever.BridgeShape = BridgeType.corner;
			lever.BridgeStartRotation = 90;
			// One plane on each edge of tile (1, 13): north and south at z 13.5 and 12.5, east and
			// west at x 1.5 and 0.5.
			lever.CollisionPlane1 = Plane(room, "Collision Plane North", 1, 13.5f, true);
			lever.CollisionPlane2 = Plane(room, "Collision Plane East", 1.5f, 13, false);
			lever.CollisionPlane3 = Plane(room, "Collision Plane South", 1, 12.5f, true);
			lever.CollisionPlane4 = Plane(room, "Collision Plane West", 0.5f, 13, false);
		}
		return lever;
	}

	// The chasm that the bridge crosses: the room's floor leaves out the bridge's line (x) beside the bridge's tile
	// (x, z), and the chasm's edges there hold the dwarf back, so only the bridge takes him across
	static void Chasm(GameObject room, float x, float z)
	{
		Transform floor = null;
		// Keeps the last child whose name begins "Floor "; with none, floor stays null and the
		// next line throws.
		for (int i = 0; i < room.transform.childCount; i++) if (room.transform.GetChild(i).name.StartsWith("Floor ")) floor = room.transform.GetChild(i);
		// The bounds come from the floor's world position and its local scale, taken as a unit
		// quad stretched by that scale.
		float west = floor.position.x - floor.localScale.x / 2, east = floor.position.x + floor.localScale.x / 2;
		float south = floor.position.z - floor.localScale.z / 2, north = floor.position.z + floor.localScale.z / 2;
		// Worked example: for a floor centred at x 0 with scale 6, west is -3 and east is 3, so
		// with x = 1 the west part is centred at -1.25 and is 3.5 wide. The new east part is
		// centred at 2.25 and is 1.5 wide, which leaves x 0.5 to 1.5 bare.
		floor.position = new Vector3((west + x - 0.5f) / 2, 0, floor.position.z);
		floor.localScale = new Vector3(x - 0.5f - west, 1, north - south);
		GameObject eastFloor = Place(Obj("Floor East"), room, (x + 0.5f + east) / 2, 0, floor.position.z);
		eastFloor.AddComponent<MeshFilter>().mesh = Quad();
		eastFloor.transform.localScale = new Vector3(east - x - 0.5f, 1, north - south);
		Model(eastFloor, "Floor");
		Box(eastFloor, GroundLayer, new Vector3(0, -0.05f, 0), new Vector3(1, 0.1f, 1));
		// With south 10, north 16 and z 13, the south block is centred at 11.25 and the north
		// block at 14.75, each 2.5 deep, leaving z 12.5 to 13.5 open for the bridge.
		Box(Place(Obj("Chasm South"), room, x, 0, (south + z - 0.5f) / 2), InvisibleColliderLayer, new Vector3(0, 0.5f, 0), new Vector3(1, 1, z - 0.5f - south));
		Box(Place(Obj("Chasm North"), room, x, 0, (north + z + 0.5f) / 2), InvisibleColliderLayer, new Vector3(0, 0.5f, 0), new Vector3(1, 1, north - z - 0.5f));
	}

	static GameObject Plane(GameObject room, string name, float x, float z, bool alongX)
	{
		GameObject plane = Place(Obj(name), room, x, 0, z);
		// alongX true gives a plane thin in z that lies along x; false gives a plane thin in x.
		Box(plane, InvisibleColliderLayer, new Vector3(0, 0.5f, 0), alongX ? new Vector3(1, 1, 0.02f) : new Vector3(0.02f, 1, 1));
		return plane;
	}

	// A fire shooter on the west side of a room, firing two fireballs east along its row
	static void Shooter(GameObject room, float x, float z)
	{
		GameObject shooterObject = Place(Obj("Fire Shooter"), room, x, 0.5f, z);
		// A yaw of 90 degrees turns the forward axis from +z to +x, which is east.
		shooterObject.transform.eulerAngles = new Vector3(0, 90, 0);
		Model(shooterObject, "Fire Shooter");
		FireShooter shooter = shooterObject.AddComponent<FireShooter>();
		shooter.WarmUpTime = 1f;
		shooter.Interval = 0.5f;
		shooter.CoolDownTime = 2f;
		shooter.Projectiles = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject fireball = Obj("Fireball " + (i + 1), shooterObject, 0, 0.1f, 0);
			// Zero local rotation, so each fireball faces the shooter's way.
			fireball.transform.localEulerAngles = Vector3.zero;
			Model(fireball, "Fireball");
			// Layer 18, which Register sets to ignore collisions with itself.
			Box(fireball, 18, Vector3.zero, new Vector3(0.3f, 0.3f, 0.3f));
			fireball.AddComponent<Rigidbody>().useGravity = false;
			Fireball fire = fireball.AddComponent<Fireball>();
			fire.Life = 1.5f;
			fire.Speed = 3f;
			fire.Damage = 2f;
			shooter.Projectiles[i] = fireball;
		}
	}

	// Levels 5 and 9: the end boss and his guards in the hall (Room 1, 0), the rooms he teleports to
	static Monster BossFight(int level, GameObject hall, GameObject room2, GameObject room3, Monster guard)
	{
		// A second guard at world (11, 0, -1), in the hall.
		Monster guard2 = Place(Monster("Guard", 5, 2, 50).gameObject, hall, 11, 0, -1).GetComponent<Monster>();

		Monster boss = Monster("Rosswode the Mighty", 12, 3, 500);
		boss.transform.parent = hall.transform;
		// Relative to the hall's origin, half a tile off in x and z.
		boss.transform.localPosition = new Vector3(0.5f, 0, 0.5f);
		boss.EndBoss = true;
		boss.LightningObject = Obj("Lightning", boss.gameObject, 0, 1, 0);
		boss.LightningModel = Obj("Lightning Model", boss.LightningObject);
		Model(boss.LightningModel, "Lightning");
		boss.LightningMaterials = new Material[] { Mat("Lightning 1"), Mat("Lightning 2"), Mat("Lightning 3") };
		boss.LightningLight = boss.LightningObject.AddComponent<Light>();
		boss.TeleportationParticles = Particles("Teleportation Particles");
		// The hall, room (2, 0) and room (1, 1).
		boss.TeleportRooms = new GameObject[] { hall, room2, room3 };

		GameObject eventsObject = Obj("EndBossLevelEvents");
		Sound(eventsObject);
		EndBossLevelEvents bossEvents = eventsObject.AddComponent<EndBossLevelEvents>();
		bossEvents.Level = level;
		bossEvents.EndBoss = boss;
		// The guards are the skeleton passed in from Level and guard2.
		bossEvents.Monsters = new Monster[] { guard, guard2 };
		bossEvents.DeathCry = Clip("Death Cry", 2f);
		bossEvents.Particles = Particles("Boss Death Particles");
		bossEvents.OutroText = level == 5 ? "Rosswode flees down the icy stairs. Gresh follows him into the snow." : "Rosswode the Mighty is no more. The gold of the clan is home again.";
		bossEvents.OutroTime = 2f;
		// Level 5 leads to Level6, and level 9 goes back to the main menu.
		bossEvents.LevelToLoad = level == 5 ? "Level6" : "MainMenu";
		if (level == 9)
		{
			GameObject plane = Place(Obj("Bridge Collision Plane"), hall, 12, -10, 3);
			Box(plane, InvisibleColliderLayer, new Vector3(0, 0.5f, 0), new Vector3(3, 1, 0.02f));
			Particles("Bridge Dust", plane);
			// Starts inactive together with its dust particles, and is handed to the boss's events
			// on the next line.
			plane.SetActiveRecursively(false);
			bossEvents.BridgeCollisionPlane = plane;
		}
		return boss;
	}
}

// The game's enums. Where the numbers are stored or used as indices, the order matters.

public enum GameModeOption { play, playerturn, monsterturn, paused, ingamemenu, map, inventory, shop }

public enum PlayerState { idle, walk, combatstance, attack, hit, dead }

// 0 = axe: a new game starts with the axe
public enum PlayerLoadOut { axe, dualaxe, axeshield, fists }

// Index into ActionGUI.IconTexture
public enum PlayerAction { attack, dualattack, rangedattack, defend, drinkpotion, pickupitem, unlocktreasurechest, switchtodualaxe, switchtoaxeshield, throwswitch, breakobject }

public enum MonsterState { idle, alert, walk, combatstance, attack, hit, dead, endofturn }

public enum MonsterLoadOut { sword, swordshield, bow, twohandedsword, halberd, hook, spells, healingstaff, lichstaff }

// Index into Inventory.ItemName, IconTexture and ItemEffect
public enum InventoryItem { Nothing = 0, coin = 1, healingpotion = 2, key = 3, note = 4, shield = 5, armor = 6, axe = 8 }

// Index into BattleCards.CardName, CardTexture and CardEffect (the altar sells 0..4)
public enum BattleCard { restoration, focus, warcry, stoneskin, deflect }

public enum EventType { tutorialtext, dialogtext, cutscene, endoflevel, playmusic, playmusiconce, playmusiconceandnextloop, fademusic, disablesaving }

public enum LeverType { verticaltranslate, rotation }

public enum BridgeType { straight, corner }

// Lever.AnimationState: 0 = idle
public enum LeverState { idle = 0 }

public enum MainMenuScreen { main, levelselect, options, extras, newgame }

public enum TreasureChestState { closed, opening, open, locked }

public enum DoorState { closed, open, locked }

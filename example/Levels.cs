/*
 * Builds the game's two scenes as code, stored by index in Engine.Levels for Application.LoadLevel
 * to run. The title scene is a camera and two tap targets. The game scene first fills a
 * PrefabManager with template objects (marked by Engine.Prefab, so they are only copied, never
 * run). It then fills a GameManager with heroes, monster and item templates, and every HUD element
 * and dialog, most of them switched off until shown. Small helpers stack on one another: Make
 * places a GameObject, Sprite and Text add a visual to it, Button adds a tap target, and Entity,
 * Monster, Hero, Ability and Payload build game pieces on top. Nothing here runs Start; the first
 * Engine.Frame after loading does, so every field must be set before then.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The two levels of the game, as the engine's scenes would hold them. Art is a blank placeholder:
/// a sprite is only its name.
/// </summary>
public class Levels {
	/// <summary>
	/// Must run before Application.LoadLevel, which looks the index up in Engine.Levels: 0 is the
	/// title, 1 the game. Calling it again replaces both entries.
	/// </summary>
	public static void Register() {
		Engine.Levels[0] = Title;
		Engine.Levels[1] = Game;
	}

	static void Title() {
		Make("Camera", null, 0, 0, -100).AddComponent<Camera>();
		// The button gets a plain tk2dUIItem so it can be tapped, and LoadGameOnTap sits beside it
		// on the same object.
		Button<tk2dUIItem>("PlayButton", null, 320, 400, "play_button").gameObject.AddComponent<LoadGameOnTap>();
		// Here the tap target is GoToTwitter itself, which the Button constraint requires to be a
		// tk2dUIItem.
		Button<GoToTwitter>("LinkButton", null, 320, 200, "link_button");
	}

	static void Game() {
		Make("Camera", null, 0, 0, -100).AddComponent<Camera>();
		PrefabManager prefabs = Make("PrefabManager", null, 0, 0, 0).AddComponent<PrefabManager>();
		GameObject gameObject = Make("GameManager", null, 0, 0, 0);
		GameManager game = gameObject.AddComponent<GameManager>();
		AudioSource music = gameObject.AddComponent<AudioSource>();
		music.Play();
		// Gives each public AudioClip field of PrefabManager its own clip, named after the field,
		// so a sound played from that field is recorded under the field's name.
		foreach (FieldInfo field in typeof(PrefabManager).GetFields()) {
			if (field.FieldType == typeof(AudioClip)) {
				field.SetValue(prefabs, new AudioClip { name = field.Name });
			}
		}
		// MusicDungeon is one of the fields filled by the loop above, so it must be read after it
		// or the clip would still be null.
		music.clip = prefabs.MusicDungeon;
		prefabs.SmokePuff = Engine.Prefab(new GameObject("SmokePuff"));
		// Engine.Prefab only sets a flag, so a component added to the object afterwards still
		// belongs to the template.
		prefabs.DoodadSprite = Engine.Prefab(Sprite("Doodad", null, 0, 0, 0, "doodad").gameObject);
		prefabs.DoodadSprite.AddComponent<SuperBehavior>();
		tk2dSprite tile = Sprite("FloorTile", null, 0, 0, 0, "floor_tile");
		tile.gameObject.AddComponent<tk2dUIItem>();
		// The shadow is a child of the tile at z = -2. Marking the tile a prefab afterwards also
		// covers the shadow, because a child of a template counts as a template, and a copied tile
		// gets its own shadow child.
		tile.gameObject.AddComponent<FloorTile>().Shadow = Sprite("Shadow", tile.gameObject, 0, 0, -2, "shadow").gameObject;
		prefabs.FloorTile = Engine.Prefab(tile.gameObject);
		// Entity already marks its object as a prefab, so no Engine.Prefab wrap is needed, unlike
		// the sprite and text templates around it.
		prefabs.Stairs = Entity<Stairs>("Stairs", "stairs").gameObject;
		prefabs.ArmorSCT = Engine.Prefab(Text("ArmorSCT", null, 0, 0, "").gameObject);
		prefabs.LifeSCT = Engine.Prefab(Text("LifeSCT", null, 0, 0, "").gameObject);
		prefabs.GoldSCT = Engine.Prefab(Text("GoldSCT", null, 0, 0, "").gameObject);
		// The three floating-text templates differ only in name; each gets its own SCT after being
		// marked.
		foreach (GameObject sct in new[] { prefabs.ArmorSCT, prefabs.LifeSCT, prefabs.GoldSCT }) {
			sct.AddComponent<SCT>();
		}
		// The argument order is level, life, armor, damage, spoils: a level 10 dragon with 24
		// life, 4 armor and 5 damage, whose VictoryTreasure Monster moves under it.
		Dragon dragon = Monster<Dragon>("Dragon", 10, 24, 4, 5, Entity<VictoryTreasure>("Treasure", "treasure"));
		dragon.fireDamage = 2;
		dragon.Fireballs = new List<GameObject>();
		for (int i = 0; i < 4; i++) {
			// The fireballs are children of the dragon template, so they are templates too, and
			// copying the dragon copies all four.
			dragon.Fireballs.Add(Sprite("Fireball", dragon.gameObject, 0, 0, 0, "fireball").gameObject);
		}
		prefabs.MonsterDragon = dragon.gameObject;

		Beserk bloodRage = Ability<Beserk>("BloodRage");
		bloodRage.AmountHealed = 3;
		DamageVisible fireblast = Ability<DamageVisible>("Fireblast");
		fireblast.Amount = 2;
		Defender defender = Ability<Defender>("Defender");
		// Taunt is built as a child of the Defender object, so each copy of the ability carries
		// its own Taunt.
		defender.Payload = Payload<Taunt>(defender, "Taunt");
		ExtraDamageIfOnlyVisible shadowstrike = Ability<ExtraDamageIfOnlyVisible>("Shadowstrike");
		shadowstrike.ExtraDamage = 3;
		MarkTarget song = Ability<MarkTarget>("SongOfDischord");
		// ExtraDamage is set on the mark before it is handed to the song; both are the same
		// object, so the order of these lines does not matter.
		TakeExtraDamage mark = Payload<TakeExtraDamage>(song, "Marked");
		mark.ExtraDamage = 2;
		song.Payload = mark;
		// The argument order is name, class, poem, life, armor, damage, ability; Brenna has 12
		// life, 2 armor and 4 damage. The heroes are not templates, so they are live in the scene
		// from the first frame.
		List<Hero> heroes = new List<Hero> {
			Hero("Brenna", "Warrior", "Her axe remembers every name.", 12, 2, 4, bloodRage),
			Hero("Ilsa", "Mage", "Ash falls where she has spoken.", 7, 0, 3, fireblast),
			Hero("Tomas", "Knight", "He stands where the blows land.", 10, 5, 2, defender),
			Hero("Wren", "Rogue", "Alone, the dark is hers.", 8, 1, 3, shadowstrike),
			Hero("Odo", "Cleric", "Every prayer mends a little.", 9, 2, 2, Ability<HealAll>("HealingPrayer")),
			Hero("Lira", "Bard", "Her song finds the weak spot.", 8, 1, 2, song)
		};

		game.AllHeroes = heroes;
		string[] monsters = { "Rat", "Goblin", "Skeleton", "Orc", "Ghoul", "Troll", "Wraith", "Minotaur", "Demon", "Lich" };
		game.AllMonsterPrefabs = new List<GameObject>();
		// Stats come from the level by integer division. Level 1 (Rat) gives life 1+2+0 = 3, armor
		// 1-1-0 = 0, damage 1-0 = 1. Level 4 (Orc) gives life 1+8+2 = 11, armor 4-1-1 = 2, damage
		// 4-1 = 3. Level 10 (Lich) gives life 26, armor 7, damage 8. Levels 1 to 10 index the
		// names 0 to 9, so the array needs ten entries. Each monster gets its own Gold.
		for (int level = 1; level <= 10; level++) {
			game.AllMonsterPrefabs.Add(Monster<Monster>(monsters[level - 1], level, 1 + 2 * level + level / 2, level - 1 - level / 4, level - level / 4, Entity<Gold>("Gold", "gold")).gameObject);
		}
		HealingPotion potion = Entity<HealingPotion>("HealingPotion", "item_healing_potion");
		potion.HealAmount = 5;
		ItemArmor armor = Entity<ItemArmor>("ItemArmor", "item_armor");
		armor.ArmorAmount = 2;
		ItemLife life = Entity<ItemLife>("ItemLife", "item_life");
		life.LifeAmount = 3;
		ItemWeapon weapon = Entity<ItemWeapon>("ItemWeapon", "item_weapon");
		weapon.DamageAmount = 1;
		// The item templates take only one strength value each, set just above.
		game.AllItemPrefabs = new List<GameObject> { potion.gameObject, armor.gameObject, life.gameObject, weapon.gameObject };

		// HUD
		game.GoldText = Text("GoldText", null, 60, 1000, "");
		game.LowGoldWarningText = Text("LowGoldWarningText", null, 60, 960, "LOW ON GOLD");
		game.CurrentDepthText = Text("CurrentDepthText", null, 300, 1000, "");
		game.TownButton = Button<tk2dUIItem>("TownButton", null, 600, 60, "town_button").gameObject;
		game.TownButton.AddComponent<SuperBehavior>();
		game.ShowPauseButton = Button<tk2dUIItem>("ShowPauseButton", null, 600, 1000, "pause_button");
		game.HeroPortraits = new List<HeroPortrait>();
		game.DownArrows = new List<GameObject>();
		for (int i = 1; i <= 4; i++) {
			// Slot x is 130 * i - 70, which gives 60, 190, 320 and 450. Its damage, life and armor
			// texts sit 30 left, at, and 30 right of that x, at y = 20, and its down arrow sits
			// above at y = 130.
			HeroPortrait portrait = Make("HeroPortrait" + i, null, 130 * i - 70, 60, 0).AddComponent<HeroPortrait>();
			// Button returns the tk2dUIItem, so the portrait's sprite is fetched from the same
			// object, where Sprite put it first.
			portrait.UnitSprite = Button<tk2dUIItem>("Portrait" + i, portrait.gameObject, 130 * i - 70, 60, "portrait").GetComponent<tk2dSprite>();
			portrait.DamageText = Text("Portrait" + i + "Damage", portrait.gameObject, 130 * i - 100, 20, "");
			portrait.LifeText = Text("Portrait" + i + "Life", portrait.gameObject, 130 * i - 70, 20, "");
			portrait.ArmorText = Text("Portrait" + i + "Armor", portrait.gameObject, 130 * i - 40, 20, "");
			game.HeroPortraits.Add(portrait);
			game.DownArrows.Add(Sprite("DownArrow" + i, null, 130 * i - 70, 130, 0, "down_arrow").gameObject);
		}
		// Setup UI elements
		game.EnemyPortrait = Make("EnemyPortrait", null, 320, 1100, 0).AddComponent<Portrait>();
		// The enemy portrait is a plain Portrait, and Sprite adds no tk2dUIItem, so it cannot be
		// tapped.
		game.EnemyPortrait.UnitSprite = Sprite("EnemySprite", game.EnemyPortrait.gameObject, 320, 1100, 0, "portrait");
		game.EnemyName = Text("EnemyName", null, 320, 1150, "");
		game.EnemyInfo = Text("EnemyInfo", null, 320, 1130, "");
		game.HeroCombatInfoText = Text("HeroCombatInfoText", null, 320, 1110, "");
		// A bare parent for the two texts below, so they can be switched on and off together.
		game.CombatUI = Make("CombatUI", null, 320, 1100, 0);
		game.CombatHeroAbilityInfoText = Text("CombatHeroAbilityInfoText", game.CombatUI, 320, 1090, "");
		game.CombatHeroNameText = Text("CombatHeroNameText", game.CombatUI, 320, 1080, "");
		// Combat Screen
		game.CombatScreen = Button<tk2dUIItem>("CombatScreen", null, 320, 800, "combat_bg").gameObject;
		// The dialog sits at z = -1, in front of the background button that fills the screen
		// behind it. The hero half is built around x = 200 and the enemy half around x = 440, each
		// with stats at x - 30, x and x + 30.
		game.CombatDialog = Make("CombatDialog", game.CombatScreen, 320, 820, -1);
		GameObject dialog = game.CombatDialog;
		game.CombatHeroSprite = Animator("CombatHeroSprite", dialog, 200, 850);
		game.CombatHeroName = Text("CombatHeroName", dialog, 200, 950, "");
		game.CombatHeroInfo = Text("CombatHeroInfo", dialog, 200, 930, "");
		game.CombatHeroStats = Make("CombatHeroStats", dialog, 200, 780, -2);
		game.CombatHeroDamage = Text("CombatHeroDamage", game.CombatHeroStats, 170, 780, "");
		game.CombatHeroLife = Text("CombatHeroLife", game.CombatHeroStats, 200, 780, "");
		game.CombatHeroArmor = Text("CombatHeroArmor", game.CombatHeroStats, 230, 780, "");
		game.CombatEnemySprite = Animator("CombatEnemySprite", dialog, 440, 850);
		game.CombatEnemyName = Text("CombatEnemyName", dialog, 440, 950, "");
		game.CombatEnemyDamage = Text("CombatEnemyDamage", dialog, 410, 780, "");
		game.CombatEnemyLife = Text("CombatEnemyLife", dialog, 440, 780, "");
		game.CombatEnemyArmor = Text("CombatEnemyArmor", dialog, 470, 780, "");
		game.CombatHeroDeathSkullSprite = Sprite("CombatHeroDeathSkull", dialog, 230, 880, -3, "skull");
		game.CombatHeroNearDeathSkull = Sprite("CombatHeroNearDeathSkull", dialog, 170, 900, -3, "near_death_skull").gameObject;
		game.CombatEnemyDeathSkullSprite = Sprite("CombatEnemyDeathSkull", dialog, 470, 880, -3, "skull");
		game.CombatEnemyNearDeathSkull = Sprite("CombatEnemyNearDeathSkull", dialog, 470, 900, -3, "near_death_skull").gameObject;
		game.CombatTapMesssage = Text("CombatTapMesssage", dialog, 320, 740, "");
		game.FightButton = Button<tk2dUIItem>("FightButton", dialog, 320, 700, "fight_button");
		// The button's own flag stays off even after the combat screen is shown, because an object
		// is active only if it and all its parents are.
		game.FightButton.gameObject.SetActive(false);
		game.CombatCloseButton = Button<tk2dUIItem>("CombatCloseButton", dialog, 560, 960, "close_button");
		// Hidden last, after every child is attached. Hiding the parent hides the whole dialog
		// without touching the children's own flags.
		game.CombatScreen.SetActive(false);
		// Defeat
		game.DefeatScreen = Make("DefeatScreen", null, 320, 520, -20);
		game.DefeatScore = Text("DefeatScore", game.DefeatScreen, 320, 540, "");
		game.DefeatContinue = Button<tk2dUIItem>("DefeatContinue", game.DefeatScreen, 320, 460, "continue_button");
		game.DefeatScreen.SetActive(false);
		// Victory
		game.VictoryScreen = Make("VictoryScreen", null, 320, 520, -20);
		game.VictoryScore = Text("VictoryScore", game.VictoryScreen, 320, 540, "");
		game.VictoryContinue = Button<tk2dUIItem>("VictoryContinue", game.VictoryScreen, 320, 440, "continue_button");
		game.VictoryScreen.SetActive(false);
		// Item dialog
		game.UseItemScreen = Button<tk2dUIItem>("UseItemScreen", null, 320, 560, "dialog_bg").gameObject;
		game.UseItemDialog = Make("UseItemDialog", game.UseItemScreen, 320, 560, -1);
		game.UseItemSprite = Sprite("UseItemSprite", game.UseItemDialog, 320, 600, -2, "item");
		game.UseItemName = Text("UseItemName", game.UseItemDialog, 320, 650, "");
		// This instruction is the only text in the item dialog given at build time; the name text
		// starts empty.
		game.UseItemInfo = Text("UseItemInfo", game.UseItemDialog, 320, 520, "Tap a hero to use it.");
		game.UseItemScreen.SetActive(false);
		// Floor dialog
		game.CurrentFloorDialog = Make("CurrentFloorDialog", null, 320, 640, -20);
		game.CurrentFloorText = Text("CurrentFloorText", game.CurrentFloorDialog, 320, 640, "");
		game.CurrentFloorDialog.SetActive(false);
		// Hero Selection
		game.HeroSelectionScreen = Make("HeroSelectionScreen", null, 320, 620, -20);
		GameObject card = game.HeroSelectionScreen;
		game.HeroNameText = Text("HeroNameText", card, 320, 720, "");
		game.HeroAbilityText = Text("HeroAbilityText", card, 320, 560, "");
		game.HeroClassAndLevel = Text("HeroClassAndLevel", card, 320, 700, "");
		game.HeroPortraitSprite = Sprite("HeroPortraitSprite", card, 200, 640, -1, "portrait");
		game.HeroDamageValueText = Text("HeroDamageValueText", card, 380, 660, "");
		game.HeroArmorValueText = Text("HeroArmorValueText", card, 380, 640, "");
		game.HeroLifeValueText = Text("HeroLifeValueText", card, 380, 620, "");
		game.PoemText = Text("PoemText", card, 320, 530, "");
		card.SetActive(false);
		// Pause Screen
		game.PauseScreen = Make("PauseScreen", null, 320, 500, -30);
		game.PauseDialog = Make("PauseDialog", game.PauseScreen, 320, 500, -31);
		game.ResumeButton = Button<tk2dUIItem>("ResumeButton", game.PauseDialog, 320, 560, "resume_button");
		game.ToggleMusicButton = Button<tk2dUIItem>("ToggleMusicButton", game.PauseDialog, 320, 500, "music_button");
		game.ForfeitButton = Button<tk2dUIItem>("ForfeitButton", game.PauseDialog, 320, 440, "forfeit_button");
		game.PauseScreen.SetActive(false);
		// Intro
		game.IntroTextBg = Button<HideOnTap>("IntroTextBg", null, 320, 450, "intro_bg").gameObject;
		game.IntroText = Text("IntroText", game.IntroTextBg, 320, 450, "Ten floors down, a dragon sleeps on its gold. Tap to begin.").gameObject;
	}

	/// <summary>
	/// The position is set after the parent, and both are in world terms. A child therefore lands
	/// exactly at (x, y, z) and not offset by its parent: Portrait1Damage goes to (30, 20, -5), not
	/// to 30 right of its portrait at 60.
	/// </summary>
	static GameObject Make(string name, GameObject parent, float x, float y, float z) {
		GameObject o = new GameObject(name);
		if (parent != null) {
			o.transform.parent = parent.transform;
		}
		o.transform.position = new Vector3(x, y, z);
		return o;
	}

	static tk2dTextMesh Text(string name, GameObject parent, float x, float y, string text) {
		// Every text sits at z = -5, whatever the caller's depth, in front of sprites placed at 0
		// to -3.
		tk2dTextMesh mesh = Make(name, parent, x, y, -5).AddComponent<tk2dTextMesh>();
		mesh.text = text;
		return mesh;
	}

	static tk2dSprite Sprite(string name, GameObject parent, float x, float y, float z, string art) {
		tk2dSprite sprite = Make(name, parent, x, y, z).AddComponent<tk2dSprite>();
		// The art name is turned into a sprite id once, when the sprite is made.
		sprite.spriteId = sprite.GetSpriteIdByName(art);
		return sprite;
	}

	static T Button<T>(string name, GameObject parent, float x, float y, string art) where T : tk2dUIItem {
		// Buttons sit at z = -1. The method returns the T component; callers that need the object
		// or the sprite go through it.
		return Sprite(name, parent, x, y, -1, art).gameObject.AddComponent<T>();
	}

	static tk2dSpriteAnimator Animator(string name, GameObject parent, float x, float y) {
		// The sprite starts on the art "none", and the animator is added after the sprite and
		// SuperBehavior on the same object.
		tk2dSprite sprite = Sprite(name, parent, x, y, -2, "none");
		sprite.gameObject.AddComponent<SuperBehavior>();
		return sprite.gameObject.AddComponent<tk2dSpriteAnimator>();
	}

	/// <summary>
	/// A prefab that stands on a tile and is tapped there.
	/// </summary>
	static T Entity<T>(string name, string art) where T : Entity {
		// The plain tk2dUIItem is added before T, so GetComponent<tk2dUIItem> on the object finds
		// that one first, even when T is itself a tk2dUIItem.
		GameObject o = Sprite(name, null, 0, 0, 0, art).gameObject;
		o.AddComponent<tk2dUIItem>();
		T entity = o.AddComponent<T>();
		Engine.Prefab(o);
		return entity;
	}

	static T Monster<T>(string name, int level, int life, int armor, int damage, Item spoils) where T : Monster {
		// Art names are the lower-case name, so "Minotaur" uses "minotaur", and its fight
		// animation is "minotaur_fight".
		T monster = Entity<T>(name, name.ToLower());
		monster.Name = name;
		monster.SpriteName = name.ToLower();
		monster.SpriteAnimationName = name.ToLower() + "_fight";
		monster.Level = level;
		monster.MaxLife = life;
		monster.MaxArmor = armor;
		monster.BaseDamage = damage;
		monster.StatusEffects = new List<Ability>();
		monster.Spoils = spoils;
		// The spoils become a child of the monster, so copying the monster copies its own spoils
		// with it.
		monster.Spoils.transform.parent = monster.transform;
		return monster;
	}

	static Hero Hero(string name, string className, string poem, int life, int armor, int damage, Ability ability) {
		Hero hero = new GameObject(name).AddComponent<Hero>();
		hero.Name = name;
		hero.ClassName = className;
		hero.Poem = poem;
		// From the class name "Warrior" this gives "hero_warrior", "hero_warrior_selected" and
		// "hero_warrior_fight".
		hero.SpriteName = "hero_" + className.ToLower();
		hero.SelectedSpriteName = hero.SpriteName + "_selected";
		hero.SpriteAnimationName = hero.SpriteName + "_fight";
		hero.MaxLife = life;
		hero.MaxArmor = armor;
		hero.BaseDamage = damage;
		hero.StatusEffects = new List<Ability>();
		// The hero keeps the ability's template object, not a live copy.
		hero.AbilityPrefab = ability.gameObject;
		return hero;
	}

	static T Ability<T>(string name) where T : Ability {
		// Abilities get no sprite, tap target or position; only their object carries the name,
		// while Name is set only on payloads.
		T ability = new GameObject(name).AddComponent<T>();
		Engine.Prefab(ability.gameObject);
		return ability;
	}

	/// <summary>
	/// The status effect that an ability hands on, a child of the ability so that each copy has its own.
	/// </summary>
	static T Payload<T>(Ability ability, string name) where T : Ability {
		// The payload sits at the origin as a child of the ability; Name is set to the same string
		// as the object's name, such as "Marked".
		T payload = Make(name, ability.gameObject, 0, 0, 0).AddComponent<T>();
		payload.Name = name;
		return payload;
	}
}

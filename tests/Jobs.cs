/*
 * Plays the game end to end through Play's taps and frame runs: title, exploring, combat, items,
 * stairs, town, pause, defeat and victory. Each test checks what one job shows or changes. Each
 * test loads a fresh game, and tests that need fixed abilities pass four class names so that only
 * those heroes are drawn. Gold starts at 150 and revealing a tile costs 4, which most of the
 * expected sums below build on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each job of the game, played on the levels of example/.
/// </summary>
public class Jobs {
	[Fact]
	public void PlayLoadsTheGame() {
		Play.Title();
		// The title's LoadGameOnTap item starts the game level; its 36 tiles show that it loaded.
		Play.Tap(Object.FindObjectsOfType<LoadGameOnTap>()[0]);
		Assert.Equal(36, Object.FindObjectsOfType<GameManager>()[0].Tiles.Count);
	}

	[Fact]
	public void StudioLinkOpensThePage() {
		Play.Title();
		Play.Tap(Object.FindObjectsOfType<GoToTwitter>()[0]);
		Assert.Equal("https://twitter.com/examplestudio", Engine.OpenedUrl);
	}

	[Fact]
	public void NewGameDealsPartyAndFloor() {
		GameManager game = Play.Game();
		Assert.Equal("150", game.GoldText.text);
		Assert.Equal("1", game.CurrentDepthText.text);
		// After the three seconds Play.Game runs, the intro text is mid-fade, with its alpha
		// between 0.1 and 0.9.
		Assert.InRange(game.IntroText.GetComponent<tk2dTextMesh>().color.a, 0.1f, 0.9f);
		Assert.Equal(4, game.Heroes.Distinct().Count());
		Assert.Equal(game.Heroes, game.HeroPortraits.Select(p => p.Hero));
		Assert.Equal(36, game.Tiles.Count);
		// The first floor holds ten monsters: seven of level 1, two of level 2 and one of level 3.
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 1, 2, 2, 3 }, Play.All<Monster>(game).Select(m => m.Level).OrderBy(l => l));
		Assert.Single(Play.All<Stairs>(game));
		Assert.Equal(2, Play.All<Item>(game).Count);
		// Doodads are counted across the whole scene by the name Unity gives an instantiated copy
		// of the Doodad prefab.
		Assert.Equal(12, Object.FindObjectsOfType<SuperBehavior>().Count(b => b.gameObject.name == "Doodad(Clone)"));
		// Tapping the intro backdrop hides it and opens the dialog naming the floor.
		Play.Tap(game.IntroTextBg, 0.5f);
		Assert.False(game.IntroTextBg.activeSelf);
		Assert.True(game.CurrentFloorDialog.activeSelf);
		Assert.Equal("Floor 1", game.CurrentFloorText.text);
	}

	[Fact]
	public void ExploreRevealsOnceForFourGold() {
		GameManager game = Play.Game();
		Monster monster = Play.All<Monster>(game)[0];
		// A monster on an unrevealed tile cannot be engaged.
		Play.Tap(monster);
		Assert.Null(game.CurrentMonster);
		// Revealing the tile lifts its shadow and costs 4 gold, so 150 becomes 146 and a floating
		// -4 appears.
		Play.Tap(Play.TileOf(game, monster), 0.5f);
		Assert.False(Play.TileOf(game, monster).Shadow.activeSelf);
		Assert.Equal("146", game.GoldText.text);
		Assert.Contains("-4", Play.Floating());
		Play.Tap(Play.TileOf(game, monster));
		// A second tap on an already revealed tile charges nothing.
		Assert.Equal(146, game.Gold);
		Play.Tap(monster);
		Assert.Equal(monster, game.CurrentMonster);
		// Tapping an unexplored tile drops the engaged monster and closes combat.
		Play.Tap(Play.EmptyTile(game));
		Assert.Null(game.CurrentMonster);
		Assert.False(game.CombatScreen.activeSelf);
	}

	[Fact]
	public void LowGoldWarnsThenLoses() {
		GameManager game = Play.Game();
		// 44 less the 4 for exploring leaves 40, low enough for the warning and red gold text;
		// later, 4 less 4 leaves 0 and the game is lost.
		game.Gold = 44;
		Play.Tap(Play.EmptyTile(game));
		Assert.True(game.LowGoldWarningText.gameObject.activeSelf);
		Assert.Equal(new Color(1, 0, 0, 1), game.GoldText.color);
		game.Gold = 4;
		Play.Tap(Play.EmptyTile(game));
		Assert.True(game.DefeatScreen.activeSelf);
	}

	[Fact]
	public void CombatShowsTheMonster() {
		GameManager game = Play.Game();
		Monster monster = Play.Engage(game, 2);
		Assert.True(game.CombatScreen.activeSelf);
		// A level-2 monster is a goblin, and the panel shows its full stats and a prompt to pick a
		// hero.
		Assert.Equal("GOBLIN", game.CombatEnemyName.text);
		Assert.Equal(monster.MaxLife + "", game.CombatEnemyLife.text);
		Assert.Equal(monster.MaxArmor + "", game.CombatEnemyArmor.text);
		Assert.Equal(monster.BaseDamage + "", game.CombatEnemyDamage.text);
		Assert.Equal("SELECT A HERO BELOW", game.CombatTapMesssage.text);
	}

	[Fact]
	public void ChoosingAFighterPreviewsTheExchange() {
		GameManager game = Play.Game();
		Hero hero = game.Heroes[0];
		// At 1 life and no armor against a rat, the chosen hero gets the near-death skull and a
		// red portrait.
		hero.CurrentLife = 1;
		hero.CurrentArmor = 0;
		Play.Engage(game, 1);
		Play.Tap(game.HeroPortraitForHero(hero).UnitSprite);
		Assert.Equal(hero.Name.ToUpper(), game.CombatHeroName.text);
		Assert.Equal(hero.AbilityInfo(), game.CombatHeroInfo.text);
		Assert.Equal("1", game.CombatHeroLife.text);
		Assert.True(game.CombatHeroNearDeathSkull.activeSelf);
		Assert.Equal(new Color(1, 0, 0, 1), game.HeroPortraitForHero(hero).UnitSprite.color);
		Assert.True(game.FightButton.gameObject.activeSelf);
	}

	[Fact]
	public void FightExchangesBlows() {
		GameManager game = Play.Game("Warrior", "Knight", "Cleric", "Bard");
		Hero warrior = Play.Hero(game, "Warrior");
		Monster goblin = Play.Engage(game, 2);
		Play.Tap(game.HeroPortraitForHero(warrior).UnitSprite);
		Play.Tap(game.FightButton, 1);
		// The goblin's armor soaks the hit first, so its life drops by the warrior's damage less
		// that armor; the goblin's blow only dents the warrior's armor.
		Assert.Equal(goblin.MaxLife - (warrior.BaseDamage - goblin.MaxArmor), goblin.CurrentLife);
		Assert.Equal(warrior.MaxArmor - goblin.BaseDamage, warrior.CurrentArmor);
		Assert.Equal(warrior.MaxLife, warrior.CurrentLife);
		Assert.Equal(goblin.CurrentLife + "", game.CombatEnemyLife.text);
		Assert.Equal(warrior.CurrentArmor + "", game.HeroPortraitForHero(warrior).ArmorText.text);
		Assert.Contains("-" + (goblin.MaxLife - goblin.CurrentLife), Play.Floating());
		Assert.Contains("-" + goblin.BaseDamage, Play.Floating());
		// A further Fight tap and then Close must end in the default state.
		Play.Tap(game.FightButton, 0.1f);
		Play.Tap(game.CombatCloseButton);
		Assert.Equal(Constants.STATE_DEFAULT, game.CurrentState);
	}

	[Fact]
	public void DeadMonsterDropsItsGold() {
		GameManager game = Play.Game("Warrior", "Knight", "Cleric", "Bard");
		Monster rat = Play.Engage(game, 1);
		Vector3 place = rat.transform.position;
		// The rat's spoils are gold, held here because the rat itself is destroyed.
		Gold gold = (Gold)rat.Spoils;
		Play.Tap(game.HeroPortraitForHero(Play.Hero(game, "Warrior")).UnitSprite);
		Play.Tap(game.FightButton, 1);
		Assert.True(game.CombatEnemyDeathSkullSprite.gameObject.activeSelf);
		// Two more seconds let the death finish and the combat screen close.
		Play.Run(2);
		Assert.False(game.CombatScreen.activeSelf);
		Assert.True(rat == null);
		Assert.Equal(place, gold.transform.position);
		Play.Tap(gold);
		// 150, less 4 for revealing the rat, plus the rat's 19; only the 19 counts toward score.
		Assert.Equal(150 - 4 + 19, game.Gold);
		Assert.Equal(19, game.Score);
	}

	[Fact]
	public void DeadHeroLeavesThePool() {
		GameManager game = Play.Game("Mage", "Knight", "Rogue", "Bard");
		Hero mage = Play.Hero(game, "Mage");
		HeroPortrait portrait = game.HeroPortraitForHero(mage);
		// At 1 life and no armor the mage dies to the rat, its portrait hides, and it leaves
		// AllHeroes.
		mage.CurrentLife = 1;
		mage.CurrentArmor = 0;
		Play.Engage(game, 1);
		Play.Fight(game, mage);
		Assert.False(portrait.gameObject.activeSelf);
		Assert.DoesNotContain(mage, game.AllHeroes);
	}

	[Fact]
	public void HeroCardOpensAndCloses() {
		GameManager game = Play.Game();
		Hero hero = game.Heroes[1];
		// Outside combat a portrait tap opens the hero's card, and tapping the same portrait again
		// closes it.
		Play.Tap(game.HeroPortraitForHero(hero).UnitSprite);
		Assert.True(game.HeroSelectionScreen.activeSelf);
		Assert.Equal(hero.Name, game.HeroNameText.text);
		Assert.Equal(hero.ClassName, game.HeroClassAndLevel.text);
		Assert.Equal(hero.Poem, game.PoemText.text);
		Assert.Equal(hero.AbilityInfo(), game.HeroAbilityText.text);
		Play.Tap(game.HeroPortraitForHero(hero).UnitSprite);
		Assert.False(game.HeroSelectionScreen.activeSelf);
	}

	[Fact]
	public void ItemsApplyToTheTappedHero() {
		GameManager game = Play.Game("Warrior", "Knight", "Cleric", "Bard");
		Hero warrior = Play.Hero(game, "Warrior");
		List<Item> items = new List<Item>();
		// Each item prefab is put on a fresh empty tile, where it stays hidden until the tile is
		// tapped to reveal it, so that the item can be tapped later.
		foreach (GameObject prefab in game.AllItemPrefabs) {
			FloorTile tile = Play.EmptyTile(game);
			tile.AddObject((GameObject)Object.Instantiate(prefab));
			items.Add(tile.CurrentObject.GetComponent<Item>());
			Play.Run(0.1f);
			Assert.False(items.Last().gameObject.activeSelf);
			Play.Tap(tile);
		}
		// Tapping the potion opens its use screen; tapping the screen closes it and keeps the
		// potion.
		Play.Tap(items[0]);
		Assert.True(game.UseItemScreen.activeSelf);
		Assert.Equal("Healing Potion", game.UseItemName.text);
		Play.Tap(game.UseItemScreen);
		Assert.False(game.UseItemScreen.activeSelf);
		Assert.True(items[0] != null);
		warrior.CurrentLife = 1;
		// An item is used by tapping it and then the warrior's portrait, which destroys the item.
		foreach (Item item in items) {
			Play.Tap(item);
			Play.Tap(game.HeroPortraitForHero(warrior).UnitSprite);
			Assert.True(item == null);
		}
		// Each sum is a base stat plus the items' bonuses: life 1 gains 5 and 3 to reach 9 of a
		// max of 15, armor and max armor go from 2 to 4, and damage from 4 to 5.
		Assert.Equal(new[] { 1 + 5 + 3, 12 + 3, 2 + 2, 2 + 2, 4 + 1 }, new[] { warrior.CurrentLife, warrior.MaxLife, warrior.CurrentArmor, warrior.MaxArmor, warrior.BaseDamage });
	}

	[Fact]
	public void StairsLeadOneFloorDown() {
		GameManager game = Play.Game();
		// floor keeps the first floor's list; a second after the stairs, all its tiles are
		// destroyed while game.Tiles holds 36 live ones with ten monsters.
		List<FloorTile> floor = game.Tiles;
		Play.TakeStairs(game);
		Assert.Equal("2", game.CurrentDepthText.text);
		Assert.Equal("Floor 2", game.CurrentFloorText.text);
		Assert.True(game.CurrentFloorDialog.activeSelf);
		Play.Run(1);
		Assert.True(floor.All(t => t == null));
		Assert.Equal(36, game.Tiles.Count(t => t != null));
		Assert.Equal(10, Play.All<Monster>(game).Count);
	}

	[Fact]
	public void DragonBurnsThePartyAndGuardsTheTreasure() {
		GameManager game = Play.Game();
		// Depth 8 makes these stairs lead to the last floor, the one holding the dragon.
		game.CurrentDepth = 8;
		Play.TakeStairs(game);
		Dragon dragon = Play.All<Dragon>(game)[0];
		// Revealing the dragon takes its fireDamage from each hero's life and armor together.
		List<int> health = game.Heroes.Select(h => h.CurrentLife + h.CurrentArmor - dragon.fireDamage).ToList();
		Play.Tap(Play.TileOf(game, dragon));
		Assert.Equal(health, game.Heroes.Select(h => h.CurrentLife + h.CurrentArmor));
		// At 1 life and no armor, the dragon dies to the first hero's hit and shows its treasure.
		dragon.CurrentLife = 1;
		dragon.CurrentArmor = 0;
		Play.Tap(dragon);
		Play.Fight(game, game.Heroes[0]);
		Assert.True(dragon.Spoils.gameObject.activeSelf);
		// Claiming the treasure adds 500 plus twice the gold held to the score shown on victory.
		int score = game.Score + 500 + 2 * game.Gold;
		Play.Tap(dragon.Spoils);
		Assert.True(game.VictoryScreen.activeSelf);
		Assert.Equal(score + "", game.VictoryScore.text);
		Play.Tap(game.VictoryContinue);
		Assert.NotEmpty(Object.FindObjectsOfType<LoadGameOnTap>());
		game = Play.Game("Warrior", "Knight", "Cleric", "Bard");
		// In a second game the bard is set dead and given a second to die, so the town draws a
		// party of the three left, and the dragon's fire reaches only those three.
		Play.Hero(game, "Bard").CurrentLife = 0;
		Play.Run(1);
		Play.Tap(game.TownButton);
		game.CurrentDepth = 8;
		Play.TakeStairs(game);
		dragon = Play.All<Dragon>(game)[0];
		health = game.Heroes.Select(h => h.CurrentLife + h.CurrentArmor - dragon.fireDamage).ToList();
		Play.Tap(Play.TileOf(game, dragon));
		Assert.Equal(3, health.Count);
		Assert.Equal(health, game.Heroes.Select(h => h.CurrentLife + h.CurrentArmor));
	}

	[Fact]
	public void TownRefillsAndDrawsANewParty() {
		GameManager game = Play.Game();
		Hero hurt = game.Heroes[0];
		hurt.CurrentLife = 1;
		Play.Tap(game.TownButton);
		// The town costs 100: 150 becomes 50, the hurt hero is healed, and the portraits follow
		// the new party.
		Assert.Equal(50, game.Gold);
		Assert.Equal(hurt.MaxLife, hurt.CurrentLife);
		Assert.Equal(game.Heroes, game.HeroPortraits.Select(p => p.Hero));
		Assert.True(game.HeroPortraits.All(p => p.gameObject.activeSelf));
		Engine.Sounds.Clear();
		// With 50 gold the second visit is refused: gold is kept and the defeat sound plays.
		Play.Tap(game.TownButton);
		Assert.Equal(50, game.Gold);
		Assert.Contains("SoundDefeat", Engine.Sounds);
	}

	[Fact]
	public void PauseResumesTogglesMusicAndForfeits() {
		GameManager game = Play.Game();
		AudioSource music = game.GetComponent<AudioSource>();
		// Pausing toggles the music on the game's AudioSource and resumes, and forfeiting from the
		// pause screen loses the game.
		Play.Tap(game.ShowPauseButton);
		Assert.True(game.PauseScreen.activeSelf);
		Play.Tap(game.ToggleMusicButton);
		Assert.False(music.isPlaying);
		Play.Tap(game.ToggleMusicButton);
		Assert.True(music.isPlaying);
		Play.Tap(game.ResumeButton);
		Assert.False(game.PauseScreen.activeSelf);
		Play.Tap(game.ShowPauseButton);
		Play.Tap(game.ForfeitButton);
		Assert.True(game.DefeatScreen.activeSelf);
	}

	[Fact]
	public void DefeatShowsTheScoreAndReturnsToTheTitle() {
		GameManager game = Play.Game();
		game.Score = 37;
		// With every hero at 0 life, one second brings defeat, showing the score set above.
		game.Heroes.ForEach(h => h.CurrentLife = 0);
		Play.Run(1);
		Assert.True(game.DefeatScreen.activeSelf);
		Assert.Equal("37", game.DefeatScore.text);
		Play.Tap(game.DefeatContinue);
		Assert.NotEmpty(Object.FindObjectsOfType<LoadGameOnTap>());
	}
}

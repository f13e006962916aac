/*
 * Checks the rules under the jobs by calling the units' and GameManager's methods directly on a
 * fresh game. Short frame runs are added where floating texts or deaths need a frame. It covers
 * damage order and status effects, survival checks, healing, gold and score, the town's price, the
 * last floor, when a fight may start, visibility, and the three frames of a unit's death.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on.
/// </summary>
public class Rules {
	[Fact]
	public void DamageTakesArmorBeforeLifeAndAddsStatusEffects() {
		GameManager game = Play.Game();
		Hero hero = game.Heroes[0];
		hero.CurrentArmor = 3;
		hero.CurrentLife = 5;
		// Of the 7 damage, armor 3 absorbs 3 and life 5 takes 4, ending at 1; each part shows its
		// own floating text.
		hero.TakeDamage(7);
		Assert.Equal(new[] { 0, 1 }, new[] { hero.CurrentArmor, hero.CurrentLife });
		Play.Run(0.1f);
		Assert.Equal(new[] { "-3", "-4" }, Play.Floating().OrderBy(m => m));
		hero.CurrentLife = 5;
		// Under Marked, a 1-point hit takes life from 5 to 2, so the effect adds 2.
		hero.ApplyStatusEffect(Object.FindObjectsOfType<TakeExtraDamage>()[0]);
		hero.TakeDamage(1);
		Assert.Equal(new[] { 0, 2 }, new[] { hero.CurrentArmor, hero.CurrentLife });
	}

	[Fact]
	public void SurvivalIsForeseenWithoutHarm() {
		GameManager game = Play.Game();
		Hero hero = game.Heroes[0];
		hero.CurrentArmor = 2;
		hero.CurrentLife = 3;
		// Armor 2 plus life 3 make 5, so a 5-point attack is fatal and a 4-point one is not; the
		// check changes no stat.
		Assert.False(hero.CanSurviveAttack(5));
		Assert.True(hero.CanSurviveAttack(4));
		Assert.Equal(new[] { 2, 3 }, new[] { hero.CurrentArmor, hero.CurrentLife });
	}

	[Fact]
	public void HealStopsAtMaxAndReportsWhatItHealed() {
		GameManager game = Play.Game();
		Hero hero = game.Heroes[0];
		// At full life a heal shows no text; from max minus 2, Heal(5) restores only 2 and shows
		// +2.
		hero.Heal(5);
		Play.Run(0.1f);
		Assert.Empty(Play.Floating());
		hero.CurrentLife = hero.MaxLife - 2;
		hero.Heal(5);
		Play.Run(0.1f);
		Assert.Equal(hero.MaxLife, hero.CurrentLife);
		Assert.Equal(new[] { "+2" }, Play.Floating());
	}

	[Fact]
	public void OnlyIncomeScoresAndTheWarningStartsAtForty() {
		GameManager game = Play.Game();
		// UpdateGold subtracts its argument: -25 adds 25 gold and 25 score, and 4 costs 4 without
		// touching score, so 150 becomes 171.
		game.UpdateGold(-25);
		game.UpdateGold(4);
		Assert.Equal(new[] { 171, 25 }, new[] { game.Gold, game.Score });
		// 45 less 4 is 41, with no warning; 1 more brings 40, and the warning shows.
		game.Gold = 45;
		game.UpdateGold(4);
		Assert.False(game.LowGoldWarningText.gameObject.activeSelf);
		game.UpdateGold(1);
		Assert.True(game.LowGoldWarningText.gameObject.activeSelf);
	}

	[Fact]
	public void TownNeedsMoreThanAHundredGold() {
		GameManager game = Play.Game();
		// The town costs 100 but refuses exactly 100; with 101 it leaves 1.
		game.Gold = 100;
		Play.Tap(game.TownButton);
		Assert.Equal(100, game.Gold);
		game.Gold = 101;
		Play.Tap(game.TownButton);
		Assert.Equal(1, game.Gold);
	}

	[Fact]
	public void LastFloorHasTheDragonAndNoStairs() {
		GameManager game = Play.Game();
		// From depth 8 the stairs lead to the floor shown as 10, which has no stairs, one dragon
		// and nine monsters of levels 8 to 10.
		game.CurrentDepth = 8;
		Play.TakeStairs(game);
		Assert.Equal("10", game.CurrentDepthText.text);
		Assert.Empty(Play.All<Stairs>(game));
		Assert.Single(Play.All<Dragon>(game));
		Assert.Equal(new[] { 8, 9, 9, 10, 10, 10, 10, 10, 10, 10 }, Play.All<Monster>(game).Where(m => !(m is Dragon)).Select(m => m.Level).OrderBy(l => l));
	}

	[Fact]
	public void FightNeedsAHeroAndNoFightRunning() {
		GameManager game = Play.Game("Warrior", "Knight", "Cleric", "Bard");
		Monster goblin = Play.Engage(game, 2);
		Play.Tap(game.HeroPortraitForHero(Play.Hero(game, "Knight")).UnitSprite);
		// This click is followed by only a tenth of a second, so the next tap lands mid-fight and
		// is ignored; the knight's single hit takes 1 life.
		game.FightButton.SimulateClick();
		Play.Run(0.1f);
		Play.Tap(game.FightButton);
		Assert.Equal(goblin.MaxLife - 1, goblin.CurrentLife);
		// After leaving and re-engaging the goblin, a Fight tap with no hero chosen deals no
		// damage and leaves the default state.
		Play.Tap(Play.EmptyTile(game));
		Play.Tap(goblin);
		Play.Tap(game.FightButton);
		Assert.Equal(goblin.MaxLife - 1, goblin.CurrentLife);
		Assert.Equal(Constants.STATE_DEFAULT, game.CurrentState);
	}

	[Fact]
	public void OnlyRevealedMonstersAreVisible() {
		GameManager game = Play.Game();
		// No monster is visible before any reveal; revealing one tile makes its monster the only
		// visible one.
		Assert.Empty(game.VisibleMonsters());
		Monster monster = Play.All<Monster>(game)[3];
		Play.Tap(Play.TileOf(game, monster));
		Assert.Equal(new[] { monster }, game.VisibleMonsters());
	}

	[Fact]
	public void StatusEffectsAreOnePerName() {
		GameManager game = Play.Game();
		Monster monster = Play.All<Monster>(game)[0];
		// The second Taunt is dropped, and effects keep the order in which they were applied.
		monster.ApplyStatusEffect(Object.FindObjectsOfType<Taunt>()[0]);
		monster.ApplyStatusEffect(Object.FindObjectsOfType<Taunt>()[0]);
		monster.ApplyStatusEffect(Object.FindObjectsOfType<TakeExtraDamage>()[0]);
		Assert.Equal(new[] { "Taunt", "Marked" }, monster.StatusEffects.Select(a => a.Name));
	}

	[Fact]
	public void UnitDiesOverThreeFrames() {
		GameManager game = Play.Game();
		Monster monster = Play.All<Monster>(game)[0];
		FloorTile tile = Play.TileOf(game, monster);
		// Death takes three frames: first the unit stops living and leaves its tile, next it is
		// marked for deletion and its spoils show, and on the third it is destroyed.
		monster.CurrentLife = 0;
		Engine.Frame();
		Assert.False(monster.IsAlive);
		Assert.Null(tile.CurrentObject);
		Assert.False(monster.Spoils.gameObject.activeSelf);
		Engine.Frame();
		Assert.True(monster.MarkedForDeletion);
		Assert.True(monster.Spoils.gameObject.activeSelf);
		Assert.True(monster != null);
		Engine.Frame();
		Assert.True(monster == null);
	}
}

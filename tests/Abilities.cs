/*
 * Plays one fight for each hero ability on a party of four named classes and checks the stats that
 * ability changes. Each test sets stats first. Play.Engage then reveals and engages a monster of a
 * given level, and Play.Fight taps the hero's portrait and then Fight. Three seconds run after
 * each tap, so deaths have finished before the asserts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each hero ability, fired by its hero's fight.
/// </summary>
public class Abilities {
	[Fact]
	public void BloodRageHealsAfterAKill() {
		GameManager game = Play.Game("Warrior", "Knight", "Cleric", "Bard");
		Hero warrior = Play.Hero(game, "Warrior");
		warrior.CurrentLife = 5;
		Play.Engage(game, 1);
		Play.Fight(game, warrior);
		// The 5 set above plus the kill's 3; any life lost to the rat would break this sum.
		Assert.Equal(5 + 3, warrior.CurrentLife);
	}

	[Fact]
	public void FireblastHitsEveryVisibleMonster() {
		GameManager game = Play.Game("Mage", "Knight", "Cleric", "Bard");
		Monster[] rats = Play.All<Monster>(game).Where(m => m.Level == 1).ToArray();
		// Only these two tiles are revealed, so rats[2] stays in shadow and keeps its full life.
		Play.Tap(Play.TileOf(game, rats[1]));
		Play.Tap(Play.TileOf(game, rats[0]));
		Play.Tap(rats[0]);
		Play.Fight(game, Play.Hero(game, "Mage"));
		// Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
		// see.
		Assert.True(rats[0] == null);
		Assert.Equal(rats[1].MaxLife - 2, rats[1].CurrentLife);
		Assert.Equal(rats[2].MaxLife, rats[2].CurrentLife);
	}

	[Fact]
	public void DefenderDrawsTheNextBlow() {
		GameManager game = Play.Game("Warrior", "Knight", "Cleric", "Bard");
		Hero knight = Play.Hero(game, "Knight");
		Hero warrior = Play.Hero(game, "Warrior");
		Monster goblin = Play.Engage(game, 2);
		Play.Fight(game, knight);
		Play.Fight(game, warrior);
		Assert.Equal(warrior.MaxArmor, warrior.CurrentArmor);
		// The knight took the goblin's blow in both fights, one per fight, so the warrior's armor
		// stays whole.
		Assert.Equal(knight.MaxArmor - 2 * goblin.BaseDamage, knight.CurrentArmor);
	}

	[Fact]
	public void ShadowstrikeNeedsTheMonsterAlone() {
		GameManager game = Play.Game("Rogue", "Knight", "Cleric", "Bard");
		Hero rogue = Play.Hero(game, "Rogue");
		Monster rat = Play.Engage(game, 1);
		Assert.Equal(rogue.BaseDamage + 3, rogue.GetDamage());
		// A second visible monster means the rat is no longer alone, and the +3 is gone.
		Play.Tap(Play.TileOf(game, Play.All<Monster>(game).First(m => m != rat)));
		Assert.Equal(rogue.BaseDamage, rogue.GetDamage());
	}

	[Fact]
	public void HealingPrayerHealsTheLivingParty() {
		GameManager game = Play.Game("Warrior", "Mage", "Cleric", "Bard");
		Hero warrior = Play.Hero(game, "Warrior");
		Hero mage = Play.Hero(game, "Mage");
		warrior.CurrentLife = 5;
		mage.CurrentLife = 0;
		Play.Engage(game, 1);
		Play.Fight(game, Play.Hero(game, "Cleric"));
		// The cleric's fight raises the warrior from 5 to 6 but leaves the mage at 0 unhealed.
		Assert.Equal(6, warrior.CurrentLife);
		Assert.Equal(0, mage.CurrentLife);
	}

	[Fact]
	public void SongOfDischordMarksTheTarget() {
		GameManager game = Play.Game("Warrior", "Knight", "Cleric", "Bard");
		Hero bard = Play.Hero(game, "Bard");
		Monster goblin = Play.Engage(game, 2);
		Play.Fight(game, bard);
		Assert.Equal(goblin.MaxLife - (bard.BaseDamage + 2 - goblin.MaxArmor), goblin.CurrentLife);
		// After the bard's marked hit, one hit from the knight destroys the goblin.
		Play.Fight(game, Play.Hero(game, "Knight"));
		Assert.True(goblin == null);
	}
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the levels of example/ as the program does: loads them, taps the game's own items, runs frames.
/// </summary>
public class Play {
	/// <summary>
	/// Loads the game; a party names the classes of the pool, so that those four are drawn.
	/// </summary>
	public static GameManager Game(params string[] party) {
		Levels.Register();
		Application.LoadLevel(1);
		GameManager game = Object.FindObjectsOfType<GameManager>()[0];
		if (party.Length > 0) {
			game.AllHeroes.RemoveAll(h => !party.Contains(h.ClassName));
		}
		Run(3);
		return game;
	}

	public static void Title() {
		Levels.Register();
		Application.LoadLevel(0);
		Run(1);
	}

	public static void Run(float seconds) {
		for (int i = 0; i < seconds * 30; i++) {
			Engine.Frame();
		}
	}

	public static void Tap(Component item, float seconds = 3) {
		item.GetComponent<tk2dUIItem>().SimulateClick();
		Run(seconds);
	}

	public static void Tap(GameObject item, float seconds = 3) {
		Tap(item.transform, seconds);
	}

	public static List<T> All<T>(GameManager game) where T : Component {
		return game.Tiles.Where(t => t.CurrentObject != null).Select(t => t.CurrentObject.GetComponent<T>()).Where(c => c != null).ToList();
	}

	public static FloorTile TileOf(GameManager game, Component c) {
		return game.Tiles.First(t => t.CurrentObject == c.gameObject);
	}

	public static FloorTile EmptyTile(GameManager game) {
		return game.Tiles.First(t => t.CurrentObject == null && !t.IsRevealed);
	}

	public static Hero Hero(GameManager game, string className) {
		return game.Heroes.First(h => h.ClassName == className);
	}

	/// <summary>
	/// Reveals a monster of that level and taps it.
	/// </summary>
	public static Monster Engage(GameManager game, int level) {
		Monster monster = All<Monster>(game).First(m => m.Level == level);
		Tap(TileOf(game, monster));
		Tap(monster);
		return monster;
	}

	public static void Fight(GameManager game, Hero hero) {
		Tap(game.HeroPortraitForHero(hero).UnitSprite);
		Tap(game.FightButton);
	}

	public static void TakeStairs(GameManager game) {
		Stairs stairs = All<Stairs>(game)[0];
		Tap(TileOf(game, stairs));
		Tap(stairs, 0.5f);
	}

	public static List<string> Floating() {
		return Object.FindObjectsOfType<SCT>().Select(s => s.Message).ToList();
	}
}

using System;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the game at the title and plays it from typed taps: a number taps the object listed under
/// it, then 3 seconds of game time run and the screen is printed again.
/// </summary>
public class Program {
	public static void Main() {
		Levels.Register();
		Application.LoadLevel(0);
		List<tk2dUIItem> items = Print(Play());
		string line;
		while ((line = Console.ReadLine()) != null) {
			int number;
			if (!int.TryParse(line.Trim(), out number) || number < 1 || number > items.Count) {
				Console.WriteLine("No object is listed under \"" + line + "\": type one of the numbers 1 to " + items.Count + ".");
				continue;
			}
			items[number - 1].SimulateClick();
			items = Print(Play());
		}
	}

	/// <summary>
	/// Runs 3 seconds in frames of 1/30 s; returns what was shown on the way.
	/// </summary>
	static HashSet<string> Play() {
		HashSet<string> shown = new HashSet<string>();
		for (int i = 0; i < 90; i++) {
			Engine.Frame();
			shown.UnionWith(Shown(false));
		}
		return shown;
	}

	/// <summary>
	/// Every active text, and every active sprite that stands apart from the tappable objects.
	/// </summary>
	static List<string> Shown(bool tint) {
		List<Vector3> places = Object.FindObjectsOfType<tk2dUIItem>().Select(i => i.transform.position).ToList();
		List<string> lines = new List<string>();
		foreach (tk2dTextMesh text in Object.FindObjectsOfType<tk2dTextMesh>().Where(t => t.text != string.Empty)) {
			lines.Add(text.gameObject.name + ": " + text.text + Tint(text.color, tint));
		}
		foreach (tk2dSprite sprite in Object.FindObjectsOfType<tk2dSprite>()) {
			if (!places.Any(p => p.x == sprite.transform.position.x && p.y == sprite.transform.position.y)) {
				lines.Add(sprite.gameObject.name + ": " + tk2dSprite.Names[sprite.spriteId] + Tint(sprite.color, tint));
			}
		}
		return lines;
	}

	static string Tint(Color color, bool tint) {
		return tint && (color.r != 1 || color.g != 1 || color.b != 1 || color.a != 1) ? " " + color : string.Empty;
	}

	static List<tk2dUIItem> Print(HashSet<string> shown) {
		List<string> now = Shown(false);
		Console.WriteLine();
		Console.WriteLine("=== Screen ===");
		Shown(true).ForEach(Console.WriteLine);
		List<string> gone = shown.Where(s => !now.Contains(s)).ToList();
		if (gone.Count > 0) {
			Console.WriteLine("Shown meanwhile: " + string.Join(" | ", gone));
		}
		List<tk2dUIItem> items = Object.FindObjectsOfType<tk2dUIItem>().ToList();
		List<tk2dSprite> sprites = Object.FindObjectsOfType<tk2dSprite>().OrderBy(s => s.transform.position.z).ToList();
		Console.WriteLine("Tap:");
		for (int i = 0; i < items.Count; i++) {
			Vector3 place = items[i].transform.position;
			tk2dSprite seen = sprites.First(s => s.transform.position.x == place.x && s.transform.position.y == place.y);
			Console.WriteLine("  " + (i + 1) + ". " + items[i].gameObject.name + " (" + place.x + ", " + place.y + "): " + tk2dSprite.Names[seen.spriteId] + Tint(seen.color, true));
		}
		if (Engine.Sounds.Count > 0) {
			Console.WriteLine("Sounds: " + string.Join(", ", Engine.Sounds));
			Engine.Sounds.Clear();
		}
		foreach (AudioSource music in Object.FindObjectsOfType<AudioSource>()) {
			Console.WriteLine("Music: " + music.clip.name + (music.isPlaying ? " playing" : " stopped"));
		}
		if (Engine.OpenedUrl != null) {
			Console.WriteLine("Opened: " + Engine.OpenedUrl);
			Engine.OpenedUrl = null;
		}
		Console.Write("Tap a number> ");
		return items;
	}
}

// Stand-in for 2D Toolkit (tk2d), whose sprites, texts and UI items src/ uses: no renderer runs here,
// so a sprite is only the name of its art, and a tap comes from SimulateClick.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSprite : MonoBehaviour {
	/// <summary>
	/// One table of sprite names for every sprite: an id reads back as Names[id].
	/// </summary>
	public static readonly List<string> Names = new List<string>();

	public int spriteId;
	public Color color = new Color(1, 1, 1, 1);

	public int GetSpriteIdByName(string name) {
		if (!Names.Contains(name)) {
			Names.Add(name);
		}
		return Names.IndexOf(name);
	}
}

public class tk2dTextMesh : MonoBehaviour {
	public string text = string.Empty;
	public Color color = new Color(1, 1, 1, 1);

	/// <summary>
	/// Would rebuild the text's mesh; with no renderer the text is read as it is.
	/// </summary>
	public void Commit() {
	}
}

/// <summary>
/// Plays a clip on the tk2dSprite of its object; a clip is only its name, shown as the sprite.
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour {
	public void Play(string name) {
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		sprite.spriteId = sprite.GetSpriteIdByName(name);
	}
}

public class tk2dUIItem : MonoBehaviour {
	public event Action<tk2dUIItem> OnClickUIItem;
	public event Action<tk2dUIItem> OnUpUIItem;

	/// <summary>
	/// A tap: the touch is released, then the item is clicked.
	/// </summary>
	public void SimulateClick() {
		if (OnUpUIItem != null) {
			OnUpUIItem(this);
		}
		if (OnClickUIItem != null) {
			OnClickUIItem(this);
		}
	}
}

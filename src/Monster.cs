/*
 * Enemy unit that, once revealed, broadcasts a selection event when clicked, and on death drops
 * its Spoils item where it stood.
 */
using UnityEngine;

public class Monster : Unit {
	public Item Spoils;

	// Use this for initialization
	void Start () {
		Init();
	}

	protected override void LastWords() {
		Spoils.transform.position = this.gameObject.transform.position;
		// Spoils is reparented to the monster's grandparent, out of the monster's own hierarchy;
		// Gold spoils get 15 + 4*Level, e.g. 27 at level 3.
		Spoils.gameObject.transform.parent = this.gameObject.transform.parent.parent;
		Spoils.gameObject.SetActive(true);
		if (Spoils.GetComponent<Gold>() != null) {
			Spoils.GetComponent<Gold>().Amount = 15 + 4*Level;
		}
		Spoils.OnRevealed();
	}

	public override void OnRevealed() {
		this.gameObject.GetComponent<tk2dUIItem>().OnClickUIItem += (a) => {
			Utility.SendEventWithData(Constants.EVENT_MONSTER_SELECTED, "monster", this);
		};
	}

	// Update is called once per frame
	void Update () {
		FinishUpdate();
	}
}

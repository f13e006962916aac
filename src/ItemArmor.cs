/*
 * Armor item: collecting it opens the item dialog with itself; Activate raises the unit's max and
 * current armor by ArmorAmount, then Item.Activate destroys it.
 */
using UnityEngine;

public class ItemArmor : Item {
	public int ArmorAmount;

	// Use this for initialization
	public void Start () {
		Name = "Armor";
		Info = "Raises max armor by " + ArmorAmount + ".";
		SpriteName = "item_armor";
		FinishStart();
	}

	public override void Collect() {
		AudioSource.PlayClipAtPoint(PrefabManager.Instance.SoundPickItem, Camera.mainCamera.transform.position);

		Utility.SendEventWithData(Constants.EVENT_SHOW_ITEM_DIALOG, "item", this);
	}

	public override void Activate(Unit unit) {
		unit.BoostArmor(ArmorAmount);
		base.Activate(unit);
	}
}

/*
 * Potion item: collecting it opens the item dialog with itself, and Activate heals the given unit
 * by HealAmount before Item.Activate destroys the potion.
 */
using UnityEngine;

public class HealingPotion : Item {
	public int HealAmount;

	// Use this for initialization
	public void Start () {
		Name = "Healing Potion";
		Info = "Heals 5 Life";
		SpriteName = "item_healing_potion";
		FinishStart();
	}

	public override void Collect() {
		AudioSource.PlayClipAtPoint(PrefabManager.Instance.SoundPickItem, Camera.mainCamera.transform.position);
		Utility.SendEventWithData(Constants.EVENT_SHOW_ITEM_DIALOG, "item", this);
	}

	public override void Activate(Unit unit) {
		unit.Heal(HealAmount);
		base.Activate(unit);
	}
}

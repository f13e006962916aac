/*
 * Weapon item: collecting it opens the item dialog with itself; Activate raises the unit's
 * BaseDamage by DamageAmount, then Item.Activate destroys it.
 */
using UnityEngine;

public class ItemWeapon : Item {
	public int DamageAmount;
	
	// Use this for initialization
	public void Start () {
		Name = "Weapon";
		Info = "Raises damage by " + DamageAmount + ".";
		SpriteName = "item_weapon";
		FinishStart();
	}

	public override void Collect() {
		AudioSource.PlayClipAtPoint(PrefabManager.Instance.SoundPickItem, Camera.mainCamera.transform.position);
		Utility.SendEventWithData(Constants.EVENT_SHOW_ITEM_DIALOG, "item", this);
	}

	public override void Activate(Unit unit) {
		unit.BoostDamage(DamageAmount);
		base.Activate(unit);
	}
}

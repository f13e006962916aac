/*
 * Life item: collecting it opens the item dialog with itself; Activate raises the unit's max and
 * current life by LifeAmount, then Item.Activate destroys it.
 */
using UnityEngine;

public class ItemLife : Item {
	public int LifeAmount;

	// Use this for initialization
	public void Start () {
		Name = "Life Medallion";
		Info = "Raises max Life by " + LifeAmount + ".";
		SpriteName = "item_life";
		FinishStart();
	}

	public override void Collect() {
		AudioSource.PlayClipAtPoint(PrefabManager.Instance.SoundPickItem, Camera.mainCamera.transform.position);
		Utility.SendEventWithData(Constants.EVENT_SHOW_ITEM_DIALOG, "item", this);
	}

	public override void Activate(Unit unit) {
		unit.BoostLife(LifeAmount);
		base.Activate(unit);
	}
}

using UnityEngine;

public class HealAll : Ability {
	private int Amount;

	// Use this for initialization
	void Start () {
		Name = "Healing Prayer";
		Info = "When attacking, you and all companions recover 1 Life";
	}

	/// <summary>
	/// Sends a fixed 1 rather than the Amount field, matching the Info text.
	/// </summary>
	public override void Activate(Unit target) {
		Utility.SendEventWithData(Constants.EVENT_HEAL_ALL, "amount", 1);
	}
	// Update is called once per frame
	void Update () {
	
	}
}

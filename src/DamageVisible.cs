/*
 * Fireblast ability whose activation only broadcasts a damage-visible event carrying Amount;
 * listeners of that event apply the damage.
 */
using UnityEngine;

public class DamageVisible : Ability {
	public int Amount;
	
	// Use this for initialization
	void Start () {
		Name = "Fireblast";
		Info = "On attack, deal " + Amount + " damage to every other visible enemy";
	}

	public override void Activate(Unit target) {
		Utility.SendEventWithData(Constants.EVENT_DAMAGE_VISIBLE, "amount", Amount);
	}
}

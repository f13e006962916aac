/*
 * Activation aims the payload's Taunt at this ability's owner, then adds the payload to the
 * target's status effects.
 */
using UnityEngine;

public class Defender : AbilityWithPayload {

	// Use this for initialization
	void Start () {
		Name = "Defender";
		Info = "On attack, taunt enemy, causing them to attack you instead of an ally next turn.";
	}

	public override void Activate(Unit target) {
		Payload.GetComponent<Taunt>().Target = this.Owner;
		target.ApplyStatusEffect(Payload);
	}

}

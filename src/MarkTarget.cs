/*
 * Song of Dischord ability: activation adds its payload to the target's status effects, which are
 * unique by name.
 */
using UnityEngine;

public class MarkTarget : AbilityWithPayload {
	// Use this for initialization
	void Start () {
		Name = "Song of Dischord";
		Info = "On attack, adds a debuff to the target that increases damage taken by 2.";
	}

	public override void Activate(Unit target) {
		target.ApplyStatusEffect(Payload);
	}
}

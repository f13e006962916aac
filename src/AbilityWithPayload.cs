using UnityEngine;

/// <summary>
/// Ability that carries a second Ability to hand to a target as a status effect.
/// </summary>
public class AbilityWithPayload : Ability {
	public Ability Payload;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

using UnityEngine;

/// <summary>
/// Status effect that adds ExtraDamage to every hit its holder takes in Unit.TakeDamage.
/// </summary>
public class TakeExtraDamage : Ability {
	public int ExtraDamage;

	// Use this for initialization
	void Start () {
	
	}

	public override int GetExtraDamageTaken ()
	{
		return ExtraDamage;
	}
}

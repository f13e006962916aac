/*
 * Shadowstrike ability that adds ExtraDamage to its owner's attack through GetExtraDamage, which
 * Unit.GetDamage sums in.
 */
using UnityEngine;

public class ExtraDamageIfOnlyVisible : Ability {
	public int ExtraDamage;

	// Use this for initialization
	void Start () {
		Name = "Shadowstrike";
		Info = "On attack, deal " + ExtraDamage + " if target is only the visible enemy.";
	}


	public override void Activate(Unit target) {
	}

	public override int GetExtraDamage ()
	{
		// Zero or one visible monster earns the bonus; two or more give none.
		if (GameManager.Instance.VisibleMonsters().Count < 2) {
			return ExtraDamage;
		}
		return 0;
	}
}

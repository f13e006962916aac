using UnityEngine;

public class Beserk : Ability {
	public int AmountHealed;

	// Use this for initialization
	void Start () {
		Name = "Blood Rage";
		Info = "On attack, if you deal the killing below, heal " + AmountHealed + " life";
	}

	/// <summary>
	/// Heals the owner by AmountHealed whenever the owner is told it landed a kill.
	/// </summary>
	public override void JustKilled(Unit unit) {
		Owner.Heal(AmountHealed);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

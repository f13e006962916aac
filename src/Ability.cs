using UnityEngine;

/// <summary>
/// Base for hero and monster abilities; subclasses override only the hooks they use, the rest
/// return zero, null or nothing.
/// </summary>
public class Ability : SuperBehavior {
	public string Name;
	public string Info;
	public int Charges;
	public Unit Owner;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public virtual void Activate(Unit target) {

	}

	public virtual int GetExtraDamage() {
		return 0;
	}

	public virtual int GetExtraDamageTaken() {
		return 0;
	}


	public virtual void JustKilled(Unit unit) {

	}

	public virtual Unit GetTargetOverride() {
		return null;
	}
}

using UnityEngine;

public class Taunt : Ability {
	public Unit Target;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Forces the holder to attack Target; null means no override.
	/// </summary>
	public override Unit GetTargetOverride()
	{
		return Target;
	}
}

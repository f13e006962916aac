using UnityEngine;

public class Hero : Unit {
	public string ClassName;
	public string Poem;
	public string SelectedSpriteName;

	// Use this for initialization
	void Start () {
		Init();
	}
	
	// Update is called once per frame
	void Update () {
		FinishUpdate();
	}

	/// <summary>
	/// Refills life and armor, but does not revive a dead hero or clear status effects.
	/// </summary>
	public void Reset () {
		CurrentLife = MaxLife;
		CurrentArmor = MaxArmor;
	}
}

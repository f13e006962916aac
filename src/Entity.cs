using UnityEngine;

public class Entity : SuperBehavior {
	// Use this for initialization
	void Start () {
	}

	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Hook run once when the tile holding this entity is first revealed.
	/// </summary>
	public virtual void OnRevealed() {

	}
}

/*
 * Base for collectibles: FinishStart hides the object until its tile's reveal calls OnRevealed,
 * which shows it and routes clicks to Collect; Activate destroys it after subclasses apply their
 * effects.
 */
using UnityEngine;

public class Item : Entity {
	public string Name;
	public string Info;
	public string SpriteName;

	// Use this for initialization
	void Start () {
		FinishStart();
	}

	public virtual void Activate(Unit unit) {
		Destroy(this.gameObject);
	}
	
	protected void FinishStart() {
		this.gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
	
	}

	public override void OnRevealed ()
	{
		gameObject.SetActive(true);
		this.gameObject.GetComponent<tk2dUIItem>().OnClickUIItem += (obj) => {
			Collect();
		};
	}

	public virtual void Collect() {
	}
}

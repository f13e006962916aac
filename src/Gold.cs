using UnityEngine;

public class Gold : Item {
	public int Amount;
	// Use this for initialization
	void Start () {
		// Hidden until revealed, either by its tile or by a monster dropping it.
		FinishStart();
		this.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Gold is collected on tap with no dialog; the listener receives both amount and this object
	/// before it is destroyed.
	/// </summary>
	public override void Collect() {
		AudioSource.PlayClipAtPoint(PrefabManager.Instance.SoundGold, Camera.main.transform.position);

		Utility.SendEventWithData(Constants.EVENT_GOLD_COLLECTED, "amount", Amount, "gold", this);
		Destroy(this.gameObject);
	}
}

using UnityEngine;

public class VictoryTreasure : Item {

	// Use this for initialization
	void Start () {
		FinishStart();
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Collecting ends the game at once, with no dialog.
	/// </summary>
	public override void Collect() {
		AudioSource.PlayClipAtPoint(PrefabManager.Instance.SoundGold, Camera.main.transform.position);

		Utility.SendEventWithData(Constants.EVENT_VICTORY_ACHIEVED);
		Destroy(this.gameObject);
	}
}

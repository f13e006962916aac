using UnityEngine;

public class Stairs : Entity {

	// Use this for initialization
	void Start () {
	
	}

	void GoDown () {
		Utility.SendEventWithData(Constants.EVENT_TAKE_STAIRS);
	}

	public override void OnRevealed ()
	{
		// Stairs take effect only after reveal, on a tap.
		this.gameObject.GetComponent<tk2dUIItem>().OnClickUIItem += (a) => {
			GoDown();
		};
	}

	// Update is called once per frame
	void Update () {
	
	}
}

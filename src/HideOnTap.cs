using UnityEngine;

/// <summary>
/// Deactivates its own object on the first tap. Nothing here reactivates it, so another script must
/// show it again.
/// </summary>
public class HideOnTap : tk2dUIItem {
	// Use this for initialization
	void Start () {
		OnClickUIItem += delegate(tk2dUIItem obj) {
			this.gameObject.SetActive(false);
			};
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

/*
 * Opens a fixed social-profile web page in the browser whenever this UI item is clicked.
 */
using UnityEngine;

public class GoToTwitter : tk2dUIItem {
	// Use this for initialization
	void Start () {
		OnClickUIItem += delegate(tk2dUIItem obj) {
			Application.OpenURL("https://twitter.com/examplestudio");
			};
	}
}

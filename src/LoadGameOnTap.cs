using UnityEngine;

/// <summary>
/// Needs a tk2dUIItem on the same object, or Start throws a null reference.
/// </summary>
public class LoadGameOnTap : MonoBehaviour {

	// Use this for initialization
	void Start () {
		this.gameObject.GetComponent<tk2dUIItem>().OnClickUIItem += delegate(tk2dUIItem obj) {
			// Loads the scene at build index 1.
			Application.LoadLevel(1);
			};
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

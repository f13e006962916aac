using UnityEngine;
using Holoville.HOTween;

public class SCT : SuperBehavior
{
	// This class is used for Scrolling Combat Text
	
	public string Message;
	
	// Use this for initialization
	void Start () {
		// Message must be set right after Instantiate, before Start runs on the next frame.
		this.gameObject.GetComponent<tk2dTextMesh>().text = Message;
		this.gameObject.GetComponent<tk2dTextMesh>().Commit();
		
		// A relative tween drifts the text up 50 units over one second, then the object destroys
		// itself.
		HOTween.To(this.gameObject.transform, 1.0f, new TweenParms()
			.Prop("position", new Vector3(0, 50, 0), true)
			.OnComplete(delegate() {
				Object.Destroy(this.gameObject);
			}));
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

/*
 * Base behaviour with helpers that place this object at another object's position plus an offset,
 * moved toward the camera by lowering z.
 */
using UnityEngine;

public class SuperBehavior : MonoBehaviour {
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void PutInFrontOf(SuperBehavior b) {
		PutInFrontOf(b, 1);
	}
	
	public void PutInFrontOf(SuperBehavior b, float z) {
		Vector3 pos = b.transform.position;
		this.transform.position = new Vector3(pos.x, pos.y, pos.z - z);
	}
	
	public void PutInFrontOf(SuperBehavior b, float x, float y) {
		PutInFrontOf(b, x, y, 1);
	}
	
	/// <summary>
	/// For example, with b at (10, 20, 0), calling PutInFrontOf(b, 40, 0, 5) places this object at
	/// (50, 20, −5).
	/// </summary>
	public void PutInFrontOf(SuperBehavior b, float x, float y, float z) {
		Vector3 pos = b.transform.position;
		this.transform.position = new Vector3(pos.x + x, pos.y + y, pos.z - z);
	}
	
	public void SetText(tk2dTextMesh text, string s) {
		text.text = s;
		text.Commit();
	}
}

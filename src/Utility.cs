/*
 * Static helpers used by the game: HOTween scale animations, posting NotificationCenter events
 * with up to five key–value pairs, playing clips at the camera, random rolls, and a delayed
 * callback driven by a tween.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class Utility {
	
	private static GameObject _go;
	
	public static void ZoomIn(GameObject o) {
		// Scale is forced to zero first, so the 0.3-second tween always grows from nothing to full
		// size.
		o.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		HOTween.To(o.transform, 0.3f, new TweenParms()
			.Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)));
	}
	
	public static void ZoomInWithSound(GameObject o) {
		AudioSource.PlayClipAtPoint(PrefabManager.Instance.SoundShowDialog, Camera.mainCamera.transform.position);
		ZoomIn(o);	
	}
	
	/// <summary>
	/// o shrinks, but parent is what gets deactivated once the tween completes.
	/// </summary>
	public static void ZoomOut(GameObject o, GameObject parent) {
		
		HOTween.To(o.transform, 0.3f, new TweenParms()
			.Prop("localScale", new Vector3(0.0f, 0.0f, 0.0f))
			.OnComplete(delegate(){
				parent.SetActive(false);
			})
		);
	}
	
	/// <summary>
	/// No data table is sent, so handlers that read n.data["..."] cannot be used with this
	/// overload.
	/// </summary>
	public static void SendEventWithData(string eventName) {
		NotificationCenter.DefaultCenter
			.PostNotification(null, eventName);
	}
	
	public static void SendEventWithData(string eventName, string key, object val) {
		Hashtable data = new Hashtable();
		// Hashtable.Add throws on a duplicate key, so the keys passed to the multi-key overloads
		// must all differ.
		data.Add(key, val);
		NotificationCenter.DefaultCenter
			.PostNotification(null, eventName, data);
	}
	
	public static void SendEventWithData(string eventName, string key1, object val1, string key2, object val2) {
		Hashtable data = new Hashtable();
		data.Add(key1, val1);
		data.Add(key2, val2);
		NotificationCenter.DefaultCenter
			.PostNotification(null, eventName, data);
	}
	
	public static void SendEventWithData(string eventName, string key1, object val1, string key2, object val2, string key3, object val3) {
		Hashtable data = new Hashtable();
		data.Add(key1, val1);
		data.Add(key2, val2);
		data.Add(key3, val3);
		NotificationCenter.DefaultCenter
			.PostNotification(null, eventName, data);
	}
	
	public static void SendEventWithData(string eventName, string key1, object val1, string key2, object val2, string key3, object val3, string key4, object val4) {
		Hashtable data = new Hashtable();
		data.Add(key1, val1);
		data.Add(key2, val2);
		data.Add(key3, val3);
		data.Add(key4, val4);
		NotificationCenter.DefaultCenter
			.PostNotification(null, eventName, data);
	}
	
	public static void SendEventWithData(string eventName, string key1, object val1, string key2, object val2, string key3, object val3, string key4, object val4, string key5, object val5) {
		Hashtable data = new Hashtable();
		data.Add(key1, val1);
		data.Add(key2, val2);
		data.Add(key3, val3);
		data.Add(key4, val4);
		data.Add(key5, val5);
		NotificationCenter.DefaultCenter
			.PostNotification(null, eventName, data);
	}
    
    public static tk2dSprite GetSprite(GameObject go) {
        return go.GetComponent<tk2dSprite> ();	
    }
		
	public static void TweenPop(GameObject o) {
		// Grows to 1.5 × 1.5 × 1.1 over 0.15 seconds, then snaps straight back to unit scale with
		// no tween.
		HOTween.To(o.transform, 0.15f, new TweenParms()
			.Prop("localScale", new Vector3(1.5f, 1.5f, 1.1f))
			.OnComplete(delegate(){
				o.transform.localScale = new Vector3(1f, 1f, 1f);
			})
		);		
	}
	
	public static void PlaySound(AudioClip clip) {
        AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position);
	}
	
	public static int Damage(int min, int max) {
		return Random.Range(min, min + max);
	}
	
	public static void WaitBeforeTweening(float amount, System.Action callback) {
		// A single hidden helper object is created on first use and reused for every later wait.
		if (_go == null) {
			_go = new GameObject();
			_go.name = "__ignore";
		}
		
		// A zero-length tween with Delay(amount) acts only as a timer. The callback runs when it
		// completes, and a null callback throws at that point.
		HOTween.To(_go.transform, 0.0f, new TweenParms()
			.Prop("position", new Vector3(0f, 0f, 0f))
			.Delay(amount)
			.OnComplete(delegate() {
				callback.Invoke();
			})
		);
	}
	
	public static int d20() {
		// The integer Random.Range excludes its upper bound, so this returns 1 through 20.
		return Random.Range(1, 21);
	}
}

/*
 * On reveal, keeps Monster's click handling, plays the dragon sound and broadcasts a flame event
 * carrying its fireballs and fireDamage.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dragon : Monster {
	public List<GameObject> Fireballs;
	public int fireDamage;

	public override void OnRevealed ()
	{
		base.OnRevealed ();
		Utility.PlaySound(PrefabManager.Instance.SoundDragon);
		Utility.SendEventWithData(Constants.EVENT_DRAGON_FLAME, "fireballs", Fireballs, "damage", fireDamage);
	}

}

/*
 * Holds the scene's prefab and audio clip references, assigned in the inspector, and exposes them
 * through a static Instance. Instance is set only in Start, so any use of PrefabManager.Instance
 * before that frame gets null.
 */
using UnityEngine;

public class PrefabManager : MonoBehaviour {
	
	public GameObject SmokePuff;
	public GameObject MonsterDragon;
	public GameObject HeroWarrior;
	public GameObject HeroCleric;
	public GameObject HeroMage;
	public GameObject HeroRogue;
	public GameObject Stairs;
	public GameObject DoodadSprite;
	public GameObject FloorTile;
	
	public AudioClip SoundSelectHero;
	public AudioClip SoundExplore;
	public AudioClip SoundPickMonster;
	public AudioClip SoundBattle;
	public AudioClip SoundGoDown;
	public AudioClip SoundGold;
	public AudioClip SoundVictory;
	public AudioClip SoundPickItem;
	public AudioClip SoundUseItem;
	public AudioClip SoundDismiss;
	public AudioClip SoundDefeat;
	public AudioClip MusicDungeon;
	public AudioClip SoundShowDialog;
	public AudioClip SoundClick;
	public AudioClip SoundDragon;
	
	public GameObject ArmorSCT;
	public GameObject LifeSCT;
	public GameObject GoldSCT;
	
	
	/// <summary>
	/// If several PrefabManager objects exist, the one whose Start runs last replaces the stored
	/// reference.
	/// </summary>
	protected static PrefabManager _instance;
	public static PrefabManager Instance {
		get { return _instance; }
	}
	
	// Use this for initialization
	void Start () {
		_instance = this;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

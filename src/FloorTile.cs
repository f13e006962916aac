/*
 * Controls one map tile: it starts hidden under Shadow, holds at most one occupant in
 * CurrentObject as set by AddObject, and on click broadcasts a tap when empty and then reveals
 * itself. The first reveal sends an event, plays sound and effects and calls the occupant's
 * OnRevealed. A unit-died notification clears CurrentObject so the tile reads as empty again.
 */
using UnityEngine;

public class FloorTile : SuperBehavior {
	public GameObject Shadow;
	public GameObject CurrentObject;
	public bool IsRevealed;

	// Use this for initialization
	void Start () {
		IsRevealed = false;
		this.gameObject.GetComponent<tk2dUIItem>().OnClickUIItem += HandleOnClickUIItem;
		NotificationCenter.DefaultCenter.AddObserver(this, Constants.EVENT_UNIT_DIED);

		// Integer Random.Range excludes the upper bound, so 0 keeps the default sprite and 1 or 2
		// pick the alternates.
		var randomInt = Random.Range(0, 3);
		if (randomInt == 1) {
			this.gameObject.GetComponent<tk2dSprite>().spriteId = this.gameObject.GetComponent<tk2dSprite>().GetSpriteIdByName("floor_tile1");
		} else if (randomInt == 2) {
			this.gameObject.GetComponent<tk2dSprite>().spriteId = this.gameObject.GetComponent<tk2dSprite>().GetSpriteIdByName("floor_tile2");
		}
	}

	void OnUnitDied(NotificationCenter.Notification n) {
		var unit = n.data["unit"] as Unit;
		// Only the tile holding the dead unit clears its reference.
		if (CurrentObject == unit.gameObject) {
			CurrentObject = null;
		}
	}

	void HandleOnClickUIItem (tk2dUIItem obj)
	{
		if (CurrentObject == null) {
			Utility.SendEventWithData(Constants.EVENT_TILE_TAPPED);
		}
		RevealTile();
	}

	void RevealTile() {
		// The guarded block runs once per tile; later calls only set the flag again and hide the
		// shadow.
		if (!IsRevealed) {
			Utility.SendEventWithData(Constants.EVENT_TILE_REVEALED);
			AudioSource.PlayClipAtPoint(PrefabManager.Instance.SoundExplore, Camera.main.transform.position);

			// VFX - Spawn Smoke Puff
			GameObject smokePuff = Instantiate(PrefabManager.Instance.SmokePuff) as GameObject;
			smokePuff.transform.parent = this.gameObject.transform;
			Vector3 pos = this.gameObject.transform.position;
			smokePuff.transform.position = new Vector3(pos.x + 40, pos.y + 40, -1);

			// VFX - Spawn Clink Gold SCT
			SCT sct = (Instantiate(PrefabManager.Instance.GoldSCT) as GameObject).GetComponent<SCT>();
			sct.Message = "-4";
			sct.PutInFrontOf(this, 40, 40, 15);

			// Entity.OnRevealed lets items, monsters and stairs show themselves or hook their
			// click handlers.
			if (CurrentObject != null) {
				CurrentObject.GetComponent<Entity>().OnRevealed();
			}
		}
		IsRevealed = true;
		Shadow.SetActive(false);
	}

	public void AddDoodad(string spriteName) {
		GameObject doodad = Instantiate(PrefabManager.Instance.DoodadSprite) as GameObject;
		tk2dSprite doodadSprite = doodad.GetComponent<tk2dSprite>();
		doodadSprite.spriteId = doodadSprite.GetSpriteIdByName(spriteName);
		doodad.GetComponent<SuperBehavior>().PutInFrontOf(this);
		doodad.transform.parent = this.gameObject.transform;
	}

	public void AddObject(GameObject o) {
		o.GetComponent<SuperBehavior>().PutInFrontOf(this);
		o.transform.parent = this.gameObject.transform;
		CurrentObject = o;
	}
	
	// Update is called once per frame
	void Update () {
	}
}

/*
 * Displays one unit's damage, life and armor values and reacts to unit events. Every handler first
 * checks the event's "unit" entry against CurrentUnit by reference and ignores other units. Heal
 * and damage events spawn floating text prefabs near the portrait, battle previews tint the
 * sprite, and a death event hides the whole portrait. SelectUnit sets the unit and sprite. Until
 * then, UpdateUI does nothing.
 */
using UnityEngine;

public class Portrait : SuperBehavior
{
	public tk2dTextMesh DamageText;
	public tk2dTextMesh LifeText;
	public tk2dTextMesh ArmorText;
	public tk2dSprite UnitSprite;
	
	public Unit CurrentUnit;
	
	// Use this for initialization
	void Start () {
		FinishStart();
	}

	protected virtual void FinishStart() {	
		UpdateUI();
		NotificationCenter.DefaultCenter.AddObserver(this,
	    	Constants.EVENT_UNIT_DIED);
		NotificationCenter.DefaultCenter.AddObserver(this,
	    	Constants.EVENT_UNIT_DAMAGED);
	     NotificationCenter.DefaultCenter.AddObserver(this,
	    	Constants.EVENT_UNIT_HEALED);
	     NotificationCenter.DefaultCenter.AddObserver(this,
	    	Constants.EVENT_PREVIEW_BATTLE);
	}
		
	protected void OnUnitHealed(NotificationCenter.Notification n) {
		
		Unit _u = n.data["unit"] as Unit;
		if (_u != CurrentUnit) {
			return;
		}
		
		// The "amount" entry must be a boxed int. If it is missing or of another type, the cast
		// yields null and .Value throws.
		int _amt = (n.data["amount"] as int?).Value;
		GameObject _go = Object.Instantiate(PrefabManager.Instance.LifeSCT) as GameObject;
		SCT _sct = _go.GetComponent<SCT>();
		_sct.Message = "+" + _amt;
		
		// Offsets are x +40, y 0, and z −5, which moves the text 5 units toward the camera.
		_sct.PutInFrontOf(this, 40, 0, 5);
	}
	
	protected void OnPreviewBattle(NotificationCenter.Notification n) {
		
		Unit _u = n.data["unit"] as Unit;
		if (_u != CurrentUnit) {
			return;
		}
		
		int _amt = (n.data["amount"] as int?).Value;
		
		// The tint stays until the next preview event for this unit, because other handlers do not
		// reset the color.
		if (!_u.CanSurviveAttack(_amt)) {
			UnitSprite.color = new Color(1.0f, 0.0f, 0.0f, 1.0f);		
		}
		else {
			UnitSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);		
		}
	}
	
	protected void OnUnitDamaged(NotificationCenter.Notification n) {
		
		Unit _u = n.data["unit"] as Unit;
		if (_u != CurrentUnit) {
			return;
		}
		
		// get the amount and find out if the damage was to armor or life
		int _amt = (n.data["amount"] as int?).Value;
		string _type = n.data["type"] as string;
		GameObject _p = PrefabManager.Instance.LifeSCT;
		float _y = 30;
		// Armor damage uses the armor prefab and sits higher (y 80), while anything else uses the
		// life prefab at y 30.
		if (_type.Equals(Constants.DAMAGE_TYPE_ARMOR)) {
			_p = PrefabManager.Instance.ArmorSCT;
			_y = 80;
		}
		
		// create the amount of damage (or life) and put it in the proper position
		GameObject _go = Object.Instantiate(_p) as GameObject;
		SCT _sct = _go.GetComponent<SCT>();
		// Negates the amount for display, so an amount of 3 shows as "-3".
		_sct.Message = (-1 * _amt) + "";
		_sct.PutInFrontOf(this, 90, _y, 15);
		
		// Parenting keeps the text moving with the portrait until it destroys itself.
		_go.transform.parent = this.gameObject.transform;
		
		UpdateUI();
	}
	
	protected void OnUnitDied(NotificationCenter.Notification n) {
		Unit _u = n.data["unit"] as Unit;
		
		if (_u == CurrentUnit) {
			// hide this unit's portrait!
			this.gameObject.SetActive(false);	
		}
	}

	public virtual void SelectUnit(Unit unit) {
		CurrentUnit = unit;
		// UnitSprite must already be assigned, or this throws before the stats are refreshed.
		UnitSprite.spriteId = UnitSprite.GetSpriteIdByName(CurrentUnit.SpriteName);
		UpdateUI();
	}
	
	public virtual void UpdateUI() {
		
		// Only DamageText is checked, so LifeText and ArmorText are assumed to be assigned along
		// with it.
		if (DamageText == null || CurrentUnit == null) {
			return;	
		}
		
		DamageText.text = CurrentUnit.GetDamage() + "";
		LifeText.text = CurrentUnit.CurrentLife + "";
		ArmorText.text = CurrentUnit.CurrentArmor + "";
		
		DamageText.Commit();
		LifeText.Commit();
		ArmorText.Commit();
	}
	
	// Update is called once per frame
	void Update () {
	}
}

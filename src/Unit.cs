/*
 * Shared unit state and combat rules: Init fills life and armor and creates an owned ability
 * instance, damage passes through armor before life with status-effect bonuses added, and
 * FinishUpdate, called each frame by subclasses, runs the death sequence over three frames.
 * Changes are reported through broadcast events.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Unit : Entity {
	public string Name;
	public string SpriteName;
	public string SpriteAnimationName;
	public int    Level;
	public int    MaxLife;
	public int    MaxArmor;
	public int    BaseDamage;
	public int    CurrentArmor;
	public int    CurrentLife;
	public bool   _finishedInitializing;
	public bool   IsAlive;
	public bool	  MarkedForDeletion;
	public GameObject AbilityPrefab;
	public Ability CurrentAbility;
	public List<Ability> StatusEffects;

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Status effects are unique by Name: applying an effect whose name is already present does
	/// nothing.
	/// </summary>
	public void ApplyStatusEffect(Ability ability) {
		lock(StatusEffects) {
			if (StatusEffects.Where (o => o.Name.Equals(ability.Name)).ToList().Count == 0) {
				StatusEffects.Add(ability);
			}
		}
	}
	
	public string AbilityInfo() {
		if (CurrentAbility != null) {
			return CurrentAbility.Name.ToUpper() + ": " + CurrentAbility.Info;
		}
		return "ERROR NO ABILITY";
	}

	protected void Init() {
		_finishedInitializing = false;
		CurrentLife = MaxLife;
		CurrentArmor = MaxArmor;
		IsAlive = true;
		if (AbilityPrefab != null) {
			// Each unit gets its own instance of the prefab, parented under it and told its owner
			// so abilities such as Blood Rage can heal it.
			CurrentAbility = (Instantiate(AbilityPrefab) as GameObject).GetComponent<Ability>();
			CurrentAbility.gameObject.transform.parent = this.gameObject.transform;
			CurrentAbility.Owner = this;
		}
	}

	public void BoostArmor(int amount) {
		MaxArmor    += amount;
		CurrentArmor += amount;
		Utility.SendEventWithData(Constants.EVENT_UNIT_UPDATED, "unit", this);
	}
	
	public void BoostLife(int amount) {
		MaxLife    += amount;
		CurrentLife += amount;
		Utility.SendEventWithData(Constants.EVENT_UNIT_UPDATED, "unit", this);
	}

	public void BoostDamage(int amount) {
		BaseDamage += amount;
		Utility.SendEventWithData(Constants.EVENT_UNIT_UPDATED, "unit", this);
	}

	public Unit GetTargetOverride() {
		foreach (Ability ability in StatusEffects) {
			// Unity's object truth test skips effects whose override is null or destroyed; the
			// first live target wins.
			if (ability.GetTargetOverride()) {
				return ability.GetTargetOverride();
			}
		}
		return null;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void UseAbility(Unit target) {
		if (CurrentAbility != null) {
			CurrentAbility.Activate(target);
		}
	}

	protected virtual void LastWords() {

	}

	/// <summary>
	/// Death takes three frames: frame N sees life at or below zero and broadcasts the death, frame
	/// N+1 runs LastWords and marks the unit, frame N+2 destroys it.
	/// </summary>
	protected void FinishUpdate () {
		if (MarkedForDeletion) {
			Destroy (this.gameObject);
			return;
		}
		
		if (!IsAlive) {
			LastWords();
			MarkedForDeletion = true;
		}
		
		// The first update announces the unit once so listeners pick up its initial stats.
		if (!_finishedInitializing) { 
			_finishedInitializing = true;
			Utility.SendEventWithData(Constants.EVENT_UNIT_UPDATED, "unit", this);
		}
		
		if (IsAlive && CurrentLife <= 0) {
			IsAlive = false;
			Utility.SendEventWithData(Constants.EVENT_UNIT_DIED, "unit", this);
		}
	}

	public void JustKilled(Unit unit) {
		CurrentAbility.JustKilled(unit);
	}
	
	/// <summary>
	/// Mirrors TakeDamage on copies, without status-effect bonuses: armor 3, life 4, amount 7
	/// leaves an overflow of 4, life 0, so false.
	/// </summary>
	public bool CanSurviveAttack (int amount) {
		int tempArmor = CurrentArmor;
		int tempLife = CurrentLife;
		
		tempArmor -= amount;
		int remainder = 0;
		if (tempArmor < 0) {
			remainder = Mathf.Abs(tempArmor);
			tempArmor = 0;
		}
		if (remainder > 0) {
			tempLife -= remainder;
		}
		
		if (tempLife <= 0) {
			return false;
		}
		return true;
	}
	
	public void Heal(int amount) {
		// The reported amount is the capped gain: life 8 of 10 healed by 5 reports 2 and ends at
		// 10.
		var amountHealed = Mathf.Min(amount, MaxLife - CurrentLife);
		CurrentLife += amount;
		if (CurrentLife > MaxLife) {
			CurrentLife = MaxLife;
		}
		if (amountHealed > 0) {
			Utility.SendEventWithData(Constants.EVENT_UNIT_HEALED, "unit", this, "amount", amountHealed);
		}
		Utility.SendEventWithData(Constants.EVENT_UNIT_UPDATED, "unit", this);
	}
	
	public void TakeDamage (int amount) {
		// Status effects
		var extraDamage = 0;
		foreach (Ability ability in StatusEffects) {
			extraDamage += ability.GetExtraDamageTaken();
		}
		// Example: armor 3, life 10, an attack of 5 plus a +2 mark makes 7; armor drops to 0, the
		// overflow of 4 takes life to 6, and events report 4 life and 3 armor.
		amount += extraDamage;

		var tempArmor = CurrentArmor;
		var tempLife = CurrentLife;
		
		CurrentArmor -= amount;
		int remainder = 0;
		if (CurrentArmor < 0) {
			remainder = Mathf.Abs(CurrentArmor);
			CurrentArmor = 0;
		}
		if (remainder > 0) {
			CurrentLife -= remainder;
		}
		
		var change = tempLife - CurrentLife;
		var changeArmor = tempArmor - CurrentArmor;
		if (change > 0) {
			Utility.SendEventWithData(Constants.EVENT_UNIT_DAMAGED, "unit", this, "amount", change, "type", Constants.DAMAGE_TYPE_LIFE);
		}
		if (changeArmor > 0) {
			Utility.SendEventWithData(Constants.EVENT_UNIT_DAMAGED, "unit", this, "amount", changeArmor, "type", Constants.DAMAGE_TYPE_ARMOR);
		}
	}
	
	public int GetDamage () {
		var damage = BaseDamage;
		if (CurrentAbility != null) {
			// Only the unit's own ability adds outgoing damage; status effects change only damage
			// taken.
			damage += CurrentAbility.GetExtraDamage();
		}

		return damage;
	}
}

/*
 * Portrait for a hero that toggles its own selection when its sprite is clicked and posts a
 * hero-selected or hero-deselected event carrying the hero. It also observes hero-selected events
 * and drops its own selection when a different hero is chosen. The selected state shows the sprite
 * at full brightness, and the unselected state dims it.
 */
using UnityEngine;

public class HeroPortrait : Portrait
{
    public Hero Hero;
    public bool IsSelected = false;
		
	// Use this for initialization
	void Start () {
		FinishStart();
	}
	
	protected override void FinishStart() {
		base.FinishStart();
		
		// GetComponent returns null if the sprite has no tk2dUIItem, and subscribing on null
		// throws here.
		UnitSprite.gameObject.GetComponent<tk2dUIItem>().OnClickUIItem += this.HandleOnClickUIItem;
		
		// add an observer as well
		NotificationCenter.DefaultCenter
            .AddObserver(this, Constants.EVENT_HERO_SELECTED);
	}
	
	void OnHeroSelected(NotificationCenter.Notification n) {
		Hero _h = n.data["hero"] as Hero;
		// This is a reference comparison, so the portrait whose own click posted the event keeps
		// its selection.
		if (_h != Hero) {
			Deselect();
		}
	}
	
	public void Deselect() {
		IsSelected = false;
		UpdateUI();
	}
	
	public override void SelectUnit(Unit unit) {
		base.SelectUnit(unit);
		
		Hero = unit as Hero;
		UpdateUI();
	}
		
	public override void UpdateUI() {
		base.UpdateUI();
		if (UnitSprite == null || Hero == null) {
			return;
		}
		
		if (IsSelected) {
			UnitSprite.spriteId = UnitSprite.GetSpriteIdByName(Hero.SelectedSpriteName);
			UnitSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		} else {
			// Halving the RGB values while keeping alpha at 1 dims the sprite without making it
			// transparent.
			UnitSprite.color = new Color(.5f, .5f, .5f, 1.0f);
			UnitSprite.spriteId = UnitSprite.GetSpriteIdByName(Hero.SelectedSpriteName);
		}
	}
	
	void HandleOnClickUIItem (tk2dUIItem obj)
	{ 
		// The flag is flipped before the event is sent, so observers reacting to the event already
		// see the new state.
		IsSelected = !IsSelected;
		UpdateUI();
		if (IsSelected) {
			Utility.SendEventWithData(Constants.EVENT_HERO_SELECTED, "hero", Hero);
		} else {
			Utility.SendEventWithData(Constants.EVENT_SELECTED_HERO_DESELECTED, "hero", Hero);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}

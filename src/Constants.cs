/*
 * Shared constant values used across the game: numeric state codes spaced in steps of ten,
 * damage-type tags, item name strings, and event names posted and observed through
 * NotificationCenter.
 */
using UnityEngine;

public class Constants {
	
	public static readonly int STATE_DEFAULT = 0;
	public static readonly int STATE_DEFEAT = 10;
	public static readonly int STATE_VICTORY = 20;
	public static readonly int STATE_ANIMATING_BATTLE = 30;
	
	/// <summary>
	/// These tags are the "type" value of damage events; Portrait.OnUnitDamaged compares against
	/// the armor tag and treats any other value as life damage.
	/// </summary>
	public static readonly string DAMAGE_TYPE_ARMOR = "DT_ARMOR";
	public static readonly string DAMAGE_TYPE_LIFE = "DT_LIFE";
	
	public static readonly string ITEM_HEALING_POTION = "Healing Potion";
	public static readonly string ITEM_WEAPON = "Weapon";
	public static readonly string ITEM_ARMOR = "Armor";
	public static readonly string ITEM_LIFE = "Life";
	
	/// <summary>
	/// Event names are also the names of the handler methods on observers, for example
	/// OnHeroSelected in HeroPortrait and OnUnitDamaged in Portrait, so renaming one side alone
	/// breaks the pairing.
	/// </summary>
	public static readonly string EVENT_TAKE_STAIRS = "OnTakeStairs";
	public static readonly string EVENT_MONSTER_SELECTED = "OnMonsterSelected";
	public static readonly string EVENT_HERO_SELECTED = "OnHeroSelected";
	public static readonly string EVENT_SELECTED_HERO_DESELECTED= "OnSelectedHeroDeselected";
	public static readonly string EVENT_TILE_TAPPED = "OnTileTapped";
	public static readonly string EVENT_TILE_REVEALED= "OnTileRevealed";
	public static readonly string EVENT_UNIT_DAMAGED = "OnUnitDamaged";
	public static readonly string EVENT_UNIT_UPDATED = "OnUnitUpdated";
	public static readonly string EVENT_UNIT_DIED = "OnUnitDied";
	public static readonly string EVENT_GOLD_COLLECTED = "OnGoldCollected";
	public static readonly string EVENT_VICTORY_ACHIEVED= "OnVictoryAchieved";
	public static readonly string EVENT_PREVIEW_BATTLE= "OnPreviewBattle";
	public static readonly string EVENT_UNIT_HEALED= "OnUnitHealed";
	public static readonly string EVENT_SHOW_ITEM_DIALOG = "OnShowItemDialog";
	public static readonly string EVENT_HEAL_ALL = "OnHealAll";
	public static readonly string EVENT_DAMAGE_VISIBLE = "OnDamageVisible";
	public static readonly string EVENT_DRAGON_FLAME = "OnDragonFlame";
}

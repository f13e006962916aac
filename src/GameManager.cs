/*
 * Runs one dungeon run of a Unity tile game. Setup lays out a 6×6 grid of FloorTile objects, and
 * CreateFloor fills it with monsters, stairs, items and doodads chosen by CurrentDepth. Start
 * wires the UI buttons, draws a party of up to four heroes and subscribes to NotificationCenter
 * events, whose data dictionaries feed the handlers below. Shared fields hold the state: a
 * non-null CurrentMonster means combat, a non-null CurrentItem means an item waits for a hero
 * target, and CurrentState tells whether a blow is animating or the run is lost. Gold is spent on
 * each tile reveal and on town visits, and Update ends the run when gold or living heroes run out.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Holoville.HOTween;

public class GameManager : SuperBehavior 

{
	/// <summary>
	/// Rebuilt by Setup for every floor, holding 36 tiles in column-major order (index = column × 6
	/// + row).
	/// </summary>
	public List<FloorTile> Tiles;
	public Monster CurrentMonster;
	public Item CurrentItem;
	/// <summary>
	/// Grows by every gold amount collected, and on victory by 500 plus twice the gold left.
	/// </summary>
	public int Score;
	/// <summary>
	/// Compared against Constants.STATE_DEFAULT, STATE_ANIMATING_BATTLE and STATE_DEFEAT, and gates
	/// HandleFight and the defeat checks in Update.
	/// </summary>
	public int CurrentState;
	/// <summary>
	/// Starts at 150 in Start and is changed only through UpdateGold; at zero or below, Update
	/// calls ShowDefeat.
	/// </summary>
	public int Gold;
	/// <summary>
	/// The current party, at most four heroes drawn by GetNewHeroes; entry i is shown by
	/// HeroPortraits[i].
	/// </summary>
	public List<Hero> Heroes;
	/// <summary>
	/// Zero-based: it is displayed as CurrentDepth + 1, and depth 9 is the last floor (dragon, no
	/// stairs).
	/// </summary>
	public int CurrentDepth;
	/// <summary>
	/// The pool parties are drawn from; OnUnitDied removes dead heroes, so a town visit cannot draw
	/// them again.
	/// </summary>
	public List<Hero> AllHeroes;
	/// <summary>
	/// Every monster level CreateFloor asks for must have at least one prefab, or MonsterWithLevel
	/// indexes an empty list and throws.
	/// </summary>
	public List<GameObject> AllMonsterPrefabs;
	public List<GameObject> AllItemPrefabs;

	//Setup UI elements
	public Portrait EnemyPortrait;
	public tk2dTextMesh EnemyName;
	public tk2dTextMesh EnemyInfo;
	//combat screen stuff
	public GameObject CombatUI;
	public tk2dTextMesh CombatHeroAbilityInfoText;
	public tk2dTextMesh CombatHeroNameText;
	public HeroPortrait CombatHeroPortrait;
	public tk2dUIItem CombatCloseButton;
	public tk2dUIItem ShowPauseButton;
	//Defeat
	public GameObject DefeatScreen;
	public tk2dTextMesh DefeatText;
	public tk2dTextMesh DefeatScore;
	public tk2dUIItem DefeatContinue;
	//Victory
	public GameObject VictoryScreen;
	public tk2dTextMesh VictoryScore;
	public tk2dUIItem VictoryContinue;

	public GameObject UseItemScreen;
	public GameObject UseItemDialog;
	public tk2dSprite UseItemSprite;
	public tk2dTextMesh UseItemName;
	public tk2dTextMesh UseItemInfo;
	public GameObject CurrentFloorDialog;
	public tk2dTextMesh CurrentFloorText;
	//Hero Selection
	public GameObject HeroSelectionScreen;
	public tk2dTextMesh HeroNameText;
	public tk2dTextMesh HeroAbilityText;
	public tk2dTextMesh HeroPoem;
	public tk2dTextMesh HeroClassAndLevel;
	public tk2dSprite HeroPortraitSprite;
	public tk2dTextMesh HeroDamageValueText;
	public tk2dTextMesh HeroArmorValueText;
	public tk2dTextMesh HeroLifeValueText;
	public tk2dTextMesh PoemText;    
	//Pause Screen
	public GameObject PauseScreen;
	public GameObject PauseDialog;
	public tk2dUIItem ResumeButton;
	public tk2dUIItem ToggleMusicButton;
	public tk2dUIItem ForfeitButton;
	//Combat Screen
	public GameObject CombatScreen;       
	public GameObject CombatDialog;
	public tk2dSpriteAnimator CombatHeroSprite; //combat view of hero
	public tk2dTextMesh CombatHeroName;   
	public tk2dTextMesh CombatHeroInfo;
	public tk2dTextMesh CombatHeroArmor;
	public tk2dTextMesh CombatHeroLife;
	public tk2dTextMesh CombatHeroDamage;
	public tk2dSpriteAnimator CombatEnemySprite;  //combat view of enemy
	public tk2dTextMesh CombatEnemyName;
	public tk2dTextMesh CombatEnemyArmor;
	public tk2dTextMesh CombatEnemyLife;
	public tk2dTextMesh CombatEnemyDamage;
	public tk2dSprite CombatHeroDeathSkullSprite;
	public GameObject CombatHeroNearDeathSkull;
	public tk2dSprite CombatEnemyDeathSkullSprite;
	public GameObject CombatEnemyNearDeathSkull;
	public GameObject CombatHeroStats;
	public tk2dTextMesh CombatTapMesssage;
	//Intro
	public GameObject IntroTextBg;
	public GameObject IntroText;         
	//Low Gold
	public tk2dTextMesh LowGoldWarningText;
	
	//UI Elements
	public List<HeroPortrait> HeroPortraits;
	public tk2dTextMesh HeroCombatInfoText;
	public tk2dTextMesh GoldText;
	public tk2dUIItem FightButton;
	public tk2dTextMesh CurrentDepthText;
	public List<GameObject> DownArrows;
	public GameObject TownButton;
	
	//Data
	public Hero SelectedHero;
	/// <summary>
	/// Null until Start has run on this object.
	/// </summary>
	public static GameManager Instance {
		get {
			return _instance;
		} 
	}
	private static GameManager _instance;
	/// <summary>
	/// Sprite names that AddDoodadToRandomTile puts on twelve random tiles per floor.
	/// </summary>
	public static List<string> Doodads = new List<string>(new string[] {"doodad_blood1", "doodad_skulls1", "doodad_blood2"
	});
	
	//Animations
	private void ShowSelectHeroArrows(bool show = true) {

		// Each arrow prompts the player to pick a hero, so they are shown on entering combat and
		// hidden once a hero is picked.
		foreach (GameObject downarrow in DownArrows) {
			downarrow.SetActive(show);
		}
	}
	
	private void GetNewHeroes()
	{
		// Ordering by a fresh random key per element shuffles the pool; the first four after the
		// shuffle form the party.
		Heroes = new List<Hero>();
		AllHeroes = AllHeroes.OrderBy (x => UnityEngine.Random.Range(0, 999)).ToList<Hero>();

		for(int i =0 ; i < 4; i++) {
			// With fewer than four heroes left, the extra slots are skipped and their portraits
			// are left as they were.
			if (i >= AllHeroes.Count)
				continue;
			Heroes.Add(AllHeroes[i]);
			HeroPortraits[i].SelectUnit(Heroes[i]);
			HeroPortraits[i].gameObject.SetActive(true);
		}

	}

	private void DismissUseItemDialog() {
		// Cleared at once so IsChoosingItem turns false before the 0.3 s shrink tween finishes and
		// hides the screen.
		CurrentItem = null;
		HOTween.To(UseItemDialog.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0, 0, 0)).OnComplete(delegate() {
			UseItemScreen.SetActive(false);
		}));
		
	}

	private void ShowPause() {
		PauseScreen.SetActive(true);
		Utility.ZoomInWithSound(PauseDialog);
	}



	void Start () 
	{
		// Tapping the combat screen outside its dialog leaves combat, as the close button does.
		CombatScreen.GetComponent<tk2dUIItem>().OnClickUIItem += delegate(tk2dUIItem obj) {
			ExitCombat();	
		};
		// Defeat and victory both reload scene 0 rather than resetting fields in place.
		DefeatContinue.OnClickUIItem += delegate(tk2dUIItem obj) {
			Application.LoadLevel(0);
		};
		VictoryContinue.OnClickUIItem += delegate(tk2dUIItem obj) {
			Application.LoadLevel(0);	
		};
		ShowPauseButton.OnUpUIItem += delegate(tk2dUIItem obj) {
			ShowPause();
		};
		ForfeitButton.OnUpUIItem += delegate(tk2dUIItem obj) {
			Utility.PlaySound(PrefabManager.Instance.SoundClick);
			PauseScreen.SetActive(false);
			ShowDefeat();
		};
		ResumeButton.OnUpUIItem += delegate(tk2dUIItem obj) {
			Utility.PlaySound(PrefabManager.Instance.SoundClick);
			Utility.ZoomOut(PauseDialog, PauseScreen);
		};
		ToggleMusicButton.OnUpUIItem += delegate(tk2dUIItem obj) {
			Utility.PlaySound(PrefabManager.Instance.SoundClick);
			// Music is the AudioSource on this same GameObject, so the toggle just stops or
			// restarts it.
			if (gameObject.GetComponent<AudioSource>().isPlaying) {
				gameObject.GetComponent<AudioSource>().Stop();
			} else {
				gameObject.GetComponent<AudioSource>().Play();
			}
		};
		
		Score = 0;
		CurrentState = Constants.STATE_DEFAULT;
		IntroTextBg.SetActive(true);
		IntroTextBg.GetComponent<tk2dUIItem>().OnClickUIItem += delegate(tk2dUIItem obj) {
			ShowCurrentFloorDialog();
		};
		
		// The intro text starts fully transparent and fades to opaque over 6 s.
		IntroText.GetComponent<tk2dTextMesh>().color = new Color(1,1,1,0);
		HOTween.To(IntroText.GetComponent<tk2dTextMesh>(), 6.0f, new TweenParms().Prop("color", new Color(1,1,1,1)));
		
		_instance = this;
		UseItemScreen.GetComponent<tk2dUIItem>().OnClickUIItem += delegate(tk2dUIItem obj) {
			DismissUseItemDialog();
		};
		
		
		// Shown one-based, so depth 0 reads "1".
		CurrentDepthText.text = (CurrentDepth + 1) + string.Empty;
		CurrentDepthText.Commit();
		
		CombatCloseButton.OnUpUIItem += delegate(tk2dUIItem obj) {
			ExitCombat();	
		};

		this.Gold = 150;
		GetNewHeroes();
		// With nothing selected yet, ExitCombat just puts the combat UI into its hidden, empty
		// state.
		ExitCombat();
		// A zero spend leaves Gold at 150 but paints the gold text and sets the low-gold warning
		// state.
		UpdateGold(0);
		// Setup must run before CreateFloor, which places objects into the Tiles list that Setup
		// builds.
		Setup ();
		CreateFloor ();
		
		TownButton.gameObject.GetComponent<tk2dUIItem>().OnClickUIItem += HandleOnTown;
		// Each event below is handled by the matching On... method of this class.
		NotificationCenter.DefaultCenter.AddObserver(this, Constants.EVENT_TAKE_STAIRS);
		NotificationCenter.DefaultCenter.AddObserver(this, Constants.EVENT_MONSTER_SELECTED);
		NotificationCenter.DefaultCenter.AddObserver(this, Constants.EVENT_HERO_SELECTED);
		NotificationCenter.DefaultCenter.AddObserver(this, Constants.EVENT_SELECTED_HERO_DESELECTED);
		NotificationCenter.DefaultCenter.AddObserver(this, Constants.EVENT_TILE_TAPPED);
		NotificationCenter.DefaultCenter.AddObserver(this, Constants.EVENT_TILE_REVEALED);
		NotificationCenter.DefaultCenter.AddObserver(this, Constants.EVENT_UNIT_DAMAGED);
		NotificationCenter.DefaultCenter.AddObserver(this, Constants.EVENT_UNIT_UPDATED);
		NotificationCenter.DefaultCenter.AddObserver(this, Constants.EVENT_UNIT_DIED);
		NotificationCenter.DefaultCenter.AddObserver(this, Constants.EVENT_GOLD_COLLECTED);
		NotificationCenter.DefaultCenter.AddObserver(this, Constants.EVENT_VICTORY_ACHIEVED);
		NotificationCenter.DefaultCenter.AddObserver(this, Constants.EVENT_SHOW_ITEM_DIALOG);
		NotificationCenter.DefaultCenter.AddObserver(this, Constants.EVENT_HEAL_ALL);
		NotificationCenter.DefaultCenter.AddObserver(this, Constants.EVENT_DAMAGE_VISIBLE);
		NotificationCenter.DefaultCenter.AddObserver(this, Constants.EVENT_DRAGON_FLAME);
		
		FightButton.gameObject.GetComponent<tk2dUIItem>().OnClickUIItem += HandleFight;
	}
	
	/// <summary>
	/// One fireball flies at each party hero, one pair per portrait. Each fireball hits its hero
	/// after a 0.8 s delay plus 0.75 s flight.
	/// </summary>
	private void OnDragonFlame(NotificationCenter.Notification n) {
		// The fireballs list is indexed by hero, so it needs at least Heroes.Count entries; a
		// missing or non-int "damage" makes .Value throw.
		List<GameObject> fireballs = n.data["fireballs"] as List<GameObject>;
		int damage = (n.data["damage"] as int?).Value;
		for (int i = 0 ; i < Heroes.Count ; i ++) {
			// The for-loop variable is shared by every iteration, so the completion callback
			// captures this per-iteration copy.
			int localI = i;
			Vector3 target = HeroPortraits[localI].gameObject.transform.position;
			
			// The fireball ends 50 units right of and above the portrait, one unit nearer the
			// camera, then damages that hero and is destroyed.
			HOTween.To(fireballs[i].transform, 0.75f, new TweenParms().Prop("position", new Vector3(target.x + 50, target.y + 50, target.z - 1)).Delay(0.8f).OnComplete(delegate() {
				Heroes[localI].TakeDamage(damage);
				Destroy(fireballs[localI]);
				Utility.PlaySound(PrefabManager.Instance.SoundBattle);
			}));
		}
	}
	
	private bool IsChoosingItem() {
		return CurrentItem != null;
	}
	
	private void OnShowItemDialog(NotificationCenter.Notification n) {
		// Setting CurrentItem makes the next hero tap apply this item, unless combat is open,
		// because OnHeroSelected checks InCombat first.
		CurrentItem = n.data["item"] as Item;
		
		// The dialog starts at zero scale and grows to full size over 0.3 s.
		UseItemDialog.transform.localScale = new Vector3(0,0,0);

		SetText(UseItemInfo, CurrentItem.Info);
		SetText(UseItemName, CurrentItem.Name);
		UseItemSprite.spriteId = UseItemSprite.GetSpriteIdByName(CurrentItem.SpriteName);
		UseItemScreen.SetActive(true);
		HOTween.To(UseItemDialog.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1,1,1)));
	}
	
	private void OnDamageVisible(NotificationCenter.Notification n) {
		int damageAmount = (n.data["amount"] as int?).Value;
		// The list is gathered before any damage is dealt, so every monster visible at the start
		// is hit once.
		List<Monster> visible = VisibleMonsters();
		foreach (Monster m in visible) {
			m.TakeDamage(damageAmount);
		}
	}
	
	public List<Monster> VisibleMonsters() {
		List<Monster> visible = new List<Monster>();
		foreach (FloorTile tile in Tiles) {
			// Counts only revealed tiles whose object carries a Monster component; stairs and
			// items are skipped.
			if (tile.IsRevealed && tile.CurrentObject != null && tile.CurrentObject.GetComponent<Monster>() != null) {
					visible.Add(tile.CurrentObject.GetComponent<Monster>());
			}
		}
		return visible;
	}
	
	private void OnHealAll(NotificationCenter.Notification n) {
		int amount = (n.data["amount"] as int?).Value;
		foreach (Hero hero in Heroes) {
			// A dead hero stays in the party list, but is not brought back to life.
			if (hero.IsAlive) {
				hero.Heal(amount);
			}
		}
	}
	
	private void OnVictoryAchieved(NotificationCenter.Notification n) {
		VictoryScreen.SetActive(true);
		Score += 500;
		// Example: 60 gold left adds 500 + 120 = 620 points.
		Score += 2 * Gold;
		SetText(VictoryScore, Score + string.Empty);
	}
	
	private void OnGoldCollected(NotificationCenter.Notification n) {
		int amount = (n.data["amount"] as int?).Value;
		Gold gold = n.data["gold"] as Gold;
		SCT goldSCT = ((GameObject)Instantiate(PrefabManager.Instance.GoldSCT)).GetComponent<SCT>();
		goldSCT.Message = "+" + amount;
		goldSCT.PutInFrontOf(gold, 40, 40, 15);
		// A negative spend raises Gold and also adds the amount to Score. Example: collecting 10
		// at 50 gold gives 60 gold and +10 score.
		UpdateGold(-1 * amount);
	}
	
	private void HandleOnTown (tk2dUIItem obj)
	{
		// Exactly 100 gold is refused, so a paid visit always leaves at least 1 gold and Update
		// does not call defeat right after.
		if (Gold <= 100) {
			AudioSource.PlayClipAtPoint(PrefabManager.Instance.SoundDefeat, Camera.mainCamera.transform.position);
			Utility.TweenPop(GoldText.gameObject);
			return;
		} 

		SCT goldSCT = ((GameObject)Instantiate(PrefabManager.Instance.GoldSCT)).GetComponent<SCT>();
		goldSCT.Message = "-100";
		goldSCT.PutInFrontOf(TownButton.GetComponent<SuperBehavior>(), 0, 0 , 15);
		AudioSource.PlayClipAtPoint(PrefabManager.Instance.SoundPickItem, Camera.mainCamera.transform.position);
		// Home positions are recorded before any tween starts, so each portrait flies to the town
		// button and back to where it began, 1 s each way.
		List<Vector3> positions = new List<Vector3>();
		foreach (HeroPortrait port in HeroPortraits) {
			positions.Add(port.transform.position);
		}
		int i = 0;
		foreach (HeroPortrait port in HeroPortraits) {
			int localI = i;
			HeroPortrait localPort = port;
			HOTween.To(port.gameObject.transform, 1.0f, new TweenParms().Prop("position", TownButton.gameObject.transform.position).OnComplete(delegate () {

				HOTween.To(localPort.gameObject.transform, 1.0f, new TweenParms().Prop("position", positions[localI]));
			}));
			i++;
		}
		UpdateGold(100);
		// Only heroes still in the pool are reset, since dead ones were removed in OnUnitDied, and
		// a new party is then drawn from them.
		foreach (Hero hero in AllHeroes) {
			hero.Reset();	
		}
		
		GetNewHeroes();
		
		// All portraits are hidden, then only those holding a living hero are shown again, so
		// empty slots stay hidden.
		foreach (HeroPortrait port in HeroPortraits) {
			port.gameObject.SetActive(false);
		}
		
		int j = 0;
		foreach (Hero hero in Heroes) {
			if (hero.IsAlive)
				HeroPortraits[j].gameObject.SetActive(true);
			
			j++;
		}
		
		
		
	}
	
	public void OnUnitUpdated(NotificationCenter.Notification n) {
		EnemyPortrait.UpdateUI();
		foreach (HeroPortrait port in HeroPortraits) {
			port.UpdateUI();
		}
	}

	public void OnSelectedHeroDeselected(NotificationCenter.Notification n) {
		HeroSelectionScreen.SetActive(false);
	}
	
	private void OnUnitDied(NotificationCenter.Notification n) {
		Unit unit = n.data["unit"] as Unit;
		// A dying monster plays the death animation, which exits combat when it ends.
		if (unit.GetComponent<Monster>() != null) {
			MonsterDied(unit as Monster);
		}

		if (unit.GetComponent<Hero>() != null) {
			// The hero leaves the pool but stays in Heroes, where Update still counts its zero
			// life.
			AllHeroes.Remove(unit as Hero);
		}

		// Losing the selected hero resets the hero half of the combat view to its "select a hero"
		// state while combat stays open.
		if (unit == SelectedHero) {
			SelectedHero = null;
			CombatHeroNameText.gameObject.SetActive(false);
			CombatHeroAbilityInfoText.gameObject.SetActive(false);
			CombatHeroStats.SetActive(false);
			CombatHeroSprite.gameObject.SetActive(false);
			SetText(CombatHeroName, "SELECT A HERO");
			SetText(CombatHeroInfo, "Select a hero below, then tap the enemy to attack.");
			SetText(CombatTapMesssage, "SELECT A HERO BELOW");
		}

		// Clearing this makes InCombat false at once, before the death animation has finished.
		if (unit == CurrentMonster) {
			CurrentMonster = null;
		}

	}
	
	private void MonsterDied(Monster monster) {
		CombatEnemyDeathSkullSprite.gameObject.SetActive(true);
		Vector3 skullPos = CombatEnemySprite.gameObject.transform.position;
		// The skull sits 30 units right of and above the enemy sprite, one unit nearer the camera.
		CombatEnemyDeathSkullSprite.transform.position = new Vector3(skullPos.x + 30, skullPos.y + 30, skullPos.z - 1);
		HOTween.To(CombatEnemyDeathSkullSprite.GetComponent<tk2dSprite>(), 1f, new TweenParms().Prop("color", new Color(1,1,1,0)));
		// The scale goes to an absolute (5,5,0) while the skull fades over 1 s; scale and color
		// are then restored so the next death starts from a normal skull.
		HOTween.To(CombatEnemyDeathSkullSprite.transform, 1.0f, new TweenParms().Prop("localScale", new Vector3(5, 5, 0), false).OnComplete(delegate() {
			ExitCombat();
			CombatEnemyDeathSkullSprite.gameObject.SetActive(false);
			CombatEnemyDeathSkullSprite.transform.localScale = new Vector3(1, 1, 1);
			CombatEnemyDeathSkullSprite.GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
		}));
		// The faded enemy sprite is set back to opaque by EnterCombat.
		HOTween.To(CombatEnemySprite.gameObject.GetComponent<tk2dSprite>(), 0.4f, new TweenParms().Prop("color", new Color(1,1,1,0)));

	}

	private void OnUnitDamaged(NotificationCenter.Notification n) {
		Unit unit = n.data["unit"] as Unit;
		string type = n.data["type"] as string;
		int amount = (n.data["amount"] as int?).Value;
		// Portraits refresh on every damage event, in combat or not.
		EnemyPortrait.UpdateUI();
		foreach (HeroPortrait port in HeroPortraits) {
			port.UpdateUI();
		}
		// Floating numbers and stat text appear only for the current monster or the selected hero;
		// damage to any other unit ends here.
		if (InCombat()) {
			SuperBehavior toApply = null;
			if (unit == CurrentMonster) {
				toApply = CombatEnemySprite.GetComponent<SuperBehavior>();
				SetText(CombatEnemyLife, CurrentMonster.CurrentLife + string.Empty);
				SetText(CombatEnemyDamage, CurrentMonster.GetDamage() + string.Empty);
				SetText(CombatEnemyArmor , CurrentMonster.CurrentArmor + string.Empty);
			} else if (unit == SelectedHero) {
				toApply = CombatHeroSprite.GetComponent<SuperBehavior>();
				SetText(CombatHeroDamage, SelectedHero.GetDamage() + string.Empty);
				SetText(CombatHeroArmor , SelectedHero.CurrentArmor + string.Empty);
				SetText(CombatHeroLife , SelectedHero.CurrentLife + string.Empty);
			} else {
				return;
			}
			ShowDamageSCT(type, toApply, amount);
			
		}
	}
	
	public void OnTileRevealed(NotificationCenter.Notification n) {
		// Every reveal costs 4 gold. Example: from 150 with no pickups, the 38th reveal leaves -2
		// and Update calls defeat.
		UpdateGold(4);
	}
	
	
	private void HandleFight (tk2dUIItem obj)
	{
		// A fight needs a hero, a monster and no blow already animating; otherwise the tap hint
		// pops to show what is missing.
		if (SelectedHero == null || CurrentState != Constants.STATE_DEFAULT || CurrentMonster == null) {
			Utility.TweenPop(CombatTapMesssage.gameObject);
			return;
		}
		
		StartBattle();
	}
	
	private void ShowDamageSCT(string damageType, SuperBehavior o, int amount) {
		GameObject SCTPrefab = PrefabManager.Instance.LifeSCT;
		float yOffset = 40;
		// Armor damage uses its own prefab and sits 80 units up instead of 40, so it does not
		// overlap a life number shown at the same time.
		if (damageType.Equals(Constants.DAMAGE_TYPE_ARMOR)) {
			SCTPrefab = PrefabManager.Instance.ArmorSCT;
			yOffset = 80;
		}
		SCT damageSCT = ((GameObject)Instantiate(SCTPrefab)).GetComponent<SCT>();
		// The amount is negated for display, so 5 damage reads "-5".
		damageSCT.Message = -1 * amount + string.Empty;
		damageSCT.PutInFrontOf(o, 20, yOffset, 15);
		damageSCT.transform.parent = gameObject.transform;
	}
	
	private void StartBattle() {
		// Until the final callback sets STATE_DEFAULT again, HandleFight refuses further fights.
		CurrentState = Constants.STATE_ANIMATING_BATTLE;
		AudioSource.PlayClipAtPoint(PrefabManager.Instance.SoundBattle, Camera.main.transform.position);
		CombatHeroNearDeathSkull.gameObject.SetActive(false);
		CombatEnemyNearDeathSkull.gameObject.SetActive(false);
		// Relative tweens: the hero lunges 40 units right in 0.3 s, and when it arrives it steps
		// back as the enemy lunges 40 left; damage is dealt after the enemy's 0.1 s return, about
		// 0.7 s in.
		HOTween.To(CombatHeroSprite.gameObject.transform, 0.3f, new TweenParms().Prop("position", new Vector3(40,0,0), true).OnComplete(delegate() {
			
			HOTween.To(CombatHeroSprite.gameObject.transform, 0.1f, new TweenParms().Prop("position", new Vector3(-40,0,0), true));
		
			AudioSource.PlayClipAtPoint(PrefabManager.Instance.SoundBattle, Camera.main.transform.position);
			HOTween.To(CombatEnemySprite.gameObject.transform, 0.3f, new TweenParms().Prop("position", new Vector3(-40,0,0), true).OnComplete(delegate() {
				HOTween.To(CombatEnemySprite.gameObject.transform, 0.1f, new TweenParms().Prop("position", new Vector3(40,0,0), true).OnComplete(delegate() {
					// Combat left while the blows were shown calls the exchange off.
					if (CurrentMonster == null || SelectedHero == null) {
						CurrentState = Constants.STATE_DEFAULT;
						return;
					}

					// A monster's target override redirects both its ability and its blow away
					// from the selected hero.
					Unit toDamage = SelectedHero;
					if (CurrentMonster.GetTargetOverride() != null) {
						toDamage = CurrentMonster.GetTargetOverride();
					}
					// Both abilities resolve before any damage, so GetDamage on either side
					// already reflects them.
					CurrentMonster.UseAbility(toDamage);
					SelectedHero.UseAbility(CurrentMonster);
					CurrentMonster.TakeDamage(SelectedHero.GetDamage());
					toDamage.TakeDamage(CurrentMonster.GetDamage());
					if (CurrentMonster.CurrentLife <= 0) {
						SelectedHero.JustKilled(CurrentMonster);
					}
					PreviewBattle();
					CurrentState = Constants.STATE_DEFAULT;
				}));
			}));
		}));

	}
	
	/// <summary>
	/// Linear search over the portraits; returns null when no portrait shows the hero.
	/// </summary>
	public HeroPortrait HeroPortraitForHero(Hero hero) {
		foreach (HeroPortrait port in HeroPortraits) {
			if (port.Hero == hero)
				return port;
		}
		return null;		
	}
	
	public void UpdateGold(int goldUsed) {
		// Positive values spend gold; negative ones add gold and count toward Score.
		if (goldUsed < 0) {
			Score += Mathf.Abs(goldUsed);
		}
		Gold -= goldUsed;
		GoldText.text = Gold + string.Empty;
		GoldText.Commit();
		Utility.TweenPop(GoldText.gameObject);
		// At 40 or less the gold text turns red and the warning shows. Example: 44 gold minus one
		// reveal gives 40, which triggers it.
		if (Gold <= 40) {
			LowGoldWarningText.gameObject.SetActive(true);
			GoldText.color = new Color(1,0,0,1);
		} else {
			LowGoldWarningText.gameObject.SetActive(false);
			GoldText.color = new Color(1,1,1,1);
		}
	}
	
	public void OnTileTapped(NotificationCenter.Notification n) {
		// Any tile tap closes combat and clears both the monster and the hero selection.
		ExitCombat();
	}
	
	public bool InCombat()
	{
		// CurrentMonster is the only marker of combat; ExitCombat and OnUnitDied clear it.
		return CurrentMonster != null;

	}
	
	private void OnHeroSelected(NotificationCenter.Notification n) {
		AudioSource.PlayClipAtPoint(PrefabManager.Instance.SoundSelectHero, Camera.main.transform.position);
		
		// The branches below take priority in order: open combat, then a pending item, then the
		// hero info screen.
		SelectedHero = n.data["hero"] as Hero;
		//Selecting a hero while monster is visible in combat mode should initiate combat mode
		if (InCombat()) {
			SetText(CombatHeroName, SelectedHero.Name.ToUpper());
			SetText(CombatHeroInfo, SelectedHero.AbilityInfo());
			SetText(CombatHeroDamage, SelectedHero.GetDamage() + string.Empty);
			SetText(CombatHeroArmor , SelectedHero.CurrentArmor + string.Empty);
			SetText(CombatHeroLife , SelectedHero.CurrentLife + string.Empty);
			CombatHeroStats.SetActive(true);
			
			CombatHeroSprite.gameObject.SetActive(true);
			CombatHeroSprite.Play(SelectedHero.SpriteAnimationName);
			SetText(CombatTapMesssage, "TAP ENEMY TO ATTACK");
			FightButton.gameObject.SetActive(true);
			ShowSelectHeroArrows(false);
			PreviewBattle();
		} else if (IsChoosingItem()) {
			// The item acts on the tapped hero and the pending choice is cleared, so the next tap
			// opens the info screen again.
			CurrentItem.Activate(SelectedHero);
			CurrentItem = null;
			AudioSource.PlayClipAtPoint(PrefabManager.Instance.SoundUseItem, Camera.mainCamera.transform.position);
			DismissUseItemDialog();
			//Deselect the portrait
			foreach (HeroPortrait port in HeroPortraits) {
				port.Deselect();
			}
			
		} else {
			HeroSelectionScreen.SetActive(true);
		
			SetText (HeroNameText, SelectedHero.Name);
			SetText (HeroAbilityText, SelectedHero.AbilityInfo());
			SetText (HeroClassAndLevel, SelectedHero.ClassName);
			SetText (HeroArmorValueText, SelectedHero.CurrentArmor + string.Empty);
			SetText (HeroDamageValueText, SelectedHero.GetDamage() + string.Empty);
			SetText (HeroLifeValueText, SelectedHero.CurrentLife + string.Empty);
			SetText (PoemText, SelectedHero.Poem);
			HeroPortraitSprite.spriteId = HeroPortraitSprite.GetSpriteIdByName(SelectedHero.SpriteName + "_selected");
		}
		// Keeps at most one portrait selected.
		foreach (HeroPortrait port in HeroPortraits) {
			if (port.Hero != SelectedHero) {
				port.Deselect();
			}
		}
	}
	
	private void PreviewBattle() {
		// Requires both SelectedHero and CurrentMonster to be set; there is nothing to preview
		// when either side is already dead.
		if (SelectedHero.CurrentLife <= 0 || CurrentMonster.CurrentLife <= 0)
			return;
		
		// One preview event per side, each carrying the damage that side would take from the
		// other.
		Utility.SendEventWithData(Constants.EVENT_PREVIEW_BATTLE, "unit", SelectedHero, "amount", CurrentMonster.GetDamage());
		Utility.SendEventWithData(Constants.EVENT_PREVIEW_BATTLE, "unit", CurrentMonster, "amount", SelectedHero.GetDamage());

		// A near-death skull appears over each side that would not survive the other's current
		// damage.
		if (SelectedHero.CanSurviveAttack(CurrentMonster.GetDamage())) {
			CombatHeroNearDeathSkull.gameObject.SetActive(false);
		} else {
			CombatHeroNearDeathSkull.gameObject.SetActive(true);
		}
		
		if (CurrentMonster.CanSurviveAttack(SelectedHero.GetDamage())) {
			CombatEnemyNearDeathSkull.gameObject.SetActive(false);
		} else {
			CombatEnemyNearDeathSkull.gameObject.SetActive(true);
		}
	}
	
	private void OnMonsterSelected(NotificationCenter.Notification n) {

		AudioSource.PlayClipAtPoint(PrefabManager.Instance.SoundPickMonster, Camera.main.transform.position);
		
		// Set before EnterCombat, which reads the monster's name, stats and animation.
		CurrentMonster = n.data["monster"] as Monster;
		EnterCombat();
		EnemyPortrait.SelectUnit(CurrentMonster);
		EnemyName.text = CurrentMonster.Name;
		EnemyName.Commit();
		
	}
	
	private void EnterCombat() {
		foreach (HeroPortrait port in HeroPortraits){
			port.Deselect();
		}
		
		// The town button stays hidden for the whole fight and comes back in ExitCombat.
		TownButton.SetActive(false);
		CombatScreen.SetActive(true);
		CombatHeroStats.SetActive(false);
		CombatHeroSprite.gameObject.SetActive(false);
		SetText(CombatHeroName, "SELECT A HERO");
		SetText(CombatHeroInfo, "Select a hero below, then tap the enemy to attack.");
		SetText(CombatEnemyName, CurrentMonster.Name.ToUpper());
		SetText(CombatEnemyLife, CurrentMonster.CurrentLife + string.Empty);
		SetText(CombatEnemyDamage, CurrentMonster.GetDamage() + string.Empty);
		SetText(CombatEnemyArmor , CurrentMonster.CurrentArmor + string.Empty);
		CombatHeroNearDeathSkull.gameObject.SetActive(false);
		CombatHeroDeathSkullSprite.gameObject.SetActive(false);
		CombatEnemyDeathSkullSprite.gameObject.SetActive(false);
		CombatEnemyNearDeathSkull.gameObject.SetActive(false);
		// Restores full opacity, since MonsterDied fades the enemy sprite out.
		CombatEnemySprite.GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
		CombatEnemySprite.Play(CurrentMonster.SpriteAnimationName);		
		SetText(CombatTapMesssage, "SELECT A HERO BELOW");
		
		Utility.ZoomIn(CombatDialog);
		ShowSelectHeroArrows(true);
		//Everyone defaults to deselect in case they were selected at the town or map screen
		foreach (HeroPortrait port in HeroPortraits){
			port.Deselect();
		}

	}
	
	/// <summary>
	/// Closes combat from defeat, tile taps, the close button, a monster's death animation and
	/// Start; it clears both the monster and the hero selection.
	/// </summary>
	private void ExitCombat() {
		GoldText.gameObject.SetActive(true);
		EnemyPortrait.gameObject.SetActive(false);
		EnemyName.gameObject.SetActive(false);
		EnemyInfo.gameObject.SetActive(false);
		HeroCombatInfoText.gameObject.SetActive(false);
		TownButton.SetActive(true);
		CombatUI.SetActive(false);
		Utility.ZoomOut(CombatDialog, CombatScreen);
		ShowSelectHeroArrows(false);
		CurrentMonster = null;
		SelectedHero = null;
		foreach (HeroPortrait port in HeroPortraits){
			port.Deselect();
		}
	}
	
	private void OnTakeStairs() {
		AudioSource.PlayClipAtPoint(PrefabManager.Instance.SoundGoDown, Camera.main.transform.position);
		
		foreach (FloorTile tile in Tiles) {
			// The old floor's tiles are destroyed before Setup builds a new list for the next
			// depth.
			Destroy(tile.gameObject);
		}
		CurrentDepth++;
		CurrentDepthText.text = (CurrentDepth + 1) + string.Empty;
		CurrentDepthText.Commit();
		Setup();
		CreateFloor();
		ShowCurrentFloorDialog();
	}
	
	private void ShowCurrentFloorDialog() {
		CurrentFloorDialog.transform.localScale = Vector3.zero;
		CurrentFloorDialog.SetActive(true);
		SetText(CurrentFloorText, "Floor " + (CurrentDepth + 1));
		// The banner grows in 0.3 s, holds 1.3 s, then shrinks in 0.3 s and hides.
		HOTween.To(CurrentFloorDialog.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1,1,1)).OnComplete(delegate() {
			HOTween.To(CurrentFloorDialog.transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(0,0,0)).Delay(1.3f).OnComplete(delegate() {
				CurrentFloorDialog.SetActive(false);
			}));
		}));
	}
	
	private GameObject MonsterWithLevel(int level) {
		// Picks uniformly among prefabs whose Monster.Level equals the level asked for, then
		// instantiates the pick.
		List<GameObject> monstersWithLevel = AllMonsterPrefabs.Where(o=>o.GetComponent<Monster>().Level == level).ToList<GameObject>();
		GameObject o = monstersWithLevel[UnityEngine.Random.Range(0, monstersWithLevel.Count)];
		return (GameObject)Instantiate(o);
	}
	
	private void CreateFloor() {
		//Add ten monsters per floor preferring player depth 
		int monstersAdded = 0;
		// Levels are depth + 1 plus an offset. Example at depth 5: one level 4, two level 5, two
		// level 7, one level 8, and the remaining four at level 6.
		int levelToUse = CurrentDepth - 2;
		if (levelToUse >= 0) {
			GameObject monster = MonsterWithLevel(levelToUse + 1);
			AddObjectToRandomTile(monster);
			monstersAdded++;
		}
		levelToUse = CurrentDepth - 1;
		if (levelToUse >= 0) {
			for (int i = 0 ; i < 2 ; i++) {
				GameObject monster = MonsterWithLevel(levelToUse + 1);
				AddObjectToRandomTile(monster);
				monstersAdded++;
			}
			
		} 
		
		levelToUse = CurrentDepth + 1;
		// Near the bottom the deeper groups drop out: at depth 9 this gives one level 8, two level
		// 9 and seven level 10.
		if (levelToUse < 10) {
			for (int i = 0 ; i < 2 ; i ++) {
				GameObject monster = MonsterWithLevel(levelToUse + 1);
				AddObjectToRandomTile(monster);
				monstersAdded++;
			}
		} 
		
		levelToUse = CurrentDepth + 2;
		if (levelToUse < 10) {
			GameObject monster = MonsterWithLevel(levelToUse + 1);
			AddObjectToRandomTile(monster);
			monstersAdded++;
		}
		levelToUse = CurrentDepth;
		// Fills up to ten with monsters at the floor's own level; at depth 0 that is seven level 1
		// beside two level 2 and one level 3.
		for (int i = 0 ; i < 10 - monstersAdded ;i++) {
			GameObject monster = MonsterWithLevel(levelToUse + 1);
			AddObjectToRandomTile(monster);
		}
		
		// Only depth 9 has no stairs; the dragon placed there comes on top of the ten monsters.
		if (CurrentDepth < 9) {
			GameObject stairs = (GameObject)Instantiate(PrefabManager.Instance.Stairs);
			AddObjectToRandomTile(stairs);
		}
		
		for (int i = 0 ; i < 2 ; i++) {
			GameObject item = (GameObject)Instantiate(AllItemPrefabs[UnityEngine.Random.Range(0, AllItemPrefabs.Count)]);
			AddObjectToRandomTile(item);
		}
		
		for (int i = 0 ; i < 12 ; i ++) {
			AddDoodadToRandomTile(Doodads[UnityEngine.Random.Range(0, Doodads.Count)]);
		}
		
		if (CurrentDepth == 9) {
			GameObject dragon = (GameObject)Instantiate(PrefabManager.Instance.MonsterDragon);
			AddObjectToRandomTile(dragon);
		}
	}
	
	private void AddObjectToRandomTile(GameObject o) {
		FloorTile tile = null;
		// Retries random cells until one has no object, so at least one tile must be free or the
		// loop never ends.
		while (tile == null || (tile != null && tile.CurrentObject != null)) {
			int rand1 = UnityEngine.Random.Range(0, 6);
			int rand2 = UnityEngine.Random.Range(0, 6);
			// Both random values lie in 0–5, so the index covers all 36 entries of Tiles.
			tile = Tiles[rand1 + rand2 * 6];
		}
		tile.AddObject(o);
	}
	
	private void AddDoodadToRandomTile(string spriteName) {
		FloorTile tile = null;
		while (tile == null || (tile != null && tile.CurrentObject != null)) {
			int rand1 = UnityEngine.Random.Range(0, 6);
			int rand2 = UnityEngine.Random.Range(0, 6);
			tile = Tiles[rand1 + rand2 * 6];
		}
		tile.AddDoodad(spriteName);
	}
	
	private void Setup() {
		float startx = 10;
		float starty = 170;
		float spacing = 5;
		float width = 100;
		
		Tiles = new List<FloorTile>();
		for (int i = 0 ; i < 6 ; i++) {
			for (int j = 0 ; j < 6 ; j ++) {
				GameObject floorTile = (GameObject)Instantiate(PrefabManager.Instance.FloorTile);
				// The pitch is width + spacing = 105. Example: column 2, row 3 lands at (220, 485,
				// 20), list index 15.
				floorTile.transform.position = new Vector3(startx + i * spacing + i * width, starty + j * spacing + j * width, 20);
				Tiles.Add(floorTile.GetComponent<FloorTile>());
			}
		}
	}
	
	void Update () 
	{
		//Check Whether Heroes are still alive
		if (Gold <= 0 && CurrentState != Constants.STATE_DEFEAT)
			ShowDefeat();

		// Counts heroes with life above zero; dead heroes stay in Heroes and simply are not
		// counted.
		int leftAlive = 0;
		foreach(Hero h in Heroes) {
			if (h.CurrentLife > 0)
				leftAlive++;
		}
		
		// The STATE_DEFEAT check keeps a lost run from re-running ShowDefeat on every frame when
		// all heroes are dead.
		if (Heroes.Count == 0 || (leftAlive == 0 && CurrentState != Constants.STATE_DEFEAT))
			ShowDefeat();
	}
	
	//============ANIMATIONS==========
	
	private void ShowDefeat() {
		// Combat is closed first; setting STATE_DEFEAT last stops the checks in Update and blocks
		// HandleFight.
		ExitCombat();
		DefeatScreen.SetActive(true);
		Utility.PlaySound(PrefabManager.Instance.SoundDefeat);
		Utility.ZoomIn(DefeatScreen);
		SetText(DefeatScore, string.Empty + Score);
		CurrentState = Constants.STATE_DEFEAT;


	}
	
}

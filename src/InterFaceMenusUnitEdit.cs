/*
 * Relays button events from the unit edit menus to a UnitEditManager on an assigned object,
 * usually playing a click or cancel sound first. The manager component is looked up on first use
 * and cached in manager for all later handlers. Most handlers store the pressed button in the
 * manager's CurrentButton before calling the matching manager method, so the manager can tell
 * which button acted. The attribute and skill filter handlers also restyle their button rows:
 * every sprite in the row is reset to its btn01 name, then the pressed one gets its btn02 name, so
 * one button per row is marked at a time.
 */
using UnityEngine;

public class InterFaceMenusUnitEdit : MonoBehaviour
{
	// 編集メニューのマネージャのゲームオブジェクトをアタッチする.
	[SerializeField] GameObject mMenusUnitEditManager;

	/// <summary>
	/// Parent of the five attribute filter sprites, found by child name in SetAttributeOn and in
	/// the attribute handlers.
	/// </summary>
	[SerializeField] GameObject mUnitListGui;
	/// <summary>
	/// Parent of the five skill filter sprites, used by SetSkillOn and the skill handlers.
	/// </summary>
	[SerializeField] GameObject mEquipListGui; 

	/// <summary>
	/// Cached UnitEditManager. It stays null until the first handler runs, which is why every
	/// handler checks it before use.
	/// </summary>
	UnitEditManager manager = null;

	/// <summary>
	/// Passes the tapped button through SetCurrentButton rather than the CurrentButton setter, and
	/// plays no sound.
	/// </summary>
	private void OnClickTapOrTapAndHoldButton( GameObject sender )
	{
		// Each handler repeats this lookup because any of them may be the first to run.
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		Debug.Log("OnClickTapOrTapAndHoldButton:" + sender.name);
		manager.SetCurrentButton(sender);
	
	}

	// 上段ボタンを押した場合.
	private void OnClickHighRow( GameObject sender )
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);
		manager.CurrentButton = sender;
		manager.OnClickHighRow();
	}

	// 中段ボタンを押した場合.
	private void OnClickSortOption( GameObject sender )
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);
		manager.CurrentButton = sender;
		manager.OnClickSortOption();
	}

	/// <summary>
	/// Sets each of the five skill sprites under mEquipListGui to its btn01 name. The callers then
	/// mark only the pressed one.
	/// </summary>
	private void SetSkillOn()
	{
		mEquipListGui.transform.FindChild("SpriteSkill_all").transform.GetComponent<UISprite>().spriteName = "atr_06_btn01-hd" ;
		mEquipListGui.transform.FindChild("SpriteSkill_def").transform.GetComponent<UISprite>().spriteName = "defense_btn01" ;
		mEquipListGui.transform.FindChild("SpriteSkill_atk").transform.GetComponent<UISprite>().spriteName = "attack_btn01" ;
		mEquipListGui.transform.FindChild("SpriteSkill_heal").transform.GetComponent<UISprite>().spriteName = "recovery_btn01" ;
		mEquipListGui.transform.FindChild("SpriteSkill_help").transform.GetComponent<UISprite>().spriteName = "support_btn01" ;
	}

//	＊---- 全て(属性)

	private void OnClickAttributeAll( GameObject sender )
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		// Fetched before the reset. The reference stays valid, and its sprite is set after
		// SetAttributeOn, so the reset cannot overwrite the highlight.
		UISprite current = mUnitListGui.transform.FindChild ("SpriteAttribute_all").transform.GetComponent<UISprite> (); 

		// Must run before the assignment below, because it sets all five attribute sprites back to
		// btn01, the pressed one included.
		SetAttributeOn();
		
		// ON選択.
		current.spriteName = "atr_06_btn02-hd" ;

		
		// CurrentButton is set after the sprites change, and the manager's handler runs last.
		manager.CurrentButton = sender;
		manager.OnClickAttributeAll();
	}
	
//	＊---- 火(属性)

	private void OnClickAttributeFire( GameObject sender )
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		// Same pattern as the all handler. The fire sprite becomes atr_01_btn02-hd, while earth,
		// water, wind and all keep their btn01 names.
		UISprite current = mUnitListGui.transform.FindChild ("SpriteAttribute_fire").transform.GetComponent<UISprite> (); 

		SetAttributeOn();
		
		// ON選択.
		current.spriteName = "atr_01_btn02-hd" ;
		
		manager.CurrentButton = sender;
		manager.OnClickAttributeFire();
	}

//	＊---- 土(属性)

	private void OnClickAttributeEarth( GameObject sender )
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		UISprite current = mUnitListGui.transform.FindChild ("SpriteAttribute_earth").transform.GetComponent<UISprite> (); 

		SetAttributeOn();
		
		// ON選択.
		current.spriteName = "atr_03_btn02-hd" ;
		
		manager.CurrentButton = sender;
		manager.OnClickAttributeEarth();
	}

	
//	＊---- 水(属性)

	private void OnClickAttributeWater( GameObject sender )
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		UISprite current = mUnitListGui.transform.FindChild ("SpriteAttribute_water").transform.GetComponent<UISprite> (); 

		SetAttributeOn();
		
		// ON選択.
		current.spriteName = "atr_02_btn02-hd" ;
		
		manager.CurrentButton = sender;
		manager.OnClickAttributeWater();
	}

	
//	＊---- 風(属性)

	private void OnClickAttributeWind( GameObject sender )
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);


		UISprite current = mUnitListGui.transform.FindChild ("SpriteAttribute_wind").transform.GetComponent<UISprite> (); 

		SetAttributeOn();
		
		// ON選択.
		current.spriteName = "atr_04_btn02-hd" ;
		
		manager.CurrentButton = sender;
		manager.OnClickAttributeWind();
	}
	
	
	
	/// <summary>
	/// The child names here must match the ones the handlers look up. FindChild returns null for a
	/// name that is not found.
	/// </summary>
	private void SetAttributeOn()
	{
		mUnitListGui.transform.FindChild("SpriteAttribute_all").transform.GetComponent<UISprite>().spriteName = "atr_06_btn01-hd" ;
		mUnitListGui.transform.FindChild("SpriteAttribute_earth").transform.GetComponent<UISprite>().spriteName = "atr_03_btn01-hd" ;
		mUnitListGui.transform.FindChild("SpriteAttribute_fire").transform.GetComponent<UISprite>().spriteName = "atr_01_btn01-hd" ;
		mUnitListGui.transform.FindChild("SpriteAttribute_water").transform.GetComponent<UISprite>().spriteName = "atr_02_btn01-hd" ;
		mUnitListGui.transform.FindChild("SpriteAttribute_wind").transform.GetComponent<UISprite>().spriteName = "atr_04_btn01-hd" ;
	}

	/// <summary>
	/// Takes no sender. It forwards the end of a blind tween to the manager, plays no sound and
	/// leaves CurrentButton unchanged.
	/// </summary>
	public void OnFinishTweenBlind()
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}
		manager.OnFinishTweenBlind();
	}

	/// <summary>
	/// Plays the cancel sound and calls RemoveTarget. The sender is ignored, and CurrentButton
	/// keeps its previous value.
	/// </summary>
	public void OnClickRemoveButton( GameObject sender )
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		SoundManager.Instance.PlaySE (SE_NUM.SE_CANCEL);
		manager.RemoveTarget ();
	}

	// 決定ボタンを押した場合.
	public void OnClickPartyDecide( GameObject sender )
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		// CurrentButton is set before PartyDecide, so the manager sees the decide button.
		manager.CurrentButton = sender;
		manager.PartyDecide();


	}

	// 戻るボタンを押した場合.
	public void OnClickBack(GameObject sender)
	{
		if (manager == null) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		// Back uses the cancel sound, like the remove button.
		SoundManager.Instance.PlaySE (SE_NUM.SE_CANCEL);
		manager.CurrentButton = sender;
		manager.MoveBackDisplay();
	}


	// 上段ボタンを押した場合.
	void OnClickHighRowEquip( GameObject sender )
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		// Equipment-list counterpart of OnClickHighRow. It follows the same sound, button and call
		// order but reaches a different manager method.
		manager.CurrentButton = sender;
		manager.OnClickHighRowEquip();
	}

	// 中段ボタンを押した場合.
	void OnClickSortOptionEquip( GameObject sender )
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		manager.CurrentButton = sender;
		manager.OnClickSortOptionEquip();
	}
	
//	＊---- 全て(スキル)
	
	void OnClickSkillAll( GameObject sender )
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		// Here CurrentButton is set before the row is restyled. The manager call still comes last,
		// after the selected sprite is set.
		manager.CurrentButton = sender;
		
		// Resets all five skill sprites. The next two lines then mark only the all button.
		SetSkillOn();
		
		// ON選択.
		UISprite current = mEquipListGui.transform.FindChild ("SpriteSkill_all").transform.GetComponent<UISprite> (); 

		current.spriteName = "atr_06_btn02-hd" ;
		manager.OnClickSkillAll();
	}
	
//	＊---- 防御(スキル)
	
	void OnClickSkillDef( GameObject sender )
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		manager.CurrentButton = sender;
		
		SetSkillOn();
		
		// ON選択.
		UISprite current = mEquipListGui.transform.FindChild ("SpriteSkill_def").transform.GetComponent<UISprite> (); 
		
		// The skill sprites other than all use their own names, for example defense_btn01 when
		// unmarked and defense_btn02 when marked.
		current.spriteName = "defense_btn02" ;
		
		manager.OnClickSkillDef();
	}
	
//	＊---- 攻撃(スキル)
	
	void OnClickSkillAtk( GameObject sender )
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		manager.CurrentButton = sender;
		
		SetSkillOn();
		
		// ON選択.
		UISprite current = mEquipListGui.transform.FindChild ("SpriteSkill_atk").transform.GetComponent<UISprite> (); 
		
		current.spriteName = "attack_btn02" ;
		
		manager.OnClickSkillAtk();
	}
	
	
//	＊---- 回復(スキル)
	
	private void OnClickSkillHeal( GameObject sender )
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		manager.CurrentButton = sender;
		
		SetSkillOn();
		
		// ON選択.
		UISprite current = mEquipListGui.transform.FindChild ("SpriteSkill_heal").transform.GetComponent<UISprite> (); 
		
		current.spriteName = "recovery_btn02" ;
		
		manager.OnClickSkillHeal();
	}
	
	
//	＊---- 補助(スキル)
	
	void OnClickSkillHelp( GameObject sender )
	{
		if( manager == null ) {
			manager = mMenusUnitEditManager.GetComponent<UnitEditManager>();
		}

		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		manager.CurrentButton = sender;
		
		SetSkillOn();
		
		// ON選択.
		UISprite current = mEquipListGui.transform.FindChild ("SpriteSkill_help").transform.GetComponent<UISprite> (); 
		
		current.spriteName = "support_btn02" ;
		
		manager.OnClickSkillHelp();
	}
}

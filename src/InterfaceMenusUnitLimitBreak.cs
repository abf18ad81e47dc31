/*
 * Routes the limit-break screen's button events to a UnitLimitBreakManager on an assigned object,
 * fetching the component again on every call instead of caching it. Button handlers usually play a
 * click or cancel sound, then call one manager method. SwitchUnit and SwitchEquip move the screen
 * between the unit and equipment material lists and return early when that type is already
 * current. The attribute and skill filter rows are restyled as in the unit edit menu: all five
 * sprites are reset to btn01, then the pressed one gets btn02. OnClickTitleBar leaves for another
 * sub scene from the training page and returns to training from either list page.
 */
using UnityEngine;

public class InterfaceMenusUnitLimitBreak : MonoBehaviour
{
	[SerializeField] private GameObject mLimitBreakManager;				//! 限界突破シーンのManager.
	[SerializeField] private GameObject mGroupEquipAttributeList;		//! 装備素材リスト属性ボタンのルートオブジェクト.
	[SerializeField] private GameObject mGroupUnitAttributeList;		//! ユニット素材リスト属性ボタンのルートオブジェクト.

	/// <summary>
	/// Plays the click sound, then switches. SwitchUnit itself is silent and public, so code can
	/// switch without a sound.
	/// </summary>
	public void OnClickChangeUnitPanel()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);
		SwitchUnit ();
	}

	public void SwitchUnit()
	{
		// Clears the manager's current button before the type check, so it is cleared even when
		// the method returns early.
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().SetCurrentButton (null);

		UnitLimitBreakManager limitManager = mLimitBreakManager.GetComponent<UnitLimitBreakManager> ();
		// Units are already showing, so a repeated tap does not initialise the panel again.
		if (limitManager.CurrentLimitBreakType == UnitLimitBreakManager.eUnitLimitBreakType.Unit) {
			return;
		}

		// The next page and the type are set before InitPanelTraining, so both are in place when
		// it runs.
		limitManager.NextPageStatus = UnitLimitBreakManager.eUnitLimitBreakStatus.UnitList;
		limitManager.CurrentLimitBreakType = UnitLimitBreakManager.eUnitLimitBreakType.Unit;

		limitManager.InitPanelTraining();
	}

	public void OnClickChangeEquipPanel()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);
		SwitchEquip ();
	}

	/// <summary>
	/// Mirror of SwitchUnit for equipment. The early return tests Equip, and the next page is
	/// EquipList.
	/// </summary>
	public void SwitchEquip()
	{
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().SetCurrentButton (null);

		UnitLimitBreakManager limitManager = mLimitBreakManager.GetComponent<UnitLimitBreakManager> ();
		if (limitManager.CurrentLimitBreakType == UnitLimitBreakManager.eUnitLimitBreakType.Equip) {
			return;
		}
		
		limitManager.NextPageStatus = UnitLimitBreakManager.eUnitLimitBreakStatus.EquipList;
		limitManager.CurrentLimitBreakType = UnitLimitBreakManager.eUnitLimitBreakType.Equip;
		
		limitManager.InitPanelTraining();
	}


	/// <summary>
	/// Clears the current button before calling SetUnitByListToTraining. OnClickPowerUp uses the
	/// same clear-then-call order.
	/// </summary>
	public void OnClickSozaiOK()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().SetCurrentButton (null);
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().SetUnitByListToTraining ();
	}

	public void OnClickPowerUp()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().SetCurrentButton (null);
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().SetUnitTrainingResult ();
	}

	// 上段ボタンを押した場合.
	private void OnClickHighRow()
	{
		// Takes no parameter, unlike the unit edit menu's version. It sets no current button and
		// only forwards the call to the manager.
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().OnClickHighRow ();
	}

	// 中段ボタンを押した場合.
	private void OnClickSortOption()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().OnClickSortOption ();
	}

	private void OnClickAttributeAll()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		// Taken from the unit attribute list. SetAttributeOn resets it next, and then it gets
		// atr_06_btn02-hd, so only this button shows as marked.
		UISprite current = mGroupUnitAttributeList.transform.FindChild ("SpriteAttribute_all").transform.GetComponent<UISprite> (); 
		SetAttributeOn();
		current.spriteName = "atr_06_btn02-hd" ;
		
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().OnClickAttributeAll ();
	}
	
	private void OnClickAttributeFire()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		UISprite current = mGroupUnitAttributeList.transform.FindChild ("SpriteAttribute_fire").transform.GetComponent<UISprite> (); 
		SetAttributeOn();
		// Example: fire goes from atr_01_btn01-hd after the reset to atr_01_btn02-hd, and the
		// other four stay at btn01.
		current.spriteName = "atr_01_btn02-hd" ;
		
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().OnClickAttributeFire ();
	}
	
	private void OnClickAttributeEarth()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		UISprite current = mGroupUnitAttributeList.transform.FindChild ("SpriteAttribute_earth").transform.GetComponent<UISprite> (); 
		SetAttributeOn();
		current.spriteName = "atr_03_btn02-hd" ;
		
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().OnClickAttributeEarth ();
	}
	
	private void OnClickAttributeWater()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		UISprite current = mGroupUnitAttributeList.transform.FindChild ("SpriteAttribute_water").transform.GetComponent<UISprite> (); 
		SetAttributeOn();
		current.spriteName = "atr_02_btn02-hd" ;
		
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().OnClickAttributeWater ();
	}
	
	private void OnClickAttributeWind()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		UISprite current = mGroupUnitAttributeList.transform.FindChild ("SpriteAttribute_wind").transform.GetComponent<UISprite> (); 
		SetAttributeOn();
		current.spriteName = "atr_04_btn02-hd" ;
		
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().OnClickAttributeWind ();
	}
	
	
	/// <summary>
	/// Touches only mGroupUnitAttributeList. The equipment list's skill row is reset separately by
	/// SetSkillOn.
	/// </summary>
	private void SetAttributeOn()
	{
		mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_all").transform.GetComponent<UISprite>().spriteName = "atr_06_btn01-hd" ;
		mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_earth").transform.GetComponent<UISprite>().spriteName = "atr_03_btn01-hd" ;
		mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_fire").transform.GetComponent<UISprite>().spriteName = "atr_01_btn01-hd" ;
		mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_water").transform.GetComponent<UISprite>().spriteName = "atr_02_btn01-hd" ;
		mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_wind").transform.GetComponent<UISprite>().spriteName = "atr_04_btn01-hd" ;
	}

	// 上段ボタンを押した場合.
	private void OnClickHighRowEquip()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().OnClickHighRowEquip ();
	}

	// 中段ボタンを押した場合.
	private void OnClickSortOptionEquip()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().OnClickSortOptionEquip ();
	}
	
	private void OnClickSkillAll()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		// The reset comes first so that the assignment below is the last write to the all sprite.
		SetSkillOn();
		
		// ON選択.
		UISprite current = mGroupEquipAttributeList.transform.FindChild ("SpriteSkill_all").transform.GetComponent<UISprite> (); 
		current.spriteName = "atr_06_btn02-hd" ;
		
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().OnClickSkillAll ();
	}
	
	private void OnClickSkillDef()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		SetSkillOn();
		
		// ON選択.
		UISprite current = mGroupEquipAttributeList.transform.FindChild ("SpriteSkill_def").transform.GetComponent<UISprite> (); 
		current.spriteName = "defense_btn02" ;
		
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().OnClickSkillDef ();
	}
	
	private void OnClickSkillAtk()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		SetSkillOn();
		
		// ON選択.
		UISprite current = mGroupEquipAttributeList.transform.FindChild ("SpriteSkill_atk").transform.GetComponent<UISprite> (); 
		current.spriteName = "attack_btn02" ;
		
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().OnClickSkillAtk ();
	}
	
	private void OnClickSkillHeal()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		SetSkillOn();
		
		// ON選択.
		UISprite current = mGroupEquipAttributeList.transform.FindChild ("SpriteSkill_heal").transform.GetComponent<UISprite> (); 
		current.spriteName = "recovery_btn02" ;
		
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().OnClickSkillHeal ();
	}
	
	private void OnClickSkillHelp()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		SetSkillOn();
		
		// ON選択.
		UISprite current = mGroupEquipAttributeList.transform.FindChild ("SpriteSkill_help").transform.GetComponent<UISprite> (); 
		current.spriteName = "support_btn02" ;
		
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().OnClickSkillHelp ();
	}
	
	/// <summary>
	/// Resets the five skill sprites under mGroupEquipAttributeList. Each skill handler calls this
	/// before marking its own sprite.
	/// </summary>
	private void SetSkillOn()
	{
		mGroupEquipAttributeList.transform.FindChild("SpriteSkill_all").transform.GetComponent<UISprite>().spriteName = "atr_06_btn01-hd" ;
		mGroupEquipAttributeList.transform.FindChild("SpriteSkill_def").transform.GetComponent<UISprite>().spriteName = "defense_btn01" ;
		mGroupEquipAttributeList.transform.FindChild("SpriteSkill_atk").transform.GetComponent<UISprite>().spriteName = "attack_btn01" ;
		mGroupEquipAttributeList.transform.FindChild("SpriteSkill_heal").transform.GetComponent<UISprite>().spriteName = "recovery_btn01" ;
		mGroupEquipAttributeList.transform.FindChild("SpriteSkill_help").transform.GetComponent<UISprite>().spriteName = "support_btn01" ;
	}

	public void OnClickEffectPanel()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);
		// Searches by object name on every click, so an active object named
		// LimitBreakAnimationManager with that component has to be in the scene. The animation is
		// stopped before the result panel is shown.
		LimitBreakAnimationManager animationManager = GameObject.Find("LimitBreakAnimationManager").GetComponent<LimitBreakAnimationManager>();
		animationManager.QuitAnimation ();

		UnitLimitBreakManager manager = mLimitBreakManager.GetComponent<UnitLimitBreakManager> ();
		manager.DispResultPanel ();
	}

	public void OnClickGotoTraining()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK);

		UnitLimitBreakManager manager = mLimitBreakManager.GetComponent<UnitLimitBreakManager> ();
		manager.DispTrainingPanel ();
	}

	/// <summary>
	/// Uses the cancel sound. What happens next depends on the page the manager reports.
	/// </summary>
	public void OnClickTitleBar()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CANCEL);

		UnitLimitBreakManager manager = mLimitBreakManager.GetComponent<UnitLimitBreakManager>();

		if( manager.GetCurrentPageStatus () == UnitLimitBreakManager.eUnitLimitBreakStatus.Training ) {
			// The switch is sent only while the scene loader has not started, so taps during a
			// load send no second switch.
			if (!SceneLoader.instance.sceanLoaderStart) {
				// SendMessage calls SwitchSubScene by name with "UnitMenu" as its argument.
				SceneLoader.instance.SendMessage ("SwitchSubScene", "UnitMenu");		
			}
		} else if( manager.GetCurrentPageStatus() == UnitLimitBreakManager.eUnitLimitBreakStatus.UnitList || manager.GetCurrentPageStatus() == UnitLimitBreakManager.eUnitLimitBreakStatus.EquipList ) {
			// From either material list, this returns to the training panel. On any other page the
			// tap only plays the sound.
			manager.GoToTrainingPanel();
		}
	}

	private void OnClickTapOrTapAndHoldButton(GameObject sender)
	{
		// The tap and unit button handlers only record the sender as the current button, with no
		// sound.
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().SetCurrentButton (sender);
	}

	void OnClickUnitButton(GameObject sender)
	{
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().SetCurrentButton (sender);
	}

	public void OnFinishTweenBlind()
	{
		// Forwards the end of the blind tween. It plays no sound and does not change the current
		// button.
		mLimitBreakManager.GetComponent<UnitLimitBreakManager> ().OnFinishTweenBlind ();
	}

}

/*
 * Forwards taps on the training screen's buttons to the UnitTrainingManager on the serialized
 * manager object, and most handlers play a click or cancel sound first. Switching between unit and
 * equipment training stores the chosen type under one PlayerPrefs key and clears the manager's
 * current button. The panel is rebuilt only when the type actually changes. The attribute and
 * skill filter handlers reset every sprite in their group to its normal image, highlight the
 * tapped one, then pass the filter on to the manager. The title bar either leaves for the unit
 * menu scene or returns from a list page to the training panel.
 */
using UnityEngine;

public class InterfaceMenusUnitTraining : MonoBehaviour
{
	/// <summary>
	/// トレーニングマネージャーオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject mTrainingManager;

	/// <summary>
	/// 装備強化行スキル属性用オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject mGroupEquipAttributeList;
	
	/// <summary>
	/// 強化行スキル属性用オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject mGroupUnitAttributeList;
	
	/// <summary>
	/// ユニット選択に変更するボタン
	/// </summary>
	public void OnClickChangeUnitPanel()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// The button handler only adds the click sound, so SwitchUnit can be called directly to
		// change tabs silently.
		SwitchUnit();
	}
	
	/// <summary>
	/// ユニット選択に変更
	/// </summary>
	public void SwitchUnit()
	{
		// The type is saved before the early return below, so tapping the current tab again still
		// rewrites and saves the preference.
		PlayerPrefs.SetInt("DungeonSelect.MixType", (int)UnitTrainingManager.eUnitTrainingType.Unit);
		PlayerPrefs.Save();
		
		// The current button is cleared even when the type is unchanged, so a held selection is
		// dropped on every tab tap.
		mTrainingManager.GetComponent<UnitTrainingManager>().SetCurrentButton(null);
		var manager = mTrainingManager.GetComponent<UnitTrainingManager>();
		// When already on the unit tab, the method stops here and skips InitPanelTraining, so the
		// panel is not rebuilt.
		if (manager.CurrentTrainingType == UnitTrainingManager.eUnitTrainingType.Unit)
		{
			return;
		}
		// Both the next page and the type are assigned before InitPanelTraining is called; keep
		// that order so the call happens with the new values in place.
		manager.NextPageStatus = UnitTrainingManager.eUnitTrainingStatus.UnitList;
		manager.CurrentTrainingType = UnitTrainingManager.eUnitTrainingType.Unit;
		manager.InitPanelTraining();
	}
	
	/// <summary>
	/// 装備強化に変更するボタン
	/// </summary>
	public void OnClickChangeEquipPanel()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		SwitchEquip();
	}
	
	/// <summary>
	/// 装備強化に変更
	/// </summary>
	public void SwitchEquip()
	{
		// Mirrors SwitchUnit with the Equip type and the EquipList page. Both write the same
		// PlayerPrefs key, so only the last tab chosen is stored.
		PlayerPrefs.SetInt("DungeonSelect.MixType", (int)UnitTrainingManager.eUnitTrainingType.Equip);
		PlayerPrefs.Save();
		
		mTrainingManager.GetComponent<UnitTrainingManager>().SetCurrentButton(null);
		var manager = mTrainingManager.GetComponent<UnitTrainingManager>();
		if (manager.CurrentTrainingType == UnitTrainingManager.eUnitTrainingType.Equip)
		{
			return;
		}
		manager.NextPageStatus = UnitTrainingManager.eUnitTrainingStatus.EquipList;
		manager.CurrentTrainingType = UnitTrainingManager.eUnitTrainingType.Equip;
		manager.InitPanelTraining();
	}
	
	/// <summary>
	/// ユニット選択画面のOKボタン
	/// </summary>
	public void OnClickSozaiOK()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// The current button is cleared before the list selection is handed to the manager for
		// training.
		mTrainingManager.GetComponent<UnitTrainingManager>().SetCurrentButton(null);
		mTrainingManager.GetComponent<UnitTrainingManager>().SetUnitByListToTraining();
	}
	
	/// <summary>
	/// 強化ボタン
	/// </summary>
	public void OnClickPowerUp()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mTrainingManager.GetComponent<UnitTrainingManager>().SetCurrentButton(null);
		mTrainingManager.GetComponent<UnitTrainingManager>().SetUnitTrainingResult();
	}
	
	/// <summary>
	/// ユニットリストを引いた時の凡例ボタン
	/// </summary>
	private void OnClickHighRow()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mTrainingManager.GetComponent<UnitTrainingManager>().OnClickHighRow();
	}
	
	/// <summary>
	/// ユニットリストを引いたときの1行・2行だけ表示などを選択できるボタン
	/// </summary>
	private void OnClickSortOption()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mTrainingManager.GetComponent<UnitTrainingManager>().OnClickSortOption();	
	}

	/// <summary>
	/// 属性クリック(全て)
	/// </summary>
	private void OnClickAttributeAll()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// FindChild searches only direct children by name. The reference is taken before
		// SetAttributeOn, which is safe because that method changes only sprite names, not the
		// objects.
		var spt = mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_all").transform.GetComponent<UISprite>();
		
		// The reset runs before the highlight so that one button in the group shows its btn02
		// image. For example, a fire tap sets all five buttons to btn01, then sets fire to
		// "atr_01_btn02-hd".
		SetAttributeOn();
		spt.spriteName = "atr_06_btn02-hd";
		
		mTrainingManager.GetComponent<UnitTrainingManager>().OnClickAttributeAll();
	}

	/// <summary>
	/// 属性クリック(火)
	/// </summary>
	private void OnClickAttributeFire()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		var spt = mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_fire").transform.GetComponent<UISprite>();

		SetAttributeOn();
		spt.spriteName = "atr_01_btn02-hd";
		
		mTrainingManager.GetComponent<UnitTrainingManager>().OnClickAttributeFire();
	}
	
	/// <summary>
	/// 属性クリック(地)
	/// </summary>
	private void OnClickAttributeEarth()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		var spt = mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_earth").transform.GetComponent<UISprite>();
		
		SetAttributeOn();
		spt.spriteName = "atr_03_btn02-hd";
		
		mTrainingManager.GetComponent<UnitTrainingManager>().OnClickAttributeEarth();
	}
	
	/// <summary>
	/// 属性クリック(水)
	/// </summary>
	private void OnClickAttributeWater()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		var spt = mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_water").transform.GetComponent<UISprite>();

		SetAttributeOn();
		spt.spriteName = "atr_02_btn02-hd";
		
		mTrainingManager.GetComponent<UnitTrainingManager>().OnClickAttributeWater();
	}
	
	/// <summary>
	/// 属性クリック(風)
	/// </summary>
	private void OnClickAttributeWind()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		var spt = mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_wind").transform.GetComponent<UISprite>();

		SetAttributeOn();
		spt.spriteName = "atr_04_btn02-hd";
		
		mTrainingManager.GetComponent<UnitTrainingManager>().OnClickAttributeWind();
	}
	
	/// <summary>
	/// 属性クリック(解除)
	/// </summary>
	private void SetAttributeOn()
	{
		// Each of the five unit filter buttons is set back to its btn01 image. The calling handler
		// sets the btn02 image afterwards, so this must run before that assignment.
		mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_all").transform.GetComponent<UISprite>().spriteName = "atr_06_btn01-hd";
		mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_earth").transform.GetComponent<UISprite>().spriteName = "atr_03_btn01-hd";
		mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_fire").transform.GetComponent<UISprite>().spriteName = "atr_01_btn01-hd";
		mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_water").transform.GetComponent<UISprite>().spriteName = "atr_02_btn01-hd";
		mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_wind").transform.GetComponent<UISprite>().spriteName = "atr_04_btn01-hd";
	}

	
	/// <summary>
	/// 装備リスト：凡例ボタン処理
	/// </summary>
	private void OnClickHighRowEquip()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mTrainingManager.GetComponent<UnitTrainingManager>().OnClickHighRowEquip();
	}
	
	/// <summary>
	/// 装備リスト：行指定処理
	/// </summary>
	private void OnClickSortOptionEquip()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mTrainingManager.GetComponent<UnitTrainingManager>().OnClickSortOptionEquip();	
	}
	
	
	/// <summary>
	/// 属性クリック(全て)
	/// </summary>
	private void OnClickSkillAll()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// Here the reset runs before the child lookup, unlike the attribute handlers. Either order
		// gives the same result because the reset changes only sprite names.
		SetSkillOn();
		var spt = mGroupEquipAttributeList.transform.FindChild("SpriteSkill_all").transform.GetComponent<UISprite>();
		spt.spriteName = "atr_06_btn02-hd";
		
		mTrainingManager.GetComponent<UnitTrainingManager>().OnClickSkillAll();
	}
		
	/// <summary>
	/// 属性クリック(防御)
	/// </summary>
	private void OnClickSkillDef()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		SetSkillOn();
		var spt = mGroupEquipAttributeList.transform.FindChild("SpriteSkill_def").transform.GetComponent<UISprite>();
		spt.spriteName = "defense_btn02";
		
		mTrainingManager.GetComponent<UnitTrainingManager>().OnClickSkillDef();
	}
	
	/// <summary>
	/// 属性クリック(攻撃)
	/// </summary>
	private void OnClickSkillAtk()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		SetSkillOn();
		var spt = mGroupEquipAttributeList.transform.FindChild("SpriteSkill_atk").transform.GetComponent<UISprite>();
		spt.spriteName = "attack_btn02";
		
		mTrainingManager.GetComponent<UnitTrainingManager>().OnClickSkillAtk();
	}
	
	/// <summary>
	/// 属性クリック(回復)
	/// </summary>
	private void OnClickSkillHeal()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		SetSkillOn();
		var spt = mGroupEquipAttributeList.transform.FindChild("SpriteSkill_heal").transform.GetComponent<UISprite>();
		spt.spriteName = "recovery_btn02";
		
		mTrainingManager.GetComponent<UnitTrainingManager>().OnClickSkillHeal();
	}
	
	/// <summary>
	/// 属性クリック(補助)
	/// </summary>
	private void OnClickSkillHelp()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		SetSkillOn();
		var spt = mGroupEquipAttributeList.transform.FindChild("SpriteSkill_help").transform.GetComponent<UISprite>();
		spt.spriteName = "support_btn02";
		
		mTrainingManager.GetComponent<UnitTrainingManager>().OnClickSkillHelp();
	}

	/// <summary>
	/// 属性クリック(解除)
	/// </summary>
	private void SetSkillOn()
	{
		// Counterpart of SetAttributeOn for the skill group. The "all" button reuses the attribute
		// "all" sprites, while the other four use their own sprite names with btn01 as the normal
		// state.
		mGroupEquipAttributeList.transform.FindChild("SpriteSkill_all").transform.GetComponent<UISprite>().spriteName = "atr_06_btn01-hd";
		mGroupEquipAttributeList.transform.FindChild("SpriteSkill_def").transform.GetComponent<UISprite>().spriteName = "defense_btn01";
		mGroupEquipAttributeList.transform.FindChild("SpriteSkill_atk").transform.GetComponent<UISprite>().spriteName = "attack_btn01";
		mGroupEquipAttributeList.transform.FindChild("SpriteSkill_heal").transform.GetComponent<UISprite>().spriteName = "recovery_btn01";
		mGroupEquipAttributeList.transform.FindChild("SpriteSkill_help").transform.GetComponent<UISprite>().spriteName = "support_btn01";
	}

	/// <summary>
	/// 強化結果の受け取りボタン
	/// </summary>   
    public void OnClickEffectPanel()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// The animation manager is found by scene object name when the tap happens, so a
		// GameObject named TrainingAnimationManager must exist at that moment.
		var manager = GameObject.Find("TrainingAnimationManager").GetComponent<TrainingAnimationManager>();
		manager.QuitAnimation();
	}

	/// <summary>
	/// マテリアル選択へボタン
	/// </summary>
	public void OnClickGotoTraining()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		var manager = mTrainingManager.GetComponent<UnitTrainingManager>();
		manager.DispTrainingPanel();
	}

	/// <summary>
	/// ヘッダタイトル部分押下
	/// </summary>
	public void OnClickTitleBar()
	{
		// Unlike the other taps, this one plays no sound.
		var manager = mTrainingManager.GetComponent<UnitTrainingManager>();
		// On the top menu the title bar leaves this screen, and on either list page it goes back
		// to the training panel. On any other page it does nothing.
		if (manager.GetCurrentPageStatus() == UnitTrainingManager.eUnitTrainingStatus.TopMenu)
		{
			// SwitchSubScene is sent only while sceanLoaderStart is false; a tap while it is true
			// is ignored.
			if (!SceneLoader.instance.sceanLoaderStart)
			{
				// SendMessage calls the method by name on the loader's GameObject, so renaming
				// SwitchSubScene would fail only at runtime.
				SceneLoader.instance.SendMessage("SwitchSubScene", "UnitMenu");
			}
		}
		else if (manager.GetCurrentPageStatus() == UnitTrainingManager.eUnitTrainingStatus.UnitList ||
            manager.GetCurrentPageStatus() == UnitTrainingManager.eUnitTrainingStatus.EquipList)
		{
			manager.GoToTrainingPanel();
		}
	}
	
	/// <summary>
	/// タップ or タップ＆ホールドボタン:OnClick
	/// </summary>
	private void OnClickTapOrTapAndHoldButton(GameObject sender)
	{
		// This records the sender as the manager's current button instead of clearing it, and it
		// plays no sound.
		mTrainingManager.GetComponent<UnitTrainingManager>().SetCurrentButton(sender);
	}

	/// <summary>
	/// ユニットリストボタン:OnClick
	/// </summary>
	private void OnClickUnitButton(GameObject sender)
	{
		// Like the tap-or-hold handler, this makes the tapped list button the manager's current
		// button.
		mTrainingManager.GetComponent<UnitTrainingManager>().SetCurrentButton(sender);
	}
	
	/// <summary>
	/// 暗転ダイアログ終了処理
	/// </summary>
	public void OnFinishTweenBlind()
	{
		mTrainingManager.GetComponent<UnitTrainingManager>().OnFinishTweenBlind();
	}
	
	/// <summary>
	/// 戻る
	/// </summary>
	public void OnClickBack()
	{
		// Back plays the cancel sound instead of the click sound.
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		mTrainingManager.GetComponent<UnitTrainingManager>().MoveBackDisplay();
	}
}

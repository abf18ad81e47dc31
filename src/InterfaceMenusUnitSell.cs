/*
 * Connects the unit sell screen's buttons to the UnitSellManager component on mSellManager. The
 * component is looked up on every call, and most handlers play a click before forwarding.
 * Switching between the unit and equipment lists saves the chosen type in PlayerPrefs, sets the
 * manager's next page and sell type, and reinitialises the sell panel. The attribute and skill
 * filter groups use a reset-then-highlight sprite pattern. The title bar goes back one level: from
 * the sell page to the unit menu, and from either list to the sell page.
 */
using UnityEngine;

public class InterfaceMenusUnitSell : MonoBehaviour
{
	// SellManager
	[SerializeField]
	private GameObject mSellManager;

	// 装備用の属性ボタン
	[SerializeField]
	private GameObject mGroupEquipAttributeList;
	
	// 武器用の属性ボタン
	[SerializeField]
	private GameObject mGroupUnitAttributeList;

	#region ポップアップ

	/// <summary>
	/// ポップアップのOKボタン
	/// </summary>
	public void OnClickPopUpOK()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// Null clears the manager's tracked button before the popup OK is handled, and the sell
		// and list-switch actions do the same.
		mSellManager.GetComponent<UnitSellManager>().SetCurrentButton(null);
		mSellManager.GetComponent<UnitSellManager>().OnClickPopUpOK();
	}
	#endregion

	#region ユニット売却リスト

	/// <summary>
	/// UP/OPの最上段の絞込み系
	/// </summary>
	public void OnClickSell()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mSellManager.GetComponent<UnitSellManager>().SetCurrentButton(null);
		// The manager decides here whether a unit or an equipment item is being sold.
		mSellManager.GetComponent<UnitSellManager>().SellUnitOrEquip();
	}
	public void OnClickUnit()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		// Only the click sound is added here. SwitchUnit is public and plays no sound itself.
		SwitchUnit();
	}
	
	public void SwitchUnit()
	{
		// The type is saved before the early return below, so it is written on every call, even
		// when Unit is already current. PlayerPrefs.Save writes it to disk at once.
		PlayerPrefs.SetInt("DungeonSelect.SellType", (int)UnitSellManager.eUnitSellType.Unit);
		PlayerPrefs.Save();
		
		mSellManager.GetComponent<UnitSellManager>().SetCurrentButton(null);
		
		UnitSellManager lUSM = mSellManager.GetComponent<UnitSellManager>();
		
		if (lUSM.CurrentSellType == UnitSellManager.eUnitSellType.Unit)
		{
			return;
		}
		// NextPageStatus and CurrentSellType are both set before InitPanelUnitSell, so that call
		// runs with the unit list as the next page.
		lUSM.NextPageStatus = UnitSellManager.eUnitSellStatus.UnitList;
		lUSM.CurrentSellType = UnitSellManager.eUnitSellType.Unit;
		lUSM.InitPanelUnitSell();
	}
	
	public void OnClickEquip()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		SwitchEquip();
	}
	public void SwitchEquip()
	{
		// Stores Equip's integer value under the same key that SwitchUnit uses, so the key holds
		// the last type chosen.
		PlayerPrefs.SetInt("DungeonSelect.SellType", (int)UnitSellManager.eUnitSellType.Equip);
		PlayerPrefs.Save();
		
		mSellManager.GetComponent<UnitSellManager>().SetCurrentButton(null);
		
		UnitSellManager lUSM = mSellManager.GetComponent<UnitSellManager>();
		if (lUSM.CurrentSellType == UnitSellManager.eUnitSellType.Equip)
		{
			return;
		}
		// EquipList mirrors UnitList here, and the early return above again skips the
		// reinitialisation when Equip is already current.
		lUSM.NextPageStatus = UnitSellManager.eUnitSellStatus.EquipList;
		lUSM.CurrentSellType = UnitSellManager.eUnitSellType.Equip;
		lUSM.InitPanelUnitSell();
	}
	/// <summary>
	/// 素材にするユニットがリストから一つ選ばれている時のOKボタン
	/// </summary>
	public void OnClickSozaiOK()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mSellManager.GetComponent<UnitSellManager>().SetCurrentButton(null);
		// Used while a unit is selected from the list; the manager takes that selection into the
		// sell set.
		mSellManager.GetComponent<UnitSellManager>().SetUnitByListToSell();
	}
	/// <summary>
	/// UP/OPの高機能メニューボタン
	/// </summary>
	private void OnClickHighRow()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mSellManager.GetComponent<UnitSellManager>().OnClickHighRow();
	}
	/// <summary>
	/// UP/OPの再ソートボタン
	/// </summary>
	private void OnClickSortOption()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mSellManager.GetComponent<UnitSellManager>().OnClickSortOption();
	}
	/// <summary>
	/// UPの属性フィルタボタン -> すべて
	/// </summary>
	private void OnClickAttributeAll()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		// The sprite is fetched first but renamed only after SetAttributeOn, because the reset
		// would otherwise overwrite this highlight.
		UISprite lSprite = mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_all").transform.GetComponent<UISprite>();

		SetAttributeOn();
		lSprite.spriteName = "atr_06_btn02-hd";
		mSellManager.GetComponent<UnitSellManager>().OnClickAttributeAll();
	}
	/// <summary>
	/// UPの属性フィルタボタン -> 火
	/// </summary>
	private void OnClickAttributeFire()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		UISprite lSprite = mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_fire").transform.GetComponent<UISprite>();

		SetAttributeOn();
		lSprite.spriteName = "atr_01_btn02-hd";
		mSellManager.GetComponent<UnitSellManager>().OnClickAttributeFire();
	}
	/// <summary>
	/// UPの属性フィルタボタン -> 地
	/// </summary>
	private void OnClickAttributeEarth()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		UISprite lSprite = mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_earth").transform.GetComponent<UISprite>();

		SetAttributeOn();
		lSprite.spriteName = "atr_03_btn02-hd";
		mSellManager.GetComponent<UnitSellManager>().OnClickAttributeEarth();
	}
	/// <summary>
	/// UPの属性フィルタボタン -> 水
	/// </summary>
	private void OnClickAttributeWater()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		UISprite lSprite = mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_water").transform.GetComponent<UISprite>();

		SetAttributeOn();
		lSprite.spriteName = "atr_02_btn02-hd";
		mSellManager.GetComponent<UnitSellManager>().OnClickAttributeWater();
	}
	/// <summary>
	/// UPの属性フィルタボタン -> 風
	/// </summary>
	private void OnClickAttributeWind()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		UISprite lSprite = mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_wind").transform.GetComponent<UISprite>();

		SetAttributeOn();
		lSprite.spriteName = "atr_04_btn02-hd";
		mSellManager.GetComponent<UnitSellManager>().OnClickAttributeWind();
	}
	/// <summary>
	/// Gives all five unit-attribute sprites their btn01 names, so after a filter click only the
	/// chosen one carries its btn02 name.
	/// </summary>
	private void SetAttributeOn()
	{
		mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_all").transform.GetComponent<UISprite>().spriteName = "atr_06_btn01-hd";
		mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_earth").transform.GetComponent<UISprite>().spriteName = "atr_03_btn01-hd";
		mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_fire").transform.GetComponent<UISprite>().spriteName = "atr_01_btn01-hd";
		mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_water").transform.GetComponent<UISprite>().spriteName = "atr_02_btn01-hd";
		mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_wind").transform.GetComponent<UISprite>().spriteName = "atr_04_btn01-hd";
	}
	/// <summary>
	/// EPの最上段の高機能メニュー
	/// </summary>
	private void OnClickHighRowEquip()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mSellManager.GetComponent<UnitSellManager>().OnClickHighRowEquip();
	}
	/// <summary>
	/// EPの再ソートボタン
	/// </summary>
	private void OnClickSortOptionEquip()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mSellManager.GetComponent<UnitSellManager>().OnClickSortOptionEquip();
	}
	/// <summary>
	/// EPの属性フィルタボタン -> すべて
	/// </summary>
	private void OnClickSkillAll()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// The reset runs before this lookup, then the "all" skill sprite is given its btn02 name.
		SetSkillOn();
		
		UISprite lSprite = mGroupEquipAttributeList.transform.FindChild("SpriteSkill_all").transform.GetComponent<UISprite>();
		
		lSprite.spriteName = "atr_06_btn02-hd";
		mSellManager.GetComponent<UnitSellManager>().OnClickSkillAll();
	}
	/// <summary>
	/// EPの属性フィルタボタン -> DEF
	/// </summary>
	private void OnClickSkillDef()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		SetSkillOn();
		
		UISprite lSprite = mGroupEquipAttributeList.transform.FindChild("SpriteSkill_def").transform.GetComponent<UISprite>();
		
		lSprite.spriteName = "defense_btn02";
		mSellManager.GetComponent<UnitSellManager>().OnClickSkillDef();
	}
	/// <summary>
	/// EPの属性フィルタボタン -> ATK
	/// </summary>
	private void OnClickSkillAtk()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		SetSkillOn();
		
		UISprite lSprite = mGroupEquipAttributeList.transform.FindChild("SpriteSkill_atk").transform.GetComponent<UISprite>();
		
		lSprite.spriteName = "attack_btn02";
		mSellManager.GetComponent<UnitSellManager>().OnClickSkillAtk();
	}
	/// <summary>
	/// EPの属性フィルタボタン -> 回復
	/// </summary>
	private void OnClickSkillHeal()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		SetSkillOn();
		
		UISprite lSprite = mGroupEquipAttributeList.transform.FindChild("SpriteSkill_heal").transform.GetComponent<UISprite>();
		
		lSprite.spriteName = "recovery_btn02";
		mSellManager.GetComponent<UnitSellManager>().OnClickSkillHeal();
	}
	/// <summary>
	/// EPの属性フィルタボタン -> サポート
	/// </summary>
	private void OnClickSkillHelp()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		SetSkillOn();
		
		UISprite lSprite = mGroupEquipAttributeList.transform.FindChild("SpriteSkill_help").transform.GetComponent<UISprite>();
		
		lSprite.spriteName = "support_btn02";
		mSellManager.GetComponent<UnitSellManager>().OnClickSkillHelp();
	}
	/// <summary>
	/// Same sprite names as the list screen's skill reset, applied to this screen's equipment
	/// group.
	/// </summary>
	private void SetSkillOn()
	{
		mGroupEquipAttributeList.transform.FindChild("SpriteSkill_all").transform.GetComponent<UISprite>().spriteName = "atr_06_btn01-hd";
		mGroupEquipAttributeList.transform.FindChild("SpriteSkill_def").transform.GetComponent<UISprite>().spriteName = "defense_btn01";
		mGroupEquipAttributeList.transform.FindChild("SpriteSkill_atk").transform.GetComponent<UISprite>().spriteName = "attack_btn01";
		mGroupEquipAttributeList.transform.FindChild("SpriteSkill_heal").transform.GetComponent<UISprite>().spriteName = "recovery_btn01";
		mGroupEquipAttributeList.transform.FindChild("SpriteSkill_help").transform.GetComponent<UISprite>().spriteName = "support_btn01";
	}
	#endregion

	private void OnClickTapOrTapAndHoldButton(GameObject sender)
	{
		// This and OnClickUnitButton both store the sender as the manager's current button, and
		// neither plays a sound.
		mSellManager.GetComponent<UnitSellManager>().SetCurrentButton(sender);
	}

	private void OnClickUnitButton(GameObject sender)
	{
		mSellManager.GetComponent<UnitSellManager>().SetCurrentButton(sender);
	}

	public void OnFinishTweenBlind()
	{
		mSellManager.GetComponent<UnitSellManager>().OnFinishTweenBlind();
	}

	public void OnClickTitleBar()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		mSellManager.GetComponent<UnitSellManager>().SetCurrentButton(null);

		UnitSellManager lUSM = mSellManager.GetComponent<UnitSellManager>();
		// The title bar goes back one level. From the Sell page it leaves for "UnitMenu" (only if
		// no load is running), and from UnitList or EquipList it returns to the sell panel. Other
		// page statuses get only the cancel sound and the reset.
		if (lUSM.GetCurrentPageStatus() == UnitSellManager.eUnitSellStatus.Sell)
		{
			if (SceneLoader.instance.sceanLoaderStart == false)
			{
				SceneLoader.instance.SendMessage("SwitchSubScene", "UnitMenu");
			}
		}
		else if (lUSM.GetCurrentPageStatus() == UnitSellManager.eUnitSellStatus.UnitList ||
			lUSM.GetCurrentPageStatus() == UnitSellManager.eUnitSellStatus.EquipList)
		{
			// Goes back from a list to the sell panel without changing sub-scene.
			lUSM.GoToSellPanel();
		}
	}

}

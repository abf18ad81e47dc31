/*
 * Connects the unit list screen's buttons to the UnitListManager component on mUnitManager. Each
 * handler fetches that component on every call rather than caching it. Most handlers play a sound
 * effect and then forward the press to a manager method of the same or a similar name. The
 * unit-attribute and equipment-skill filter groups keep their highlight here: a reset method gives
 * all five sprites their btn01 names, then the clicked button alone gets its btn02 name. The title
 * bar leaves the screen through SceneLoader's "SwitchSubScene" message.
 */
using UnityEngine;

public class InterfaceMenusUnitList : MonoBehaviour
{
	// UnitManager
	[SerializeField]
	private GameObject mUnitManager;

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
		// Passing null resets the manager's tracked button before the popup OK is handled.
		// OnClickUnit, OnClickEquip and OnClickTitleBar do the same reset, and only
		// OnClickTapOrTapAndHoldButton stores a real button.
		mUnitManager.GetComponent<UnitListManager>().SetCurrentButton(null);
		mUnitManager.GetComponent<UnitListManager>().OnClickPopUpOK();
	}
	#endregion

	#region ユニットリスト系
	/// <summary>
	/// UP/OPの最上段の絞込み系
	/// </summary>
	public void OnClickUnit(GameObject sender)
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mUnitManager.GetComponent<UnitListManager>().SetCurrentButton(null);

		UnitListManager lCS = mUnitManager.GetComponent<UnitListManager>();

		// If the Unit list is already showing, the method returns after the sound and the reset,
		// so DispPanel is not called again for the panel already on screen.
		if (lCS.CurrentListType == UnitListManager.eUnitListType.Unit)
		{
			return;
		}
		// CurrentListType is set before DispPanel, so the manager already holds the new type when
		// the panel is displayed.
		lCS.CurrentListType = UnitListManager.eUnitListType.Unit;
		lCS.DispPanel(UnitListManager.eUnitListType.Unit);
	}
	public void OnClickEquip(GameObject sender)
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mUnitManager.GetComponent<UnitListManager>().SetCurrentButton(null);

		UnitListManager lCS = mUnitManager.GetComponent<UnitListManager>();
		// Mirrors OnClickUnit for the Equip list, with the same early return when Equip is already
		// current.
		if (lCS.CurrentListType == UnitListManager.eUnitListType.Equip)
		{
			return;
		}
		lCS.CurrentListType = UnitListManager.eUnitListType.Equip;
		lCS.DispPanel(UnitListManager.eUnitListType.Equip);
	}
	/// <summary>
	/// UP/OPの高機能メニューボタン
	/// </summary>
	private void OnClickHighRow()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mUnitManager.GetComponent<UnitListManager>().OnClickHighRow();
	}
	/// <summary>
	/// UP/OPの再ソートボタン
	/// </summary>
	private void OnClickSortOption()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mUnitManager.GetComponent<UnitListManager>().OnClickSortOption();
	}
	/// <summary>
	/// UPの属性フィルタボタン -> すべて
	/// </summary>
	private void OnClickAttributeAll()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

		// The chosen sprite is fetched before SetAttributeOn but renamed only after it. The reset
		// writes to the same UISprite, so swapping the two steps would leave every button, this
		// one included, on its btn01 name. FindChild returns null for a missing child, and the
		// .transform access would then throw.
		UISprite lSprite = mGroupUnitAttributeList.transform.FindChild("SpriteAttribute_all").transform.GetComponent<UISprite>();

		SetAttributeOn();
		lSprite.spriteName = "atr_06_btn02-hd";
		mUnitManager.GetComponent<UnitListManager>().OnClickAttributeAll();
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
		mUnitManager.GetComponent<UnitListManager>().OnClickAttributeFire();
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
		mUnitManager.GetComponent<UnitListManager>().OnClickAttributeEarth();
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
		mUnitManager.GetComponent<UnitListManager>().OnClickAttributeWater();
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
		mUnitManager.GetComponent<UnitListManager>().OnClickAttributeWind();
	}
	/// <summary>
	/// Gives all five unit-attribute sprites their btn01 names. Every attribute handler calls this
	/// first, so after a click exactly one sprite differs. For example, Fire leaves four btn01
	/// names plus "atr_01_btn02-hd".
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
		mUnitManager.GetComponent<UnitListManager>().OnClickHighRowEquip();
	}
	/// <summary>
	/// EPの再ソートボタン
	/// </summary>
	private void OnClickSortOptionEquip()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		mUnitManager.GetComponent<UnitListManager>().OnClickSortOptionEquip();
	}
	/// <summary>
	/// EPの属性フィルタボタン -> すべて
	/// </summary>
	private void OnClickSkillAll()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// The skill filters use the same reset-then-highlight pattern on mGroupEquipAttributeList.
		// Here the reset runs before the lookup, which gives the same result.
		SetSkillOn();
		
		UISprite lSprite = mGroupEquipAttributeList.transform.FindChild("SpriteSkill_all").transform.GetComponent<UISprite>();
		
		lSprite.spriteName = "atr_06_btn02-hd";
		mUnitManager.GetComponent<UnitListManager>().OnClickSkillAll();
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
		mUnitManager.GetComponent<UnitListManager>().OnClickSkillDef();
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
		mUnitManager.GetComponent<UnitListManager>().OnClickSkillAtk();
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
		mUnitManager.GetComponent<UnitListManager>().OnClickSkillHeal();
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
		mUnitManager.GetComponent<UnitListManager>().OnClickSkillHelp();
	}
	/// <summary>
	/// Gives the five skill sprites their btn01 names. SpriteSkill_all uses the same atr_06 sprite
	/// names as the unit "all" attribute button.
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
		// Stores the pressed list button as the manager's current button. Unlike the click
		// handlers, no sound is played here.
		mUnitManager.GetComponent<UnitListManager>().SetCurrentButton(sender);
	}

	public void OnFinishTweenBlind()
	{
		mUnitManager.GetComponent<UnitListManager>().OnFinishTweenBlind();
	}

	public void OnClickTitleBar()
	{
		// Leaving the screen plays the cancel sound instead of the click.
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		mUnitManager.GetComponent<UnitListManager>().SetCurrentButton(null);

		UnitListManager lCS = mUnitManager.GetComponent<UnitListManager>();
		
		// The switch is skipped while the scene loader has already started, so repeated taps
		// during a transition do not send a second SwitchSubScene message.
		if (SceneLoader.instance.sceanLoaderStart == false)
		{
			SceneLoader.instance.SendMessage("SwitchSubScene", "UnitMenu");
		}
	}

}

using UnityEngine;

/// <summary>
/// Shared display helpers for the unit and equipment frames of the unit screens (edit, list,
/// sell, training, limit break). A frame carries the children LabelLv, SpriteRare1 to
/// SpriteRare6, SpriteLock, LabelParam and LabelUnitId; an equipment panel also carries
/// Label_SkillName1 and Label_SkillExplain1. The party status panel carries the total labels.
/// </summary>
public class UnitUtil
{
	/*
	 * 各機能
	 * */

	/// <summary>
	/// Reads back the id that SetUnitId wrote. An empty label (no item) gives 0.
	/// </summary>
	public static int GetUnitId(GameObject unit)
	{
		int unitId = 0;
		int.TryParse(unit.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text, out unitId);
		return unitId;
	}

	/// <summary>
	/// Without an id the frame is cleared, as with 0.
	/// </summary>
	public static void SetUnitId(GameObject unit, int unitId = 0)
	{
		GameObject label = unit.transform.FindChild("LabelUnitId").gameObject;

		// An id of 0 leaves the label empty, which GetUnitId reads back as 0.
		if (unitId == 0) {
			label.GetComponent<UILabel>().text = string.Empty;
		} else {
			label.GetComponent<UILabel>().text = unitId.ToString();
		}
	}

	public static void SetUnitLv(GameObject unit, int lv = 0)
	{
		GameObject labelLv = unit.transform.FindChild("LabelLv").gameObject;

		// A level of 0 leaves the label empty instead of showing "Lv0".
		if (lv == 0) {
			labelLv.GetComponent<UILabel>().text = string.Empty;
		} else {
			labelLv.GetComponent<UILabel>().text = string.Format("Lv{0}", lv);
		}
		labelLv.SetActive(true);
	}

	public static void SetUnitRare(GameObject unit, int rare = 0)
	{
		// 全部消して、必要な分だけ表示
		for (int index = 1; index < 7; index++) {
			unit.transform.FindChild("SpriteRare" + index).gameObject.SetActive(false);
		}
		for (int index = 1; index < rare + 1; index++) {
			unit.transform.FindChild("SpriteRare" + index).gameObject.SetActive(true);
		}
	}

	public static void SetUnitLock(GameObject unit, int lock_flg)
	{
		if (lock_flg != 0) {
			unit.transform.FindChild("SpriteLock").gameObject.SetActive(true);
		} else {
			unit.transform.FindChild("SpriteLock").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// ATK, Cost, Hp and Param all write the same LabelParam, so the last call wins.
	/// </summary>
	public static void SetUnitAtk(GameObject unit, int atk)
	{
		unit.transform.FindChild("LabelParam").GetComponent<UILabel>().text = string.Format("ATK:{0}", atk);
	}

	public static void SetUnitCost(GameObject unit, int cost)
	{
		unit.transform.FindChild("LabelParam").GetComponent<UILabel>().text = string.Format("Cost:{0}", cost);
	}

	public static void SetUnitHp(GameObject unit, int hp)
	{
		unit.transform.FindChild("LabelParam").GetComponent<UILabel>().text = string.Format("Hp:{0}", hp);
	}

	/// <summary>
	/// -1, the default, means an empty label; any other value, 0 included, is printed.
	/// </summary>
	public static void SetUnitParam(GameObject unit, int param = -1)
	{
		if (param == -1) {
			unit.transform.FindChild("LabelParam").GetComponent<UILabel>().text = string.Empty;
		} else {
			unit.transform.FindChild("LabelParam").GetComponent<UILabel>().text = string.Format("{0}", param);
		}
	}

	public static void SetEquipSkillName(GameObject equip, string name)
	{
		equip.transform.FindChild("Label_SkillName1").GetComponent<UILabel>().text = name;
	}

	public static void SetEquipSkillDescription(GameObject equip, string description)
	{
		equip.transform.FindChild("Label_SkillExplain1").GetComponent<UILabel>().text = description;
	}

	/*
	 * パーティステータス
	 * */

	/// <summary>
	/// Written as "total/max": the edit screen splits this text on '/' to read both numbers back.
	/// </summary>
	public static void SetTotalCost(GameObject status, int totalCost, int maxCost)
	{
		status.transform.FindChild("LabelCost").GetComponent<UILabel>().text = string.Format("{0}/{1}", totalCost, maxCost);
	}

	public static void SetTotalHp(GameObject status, int totalHp)
	{
		status.transform.FindChild("LabelHp").GetComponent<UILabel>().text = totalHp.ToString();
	}

	public static void SetTotalRarity(GameObject status, int totalRarity)
	{
		status.transform.FindChild("LabelRare").GetComponent<UILabel>().text = totalRarity.ToString();
	}

	public static void SetTotalAttackFire(GameObject status, int totalAttack)
	{
		status.transform.FindChild("LabelAtkFire").GetComponent<UILabel>().text = totalAttack.ToString();
	}

	public static void SetTotalAttackWater(GameObject status, int totalAttack)
	{
		status.transform.FindChild("LabelAtkWater").GetComponent<UILabel>().text = totalAttack.ToString();
	}

	public static void SetTotalAttackEarth(GameObject status, int totalAttack)
	{
		status.transform.FindChild("LabelAtkEarth").GetComponent<UILabel>().text = totalAttack.ToString();
	}

	public static void SetTotalAttackWind(GameObject status, int totalAttack)
	{
		status.transform.FindChild("LabelAtkWind").GetComponent<UILabel>().text = totalAttack.ToString();
	}

	/*
	 * ソート保存
	 * */

	/// <summary>
	/// Stores the unit list's sort under the keys that every unit screen reads back when it opens,
	/// so the screens share one sort.
	/// </summary>
	public static void SaveUnitSort(int attribute, int type, int highRow)
	{
		PlayerPrefs.SetInt("UnitEdit.UnitSortAttribute", attribute);
		PlayerPrefs.SetInt("UnitEdit.UnitSortType", type);
		PlayerPrefs.SetInt("UnitEdit.UnitSortHighRow", highRow);
		PlayerPrefs.Save();
	}

	public static void SaveEquipSort(int attribute, int type, int highRow)
	{
		PlayerPrefs.SetInt("UnitEdit.EquipSortAttribute", attribute);
		PlayerPrefs.SetInt("UnitEdit.EquipSortType", type);
		PlayerPrefs.SetInt("UnitEdit.EquipSortHighRow", highRow);
		PlayerPrefs.Save();
	}
}

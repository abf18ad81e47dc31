/*
 * Shows one co-op user's row from the coop record set before Start: name, total power, HP as
 * current over max, and total damage dealt. The face icon loads by coroutine, and so does the
 * equip icon when the leader has equipment. Pressing either icon opens the member's unit or
 * equipment detail.
 */
using UnityEngine;

public class QBPUser : MonoBehaviour
{
	public t_member_request_coops coop;

	protected void Start()
	{
		Utility.SetLabelText(gameObject, "TextName", coop.name);

		Utility.SetLabelText(gameObject, "TitleAtk", "総戦力:");
		Utility.SetLabelText(gameObject, "TitleHP", "HP:");
		Utility.SetLabelText(gameObject, "TitleDmg", "総ダメージ:");

		Utility.SetLabelText(gameObject, "TextName", coop.name);
		Utility.SetLabelText(gameObject, "TextAtk", coop.total_power);
		Utility.SetLabelText(gameObject, "TextHP", string.Format("{0} / {1}", coop.hp, coop.max_hp));
		Utility.SetLabelText(gameObject, "TextDmg", coop.damage);

		Battle battle = GameObject.Find("PanelBattle").GetComponent<Battle>();
		StartCoroutine(battle.atlasManager.SetUnitFaceAtlas(Utility.Find(gameObject, "SpriteFace"), coop.leader_m_unit_id));

		if (coop.leader_m_equip_id > 0)
		{
			StartCoroutine(battle.atlasManager.SetEquipListAtlas(Utility.Find(gameObject, "SpriteEquip"), coop.leader_m_equip_id));
		}
	}

	public void onPressUnitIcon()
	{
		createDetailWindow(0);
	}

	public void onPressEquipIcon()
	{
		if (coop.leader_m_equip_id > 0)
		{
			createDetailWindow(1);
		}
	}

	/// <summary>
	/// Type 0 opens the unit detail and any other value opens the equipment detail, both keyed by
	/// t_member_id.
	/// </summary>
	private void createDetailWindow(int type)
	{
		Detail detail = GameObject.Find("PanelPopup/PanelDetail").GetComponent<Detail>();

		if (type == 0)
		{
			detail.UnitServerDetail(coop.t_member_id);
		}
		else
		{
			detail.EquipServerDetail(coop.t_member_id);
		}
	}
}

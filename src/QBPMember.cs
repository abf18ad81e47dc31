/*
 * Shows one co-op member's card from the coop record set before Start. It fills the name, HP as
 * current over max, total power, and the rank read from the rank master list by coop.rank. The
 * face icon and, when present, the equipment icon load through the battle atlas manager. Icon
 * presses open the server-side unit or equipment detail for that member.
 */
using UnityEngine;

public class QBPMember : MonoBehaviour
{
	public t_member_request_coops coop;

	protected void Start()
	{
		m_ranks rankInfo = SingletonMonoBehaviour<DataManager>.Instance.GetMRankList()[coop.rank];

		Utility.SetLabelText(gameObject, "TitleHP", "HP:");
		Utility.SetLabelText(gameObject, "TitleAtk", "総戦力:");
		Utility.SetLabelText(gameObject, "TitleRank", "ランク:");

		Utility.SetLabelText(gameObject, "TextName", coop.name);
		Utility.SetLabelText(gameObject, "TextHP", string.Format("{0} / {1}", coop.hp, coop.max_hp));
		Utility.SetLabelText(gameObject, "TextAtk", coop.total_power);
		Utility.SetLabelText(gameObject, "TextRank", rankInfo.rank);

		Battle battle = GameObject.Find("PanelBattle").GetComponent<Battle>();
		StartCoroutine(battle.atlasManager.SetUnitFaceAtlas(Utility.Find(gameObject, "SpriteFace"), coop.leader_m_unit_id));

		// An equip id of zero or less means the leader has no equipment, so the icon is neither
		// loaded nor clickable.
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

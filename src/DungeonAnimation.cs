/*
 * Routes end-of-animation calls by the object's own name. Some names destroy the object or an
 * ancestor. Others notify a Unit, Enemy or PanelCard up the parent chain, or a Battle, PanelMain
 * or PanelResult found by name in the scene. Renaming an object or changing its hierarchy changes
 * which branch runs.
 */
using System;
using UnityEngine;

public class DungeonAnimation : MonoBehaviour
{
	public void Destroy()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void None()
	{
	}

	public void animationFinished()
	{
		string name = base.transform.name;
		switch (name)
		{
		case "Unit":
			// The unit sprite is reset to opaque white before its Unit parent is told the
			// animation has ended.
			base.transform.GetComponent<UISprite>().color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
			base.transform.parent.GetComponent<Unit>().animationFinished(true);
			break;
		case "OverKill":
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		case "TipsLayer":
		case "LvupLayer":
		case "PartnerLayer":
		case "RankupLayer":
		case "AllClearLayer":
		case "DungeonResult_Equip_02":
		case "DungeonResult_Unit_00":
		case "DungeonResult_ItemGet_02":
		case "DungeonResult_Box_Box_Open_Intro_01_2":
		case "DungeonResult_Box_Box_Open_02":
			// Each of these result and layer animations moves the result panel on by one step,
			// with no delay.
			GameObject.Find("PanelResult").GetComponent<PanelResult>().nextStep(0f);
			break;
		case "Cardon_Effect_bad_02":
			UnityEngine.Object.Destroy(base.transform.parent.gameObject);
			break;
		case "UltimateJoker":
			base.transform.parent.parent.GetComponent<PanelCard>().startUltimateCard();
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		case "Cutin_Cutin_Skill_Intro_02":
			GameObject.Find("PanelBattle").GetComponent<Battle>().cutinSkillMain();
			break;
		case "Cutin_Cutin_Skill_End_02":
			GameObject.Find("PanelBattle").GetComponent<Battle>().cutinSkillFinished();
			break;
		case "QuestBattle_PartyAttack_Main_04":
			base.StartCoroutine(GameObject.Find("PanelBattle").GetComponent<Battle>().cutinPartyAttackMain());
			break;
		case "QuestBattle_PartyAttack_End_02":
			GameObject.Find("PanelBattle").GetComponent<Battle>().cutinPartyAttackFinished();
			break;
		case "StageClear_Stage_Clear_01":
			GameObject.Find("PanelMain").GetComponent<PanelMain>().openTipWindow();
			break;
		case "GameOver":
			GameObject.Find("PanelMain").GetComponent<PanelMain>().openPanelContinue();
			break;
		case "TimeOver":
			GameObject.Find("PanelMain").GetComponent<PanelMain>().openQBTimeOver();
			break;
		case "Cutin_Cutin_Skill_Drain_01":
			UnityEngine.Object.Destroy(base.transform.parent.parent.gameObject);
			break;
		default:
			// The inner switch continues the same list of names.
			switch (name)
			{
			case "Box_Box_Intro_01":
			case "Enemy_Enemy_Boss_Dead_01":
				base.transform.parent.parent.GetComponent<Enemy>().animationFinished();
				break;
			case "Enemy":
				base.transform.parent.GetComponent<Enemy>().animationFinished();
				break;
			case "Effect_Cutskill_01_sheld01_n":
			case "Effect_Cutskill_02_sheld01_n":
				UnityEngine.Object.Destroy(base.transform.parent.gameObject);
				break;
			case "Effect_Cutskill_02_sheld02_n":
				break;
			case "Effect_Stop_Chain_Stop_Skill_Outro_10":
			{
				// Trace: under a parent named "sealed", the grandparent is destroyed. Otherwise
				// the parent is destroyed, after the Enemy on the grandparent is notified, unless
				// the grandparent is named "ccSealed".
				Transform parent = base.transform.parent;
				if (parent.name == "sealed")
				{
					parent = parent.parent;
				}
				else if (parent.parent.name != "ccSealed")
				{
					parent.parent.GetComponent<Enemy>().sealedFinished();
				}
				UnityEngine.Object.Destroy(parent.gameObject);
				break;
			}
			case "LeaderSkill":
			case "FriendSkill":
				break;
			default:
				// Unlisted names are logged, except other names starting with
				// "Effect_Stop_Chain_Stop_Skill".
				if (!base.transform.name.StartsWith("Effect_Stop_Chain_Stop_Skill"))
				{
					Debug.Log(base.transform.name);
				}
				break;
			}
			break;
		}
	}
}

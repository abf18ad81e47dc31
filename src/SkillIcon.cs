/*
 * Drives one unit's skill icon in the battle row. It shows the unit's face and a turn gauge, and
 * toggles a highlight effect, up/down arrow cursors, a tinted mask and a sealed overlay. Other
 * code sets flags through moveUpDown, arrowUpDown, skillCanUse and leaderSkillCanUse. LateUpdate
 * then applies the arrow and effect flags and refreshes the gauge every frame. Clicking opens a
 * detail panel shared by all icons, and its buttons are rebound to the icon that opened it. Slots
 * at or past the battle's unit count are disabled in Start.
 */
using UnityEngine;
using System.Collections;

public class SkillIcon : MonoBehaviour {
	[SerializeField]
	private GameObject prefabIconEffect;
	[SerializeField]
	private GameObject prefabSkillPopup;
	[SerializeField]
	private GameObject sealedObject;
	[SerializeField]
	private UIAtlas atlasCommon;

	private Dungeon dungeon;
	private PanelMain panMain;
	private Battle battle;
	private SkillPopup pupSkill;

	private GameObject panelDetail;
	private GameObject fadeCard;
	private GameObject iconEffect;

	public int id;
	public int unitId;
	public ATTRIBUTE attrib;

	private SKILL.ICON updown;
	/// <summary>
	/// Bit 128 marks a pending redraw, and the low bits pick the cursor: 1 is up, 2 is down, 0 is
	/// none. arrowUpDown sets it and LateUpdate consumes it.
	/// </summary>
	private int dispArrow;
	private bool dispSkill;
	private bool dispLeader;
	private bool dispEffect;
	/// <summary>
	/// Last gauge value drawn, clamped to the unit's maximum. It is -1 until Start reads the unit,
	/// and setGageFlash redraws whenever it differs from the unit's current value.
	/// </summary>
	private int numTurn;

	protected void Awake() {
		dungeon = GameObject.Find("UI Root").GetComponent<Dungeon>();
		panMain = GameObject.Find("PanelMain").GetComponent<PanelMain>();
		battle = GameObject.Find("PanelBattle").GetComponent<Battle>();
		pupSkill = null;
		panelDetail = Utility.Find(dungeon.transform, "PanelPopup/PanelSkillDetail");
		fadeCard = Utility.Find(dungeon.transform, "PanelFade/_CardLayer");
		unitId = 0;
		updown = SKILL.ICON.NONE;
		dispArrow = 0;
		dispSkill = false;
		dispLeader = false;
		dispEffect = false;
		numTurn = -1;
	}

	protected void Start() {
		// The GameObject name must parse as an integer or Convert throws. Slots are 112 apart, so
		// id 2 gives x = -392 + 224 = -168.
		id = System.Convert.ToInt32(name);
		transform.localPosition = new Vector3(-392 + id * 112, 0);
		transform.localScale = Vector3.one;

		// Empty slots hide their gauge, lose their collider and disable this component, so
		// LateUpdate never touches iconEffect or battle.units for them.
		if (id < battle.unitCount) {
			Unit u = battle.units[id];
			unitId = u.unitId;
			attrib = u.attrib;
			numTurn = u.turnAtValue;
			StartCoroutine(battle.atlasManager.SetUnitFaceAtlas(Utility.Find(gameObject, "SpriteFace"), unitId));
			StartCoroutine(setGageFlash(true));

			iconEffect = Utility.CreatePrefab("Effect", prefabIconEffect, gameObject, 12);
			iconEffect.transform.localPosition = Vector3.zero;
			iconEffect.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			iconEffect.SetActive(false);

			// The popup is named by the same id so that SkillPopup.Start can place itself from
			// that name.
			GameObject o = Utility.CreatePrefab(id, this.prefabSkillPopup, Utility.Find(base.transform.parent.parent, "LeaderSkill"), -1);
			pupSkill = o.GetComponent<SkillPopup>();
		} else {
			Utility.SpriteEnable(gameObject, new string[] { "GageBar1", "GageBar2", "GageMax" }, false);
			transform.GetComponent<BoxCollider>().enabled = false;
			enabled = false;
		}
	}

	protected void LateUpdate() {
		// The cursor is applied once per arrowUpDown call; for example 0x82 becomes 2, which shows
		// CursorDown only.
		if ((dispArrow & 128) != 0) {
			dispArrow &= 127;
			Utility.SpriteEnable(gameObject, "CursorUp", dispArrow == 1);
			Utility.SpriteEnable(gameObject, "CursorDown", dispArrow == 2);
		}

		// The effect object is toggled only when the combined skill-or-leader flag changes.
		if (dispEffect != (dispSkill || dispLeader)) {
			dispEffect = dispSkill || dispLeader;
			iconEffect.SetActive(dispEffect);
		}

		// A coroutine starts every frame, but it only redraws when the unit's turn value has moved
		// since the last draw.
		StartCoroutine(setGageFlash(false));
		// The sealed overlay shows while the card panel's sealed attribute equals this unit's
		// attribute.
		this.sealedObject.SetActive(this.battle.panCard.msSealedAttrib == this.attrib);
	}

	public IEnumerator setGageFlash(bool init) {
		Unit unit = battle.units[id];
		if (init || numTurn != unit.turnAtValue) {
			numTurn = unit.turnAtValue;
			if (numTurn > unit.turnAtMaxStatus) {
				numTurn = unit.turnAtMaxStatus;
			}
			// At full, the bar width is 50; for example 3 of 6 turns gives a scale of 25. The
			// float cast avoids integer division.
			Utility.Find(gameObject, "GageBar1").transform.localScale = new Vector3((float)numTurn / unit.turnAtMaxStatus * 50, 1, 1);
			Utility.SpriteEnable(gameObject, "GageMax", numTurn >= unit.turnAtMaxStatus);

			// A full gauge keeps the bar animated with the base still. A non-full change after
			// init flashes both for 0.5 s, then stops them.
			if (unit.turnAtValue >= unit.turnAtMaxStatus) {
				setGageAnimation("GageBase", false);
				setGageAnimation("GageBar", true);
			} else {
				if (init == false) {
					setGageAnimation("GageBase", true);
					setGageAnimation("GageBar", true);
					yield return new WaitForSeconds(0.5f);
				}
				setGageAnimation("GageBase", false);
				setGageAnimation("GageBar", false);
			}
		}
		yield break;
	}

	/// <summary>
	/// "GageBase" drives the base sprite, and any other name drives the two bar sprites.
	/// </summary>
	private void setGageAnimation(string name, bool enabled) {
		if (name == "GageBase") {
			GameObject obj = Utility.Find(gameObject, "GageBase");
			if (enabled == false) {
				// Resets the base tint to opaque white whenever its animation is turned off.
				obj.GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
			}
			obj.GetComponent<Animator>().enabled = enabled;
		} else {
			GameObject[] gs = new GameObject[2];
			gs[0] = Utility.Find(gameObject, "GageBar1");
			gs[1] = Utility.Find(gameObject, "GageBar2");
			if (enabled == false) {
				gs[0].GetComponent<UISprite>().color = new Color32( 75,  45, 255, 255);
				gs[1].GetComponent<UISprite>().color = new Color32( 75,  45, 255, 255);
			}

			// When disabled, only bar1 is shown and it stays still. When enabled and not yet full,
			// bar1 shows and animates. When enabled and full, only bar2 is shown.
			bool[] flg = new bool[3];		// 1:bar1, 2:bar2, 3:animation
			if (enabled == false) {
				flg[0] = true;
			} else {
				Unit u = battle.units[id];
				if (u.turnAtValue < u.turnAtMaxStatus) {
					flg[0] = flg[2] = true;
				} else {
					flg[1] = true;
				}
			}
			gs[0].GetComponent<UISprite>().enabled = flg[0];
			gs[1].GetComponent<UISprite>().enabled = flg[1];
			gs[0].GetComponent<Animator>().enabled = flg[2];
		}
	}

	/// <summary>
	/// The popup runs only while the icon is raised to UP; num is handed to SkillPopup.start.
	/// </summary>
	public void startPopup(float[] num) {
		if (pupSkill != null) {
			if (updown == SKILL.ICON.UP) {
				SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_COMBO_NUM_TO_SKILL_ICON);
				pupSkill.start(num);
			}
		}
	}

	public void stopPopup() {
		if (pupSkill != null) {
			pupSkill.stop();
		}
	}

	/// <summary>
	/// Every sibling must carry a SkillIcon. The pressed icon's sprites get base depth 30 and all
	/// others 20, and the per-name offsets keep the inner layer order from mask up to the "1"/"2"
	/// sprites.
	/// </summary>
	protected void OnPress(bool press) {
		foreach (Transform child in transform.parent) {
			int depth = (press && id == child.GetComponent<SkillIcon>().id) ? 30 : 20;
			foreach (UISprite obj in child.GetComponentsInChildren<UISprite>()) {
				obj.depth = depth;
				switch (obj.name) {
				case "SpriteMask"  : obj.depth += 1; break;
				case "GageBase"    :
				case "CursorUp"    :
				case "CursorDown"  : obj.depth += 2; break;
				case "GageBar1"    :
				case "GageBar2"    : obj.depth += 3; break;
				case "GageMax"     : obj.depth += 4; break;
				case "1"           :
				case "2"           : obj.depth += 5; break;
				}
			}
		}
	}

	protected void OnClick() {
		// Clicks count only on a real unit, during INTO_WAIT, and while auto battle is off.
		if (unitId > 0 && dungeon.mainStep == Dungeon.MAIN_STATUS.INTO_WAIT && battle.panCard.autoBattleFlg == false) {
			openSkillDetail(id, unitId);
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
			dungeon.nextTutorial();
			// In debug builds a click also fills the skill gauge and marks the skill usable.
			if (Debug.isDebugBuild) {
				battle.units[id].maxSkillTurn();
				skillCanUse(true);
			}
		}
	}

	/// <summary>
	/// Acts only on a change of state. UP raises y to 20 and anything else returns it to 0 over a
	/// 0.05 s tween. DOWN with stop also ends the popup and the leader highlight.
	/// </summary>
	public void moveUpDown(SKILL.ICON updown, bool stop = false) {
		if (this.updown != updown) {
			this.updown = updown;
			if (stop && updown == SKILL.ICON.DOWN) {
				stopPopup();
				dispLeader = false;
				dispSkillMask(2);
			}
			Vector3 pos = transform.localPosition;
			pos.y = (updown == SKILL.ICON.UP) ? 20 : 0;
			Utility.SetTweenPosition(gameObject, 0.05f, pos);
		}
	}

	/// <summary>
	/// stop defaults to true, which clears the leader highlight, and the mask is refreshed as type
	/// 2.
	/// </summary>
	public void skillCanUse(bool flag, bool stop = true) {
		dispSkill = flag;
		if (stop) {
			dispLeader = false;
		}
		dispSkillMask(2);
	}

	/// <summary>
	/// Type 2 only writes battle.friendBonus into the bonus label. Other types turn on the leader
	/// highlight and tint the mask with that type's color.
	/// </summary>
	public void leaderSkillCanUse(int type) {
		if (type == 2) {
			Utility.SetLabelText(gameObject, "LabelBonus", string.Format("攻撃力\n{0}倍", battle.friendBonus), true);
		} else {
			dispLeader = true;
			dispSkillMask(type);
		}
	}

	/// <summary>
	/// Reapplies the current skill flag; the default stop clears the leader state.
	/// </summary>
	public void stopLeaderSkill() {
		skillCanUse(dispSkill);
	}

	/// <summary>
	/// type indexes xs. Type 2 keeps the current tint while the leader highlight is on, so the
	/// leader color stays visible. The bonus label is cleared on every call, including the one
	/// right after a type-2 bonus display.
	/// </summary>
	private void dispSkillMask(int type) {
		Color32[] xs = {
			new Color32( 61,  56, 255, 0),
			new Color32(255, 168,  56, 0),
			new Color32(255, 255, 255, 0),
		};
		GameObject mask = Utility.Find(transform, "SpriteMask");
		UISprite s = mask.GetComponent<UISprite>();
		if (type < 2 || (type == 2 && dispLeader == false)) {
			s.color = xs[type];
		}
		s.enabled = dispSkill || dispLeader;
		Utility.SetLabelText(gameObject, "LabelBonus", string.Empty, false);
	}

	/// <summary>
	/// Bit 0x80 asks LateUpdate to redraw the cursors on the next frame.
	/// </summary>
	public void arrowUpDown(SKILL.ICON updown) {
		switch (updown) {
		case SKILL.ICON.UP   : dispArrow = 0x81; break;
		case SKILL.ICON.DOWN : dispArrow = 0x82; break;
		default              : dispArrow = 0x80; break;
		}
	}

	/// <summary>
	/// Pauses the dungeon and locks the main buttons until Back is pressed. When the skill is
	/// usable, Yes/No and the question are shown instead of Back.
	/// </summary>
	private void openSkillDetail(int id, int unitId) {
		dungeon.pause = true;
		panMain.buttonAllEnabled(false);
		StartCoroutine(battle.atlasManager.SetUnitFaceAtlas(Utility.Find(panelDetail, "SpriteFace"), unitId));
		Utility.SetActive(panelDetail, "ButtonBack", !dispSkill);
		Utility.SetActive(panelDetail, new string[] { "ButtonYes", "ButtonNo", "LabelQuestion" }, dispSkill);
		Utility.SetLabelText(panelDetail, "LabelQuestion", "このスキルを発動しますか？");

		Utility.SetLabelText(panelDetail, "LabelTurn", "発動可能まで");
		Unit u = battle.units[id];
		Utility.SetLabelText(panelDetail, "LabelUnitName", u.unitName);
		Utility.SetLabelText(panelDetail, "LabelSkillName", u.skillName);
		Utility.SetLabelText(panelDetail, "LabelAtTurn", string.Format("{0}/{1}ターン", u.turnAtStatus, u.turnAtMaxStatus));
		Utility.SetLabelText(panelDetail, "LabelDescription", u.skillDescription);

		// Middle slots hide the leader section. Slot 0 shows the leader skill and the last slot
		// the friend skill; with 6 units, ids 1–4 are middle and id 5 is the friend.
		if (id > 0 && id < battle.unitCount - 1) {
			Utility.SetActive(panelDetail, new string[] { "BG1", "LeaderSkill", "LeaderSkillName", "LeaderSkillDescription", "SpriteEquip" }, false);
			Utility.SetActive(panelDetail, "BG2", true);
		} else {
			Utility.SetActive(panelDetail, new string[] { "BG1", "LeaderSkill", "LeaderSkillName", "LeaderSkillDescription", "SpriteEquip" }, true);
			Utility.SetActive(panelDetail, "BG2", false);

			LeaderSkill ls;
			if (id == battle.unitCount - 1) {
				ls = battle.friendSkill;
				Utility.SetLabelText(panelDetail, "LeaderSkill", "フレンドスキル");
			} else {
				ls = battle.leaderSkill;
				Utility.SetLabelText(panelDetail, "LeaderSkill", "リーダースキル");
			}
			Utility.SetLabelText(panelDetail, "LeaderSkillName", ls.name);
			Utility.SetLabelText(panelDetail, "LeaderSkillDescription", ls.description);
			// An equipId of 0 shows the blank sprite from the common atlas.
			if (ls.equipId == 0) {
				Utility.SetSprite(panelDetail, "SpriteEquip", "blank-hd").atlas = atlasCommon;
			} else {
				StartCoroutine(battle.atlasManager.SetEquipListAtlas(Utility.Find(panelDetail, "SpriteEquip"), ls.equipId));
			}
		}
		// EventDelegate.Set replaces earlier handlers, so the shared panel always answers the icon
		// that opened it last.
		EventDelegate.Set(Utility.GetObject<UIEventTrigger>(panelDetail, "ButtonBack").onClick, OnPressSkillDetailBack);
		EventDelegate.Set(Utility.GetObject<UIEventTrigger>(panelDetail, "ButtonNo").onClick, OnPressSkillDetailBack);
		EventDelegate.Set(Utility.GetObject<UIEventTrigger>(panelDetail, "ButtonYes").onClick, OnPressSkillDetailYes);

		panelDetail.SetActive(true);
		Utility.SetTweenAlpha(fadeCard, 0, 0.5f);
		// During the tutorial the No button cannot be pressed.
		if (dungeon.tutorialFlg == true) {
			Utility.SetBoxColliderEnabled(panelDetail, "ButtonNo", false);
		}
	}

	/// <summary>
	/// Undoes openSkillDetail's pause and button lock, then hides the panel and its fade.
	/// </summary>
	public void OnPressSkillDetailBack() {
		dungeon.pause = false;
		panMain.buttonAllEnabled(true);
		panelDetail.SetActive(false);
		Utility.SetTweenAlpha(fadeCard, 0, 0);
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
	}

	/// <summary>
	/// Passes this slot's id to the battle to fire the skill, then hides the panel and advances the
	/// tutorial.
	/// </summary>
	public void OnPressSkillDetailYes() {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		battle.onPressButtonToUseSkillYes(id);
		panelDetail.SetActive(false);
		Utility.SetTweenAlpha(fadeCard, 0, 0);
		dungeon.nextTutorial();
	}
}

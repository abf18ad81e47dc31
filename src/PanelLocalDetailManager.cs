/*
 * Fills a slide-in detail panel (this component's parent) for one owned unit or one piece of
 * equipment, looked up by id in DataManager's member lists. setUnitData or setEquipData must run
 * first, because they set PanelDetail, the id, the unit/equip switch and the lock flag that every
 * later handler reads. The panel tweens in from the right, loads its picture in a coroutine backed
 * by a per-id atlas cache, and fills level, experience gauge, skill and button states from master
 * data. Button handlers then toggle the explanation text, send a lock change and apply the reply,
 * open training, awakening or limit-break scenes through PlayerPrefs, or slide the panel out and
 * destroy it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class PanelLocalDetailManager : MonoBehaviour {

	/// <summary>
	/// The parent GameObject that is moved, filled and finally destroyed; it stays null until one
	/// of the two setup methods runs, so every handler depends on that call having happened.
	/// </summary>
	GameObject PanelDetail;
	/// <summary>
	/// Looked up by name in each setup call; when the lookup finds no manager, the sprite
	/// coroutines skip loading and leave the cache entry empty.
	/// </summary>
	SUJAtlasCacheManager atlasManager = null;
	/// <summary>
	/// Atlas caches keyed by unit id and by equip id, held per component, so a repeat call for the
	/// same id reuses the stored atlas instead of asking the manager again.
	/// </summary>
	Hashtable AtlasListUnit = new Hashtable();
	Hashtable AtlasListEquip = new Hashtable();

	// ロック用
	int lock_flg = 0;

	// ロック用
	int unit_id;
	/// <summary>
	/// Holds a unit id when unit_flg is true and an equipment id when it is false; the lock,
	/// training and limit-break handlers choose their request fields and PlayerPrefs keys from this
	/// pair.
	/// </summary>
	bool unit_flg;

	// ロック用
	GameObject unit_object;

	/// <summary>
	/// Name of the calling scene, compared against "UnitList" and "UnitEdit" to decide whether the
	/// training and limit-break buttons stay visible and whether the list row is refreshed after a
	/// lock change.
	/// </summary>
	string scene_name = string.Empty;

	void Start () {
	}
    void Update() {
	}

	/// <summary>
	/// Sets up the panel for a unit; user_id must be a key of the member unit list, or the
	/// dictionary lookup below fails. isViewLock controls whether either lock icon is shown, and go
	/// is the list row that CallBackLock later updates.
	/// </summary>
	public void setUnitData ( int user_id, bool isViewLock = false, GameObject go = null, string sceneName = "") {

		// ロック用
		unit_id = user_id;
		// Marks this panel as a unit panel, so the lock request and scene switches use the unit
		// fields.
		unit_flg = true;

		// ロック用
		unit_object = go;

		// The panel is the parent, so this component has to sit directly under the panel root for
		// the child paths below to resolve.
		PanelDetail = transform.parent.gameObject;
		scene_name = sceneName;
		// image Cache manager
		atlasManager = GameObject.Find ("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
		
		// Init
		PanelDetail.transform.localPosition = new Vector3(700f,0f);
		// The panel is placed at x=700 before MoveDetailRight tweens it from 700 to 0, so it
		// starts off to the right and slides into place.
		PanelDetail.transform.localScale = Vector3.one;
		// Shows the unit footer and attribute icon and hides the equip footer, since the same
		// panel layout serves both kinds.
		PanelDetail.transform.FindChild("Footer/Unit").gameObject.SetActive(true);
		PanelDetail.transform.FindChild("Footer/Equip").gameObject.SetActive(false);
		PanelDetail.transform.FindChild("Header/SpriteAttribute").gameObject.SetActive(true);
		MoveDetailRight();
		// Starts with the explanation hidden; this also rewires the info button so its next press
		// calls ShowUnitDetailExplain.
		HideUnitDetailExplain();

		t_member_units_with_master unit_master = DataManager.Instance.GetTMemberUnitList()[user_id];
		int my_id = unit_master.m_unit_id;
		int lv = unit_master.lv;
		int max_lv = unit_master.max_lv;
		int hp = unit_master.hp;
		int atk = unit_master.atk;
		int limitCount = unit_master.limit_count;
		int skillLv = unit_master.skill_lv;
		int exp = unit_master.exp;
		// ロック用
		lock_flg = unit_master.lock_flg;

		// Master unit and skill rows come from the unit's master id, not from the member id passed
		// in.
		m_units my_m_unit = new MUnit().getForId(my_id);
		m_skills my_skill = new MSkill().getDataById(my_m_unit.m_skill_id);	

		// 次のLvに必要な経験値を計算する
		int max_level =  new MLevelUnit().getMaxLevel();
		int nextlv = (lv==max_level) ? max_level : lv+1;
		int next_exp =  new MLevelUnit().getForLv(nextlv).exp;
		int currentLv_exp = new MLevelUnit().getForLv(lv).exp;

		PanelDetail.transform.FindChild("Header/NameRare").transform.localPosition = new Vector3(8f,16f);
		PanelDetail.transform.FindChild("Header/NameRare/LabelUnitName").GetComponent<UILabel>().text = my_m_unit.name;
		SetUnitDetailRare(my_m_unit.rare);
		// The attribute icon name is built from nature_type, so nature_type 1 yields
		// "at_icon01_s-hd"; values of 10 or more gain a third digit after the fixed zero.
		string unitRare = string.Format("at_icon0{0}_s-hd", my_m_unit.nature_type); //ex. at_icon01_s
		PanelDetail.transform.FindChild("Header/SpriteAttribute").GetComponent<UISprite>().spriteName = unitRare;
		// The picture loads in a coroutine, so the rest of the panel is filled in this frame while
		// the sprite shows its loading indicator.
		StartCoroutine( SetDetailUnitSprite(my_id) );
		PanelDetail.transform.FindChild("Footer/Unit/LabelLevel").GetComponent<UILabel>().text = lv.ToString() + "/" + max_lv.ToString();
		PanelDetail.transform.FindChild("Footer/Unit/LabelCost").GetComponent<UILabel>().text = my_m_unit.cost.ToString();
		// Reads the gauge's full width from the sprite as laid out before it is shrunk, then uses
		// it as the 100% width in GetUnitExpGageWidth.
		int gageWidth = (int)( (float)PanelDetail.transform.FindChild("Footer/Unit/Exp/ExpGage/GageOn").GetComponent<UISprite>().width);

		// Three states: lock display off hides both icons; otherwise a nonzero lock_flg shows the
		// locked icon and zero shows the unlocked one.
		if (!isViewLock) {
			PanelDetail.transform.FindChild("Header/SpriteLock").gameObject.SetActive(false);
			PanelDetail.transform.FindChild("Header/SpriteUnLock").gameObject.SetActive(false);			
		} else if (lock_flg != 0 ){
			//ロック
			PanelDetail.transform.FindChild("Header/SpriteLock").gameObject.SetActive(true);
			PanelDetail.transform.FindChild("Header/SpriteUnLock").gameObject.SetActive(false);
		} else {
			//ロック解除
			PanelDetail.transform.FindChild("Header/SpriteLock").gameObject.SetActive(false);
			PanelDetail.transform.FindChild("Header/SpriteUnLock").gameObject.SetActive(true);
		}
		PanelDetail.transform.FindChild("Footer/Unit/Exp/ExpGage/GageOn").GetComponent<UISprite>().width = GetUnitExpGageWidth(unit_master, gageWidth);
		// Shows experience gained inside the current level over the experience that level needs;
		// at max level both sides come out equal, for example 50/50.
		PanelDetail.transform.FindChild("Footer/Unit/Exp/LabelFameNumber").GetComponent<UILabel>().text = GetUnitCurrentHavingExp(unit_master) + "/" + GetUnitCurrentLvExp(unit_master);

		PanelDetail.transform.FindChild("Footer/Unit/LabelHp").GetComponent<UILabel>().text = hp.ToString();
		PanelDetail.transform.FindChild("Footer/Unit/LabelAtk").GetComponent<UILabel>().text = atk.ToString();
		PanelDetail.transform.FindChild("Footer/Unit/LabelGenkaiToppa").GetComponent<UILabel>().text = limitCount.ToString();
		// Special units get "なし" and blank skill fields in place of master skill text.
		if (!SUJDefinition.isSpecialUnit(my_id)) {
			PanelDetail.transform.FindChild("Footer/Unit/LabelSkillName").GetComponent<UILabel>().text =my_skill.name + "  (Lv" + skillLv.ToString() + "/" + 5.ToString() + ")";
			PanelDetail.transform.FindChild("Footer/Unit/LabelSkillExplain").GetComponent<UILabel>().text =my_skill.getDescription(skillLv, my_m_unit.rare); 
			// Skill turns drop by one per skill level above 1; need_turn 10 at skill level 3 shows
			// 10 - (3 - 1) = 8.
			PanelDetail.transform.FindChild("Footer/Unit/LabelSkillTurn").GetComponent<UILabel>().text ="ターン：" + (my_skill.need_turn - ( skillLv - 1) ).ToString();
		} else {
			PanelDetail.transform.FindChild("Footer/Unit/LabelSkillName").GetComponent<UILabel>().text ="なし";
			PanelDetail.transform.FindChild("Footer/Unit/LabelSkillExplain").GetComponent<UILabel>().text =string.Empty; 
			PanelDetail.transform.FindChild("Footer/Unit/LabelSkillTurn").GetComponent<UILabel>().text =string.Empty;
		}

		PanelDetail.transform.FindChild("Footer/Unit/LabelUnitExplain").GetComponent<UILabel>().text = my_m_unit.description;

			// 特殊パネルか Maxであれば表示しない

		if (SUJDefinition.isSpecialUnit(my_id) || ( skillLv == 5 && lv == max_lv ) || scene_name != "UnitList" && scene_name != "UnitEdit") {
			PanelDetail.transform.FindChild("Header/SpriteToTraining").gameObject.SetActive(false);
		}
		// 覚醒ボタン
		if ( my_id >= 10000 ) {
			// Ids of 10000 and up get the awakening sprite, and onPressTraining reads this sprite
			// name to send the press to KakuseiMenu; a button already hidden above stays hidden.
			PanelDetail.transform.FindChild("Header/SpriteToTraining").GetComponent<UISprite>().spriteName = "mana_kakusei";
		}

			// 限界突破不可能な条件
			// 1. いると未所持
			// 2. 限界突破済み
		if ( my_id >= 9000 || limitCount == 3 || scene_name != "UnitList" && scene_name != "UnitEdit" ) {
			// Limit break is hidden for ids of 9000 and up, at limit count 3, or outside UnitList
			// and UnitEdit, with the same precedence as the training check.
			PanelDetail.transform.FindChild("Header/SpriteToLimitBreak").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Equipment counterpart of setUnitData; user_id must be a key of the member equip list. An
	/// entry whose m_equip_id is 0 has nothing to show, so the panel is destroyed.
	/// </summary>
	public void setEquipData ( int user_id, bool isViewLock = false, GameObject go = null, string sceneName = "") {
		unit_id = user_id;
		// Marks this panel as an equipment panel, so the lock request and scene switches use the
		// equip fields.
		unit_flg = false;

		// ロック用
		unit_object = go;

		PanelDetail = transform.parent.gameObject;
		scene_name = sceneName;
		// image Cache manager
		atlasManager = GameObject.Find ("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
		
		// Init
		PanelDetail.transform.localPosition = new Vector3(700f,0f);
		PanelDetail.transform.localScale = Vector3.one;

		t_member_equips_with_master equip_master = DataManager.Instance.GetTMemberEquipList()[user_id];
		int equip_id = equip_master.m_equip_id;
		if ( equip_id != 0 ) {
			PanelDetail.transform.FindChild("Footer/Unit").gameObject.SetActive(false);
			PanelDetail.transform.FindChild("Footer/Equip").gameObject.SetActive(true);
			PanelDetail.transform.FindChild("Header/SpriteAttribute").gameObject.SetActive(false);
			MoveDetailRight();
			HideEquipDetailExplain();

			//m_equip_id 画像
			int limitCount = equip_master.limit_count;
			int lv = equip_master.lv;
			int max_lv = equip_master.max_lv;
			int exp = equip_master.exp;
			// ロック用
			lock_flg = equip_master.lock_flg;

			Dictionary<int,m_equip_skills> skill_list = new MEquipSkill().getDataByGroup(equip_master.skill_group);

			// The name block moves left here, where the attribute icon is hidden, compared with
			// (8,16) on unit panels.
			PanelDetail.transform.FindChild("Header/NameRare").transform.localPosition = new Vector3(-35f,15f);
			PanelDetail.transform.FindChild("Header/NameRare/LabelUnitName").GetComponent<UILabel>().text = equip_master.name;
			SetUnitDetailRare(equip_master.rare);

			PanelDetail.transform.FindChild("Footer/Equip/LabelGenkaiToppa").GetComponent<UILabel>().text = limitCount.ToString();
			PanelDetail.transform.FindChild("Footer/Equip/LabelLevel").GetComponent<UILabel>().text = lv.ToString() + "/" + max_lv.ToString();
			PanelDetail.transform.FindChild("Footer/Equip/LabelCost").GetComponent<UILabel>().text = equip_master.cost.ToString();
			int gageWidth = (int)( (float)PanelDetail.transform.FindChild("Footer/Equip/Exp/ExpGage/GageOn").GetComponent<UISprite>().width);
			// Reads the full gauge width first and then shrinks it to the progress fraction, as on
			// the unit path.
			PanelDetail.transform.FindChild("Footer/Equip/Exp/ExpGage/GageOn").GetComponent<UISprite>().width = GetEquipExpGageWidth(equip_master, gageWidth);
			if (!isViewLock) {
				PanelDetail.transform.FindChild("Header/SpriteLock").gameObject.SetActive(false);
				PanelDetail.transform.FindChild("Header/SpriteUnLock").gameObject.SetActive(false);			
			} else if (lock_flg != 0 ){
				//ロック
				PanelDetail.transform.FindChild("Header/SpriteLock").gameObject.SetActive(true);
				PanelDetail.transform.FindChild("Header/SpriteUnLock").gameObject.SetActive(false);
			} else {
				//ロック解除
				PanelDetail.transform.FindChild("Header/SpriteLock").gameObject.SetActive(false);
				PanelDetail.transform.FindChild("Header/SpriteUnLock").gameObject.SetActive(true);
			}
			PanelDetail.transform.FindChild("Footer/Equip/Exp/LabelFameNumber").GetComponent<UILabel>().text = GetEquipCurrentHavingExp(equip_master) + "/" + GetEquipCurrentLvExp(equip_master);


			if (!SUJDefinition.isSpecialEquip(equip_id)) {
				// Equipment skills are keyed by group and level with ten entries per group; group
				// 2 at level 4 reads key (2 - 1) * 10 + 4 = 14, and that key has to exist in
				// skill_list.
				PanelDetail.transform.FindChild("Footer/Equip/LabelSkillName").GetComponent<UILabel>().text = skill_list[( equip_master.skill_group - 1) * 10 + lv].name;
				Debug.Log("equip_level:" + lv);
				Debug.Log("(me.skill_group-1)*10+equip_lv:" + (equip_master.skill_group-1)*10 + lv);
				PanelDetail.transform.FindChild("Footer/Equip/LabelSkillExplain").GetComponent<UILabel>().text = skill_list[( equip_master.skill_group - 1) * 10 + lv].description;
			} else {
				PanelDetail.transform.FindChild("Footer/Equip/LabelSkillName").GetComponent<UILabel>().text = "なし"; 
				PanelDetail.transform.FindChild("Footer/Equip/LabelSkillExplain").GetComponent<UILabel>().text = string.Empty;
			}

			PanelDetail.transform.FindChild("Footer/Equip/LabelEquipExplain").GetComponent<UILabel>().text = equip_master.description;

			// 特殊パネルか Maxであれば表示しない
			StartCoroutine( SetDetailEquipSprite(equip_id) );

			// Same precedence as the unit check: hidden for special equipment, at max level, or
			// outside UnitList and UnitEdit.
			if (SUJDefinition.isSpecialEquip(equip_id) || lv == max_lv || scene_name != "UnitList" && scene_name != "UnitEdit") {
				PanelDetail.transform.FindChild("Header/SpriteToTraining").gameObject.SetActive(false);
			}

			// 限界突破を表示しない場合
			// 1. 特殊武器の場合
			// 2. 最大限界突破の場合

			if (equip_id >= 10000) {
				// Equipment with id 10000 and up gets the awakening sprite that onPressTraining
				// checks.
				PanelDetail.transform.FindChild("Header/SpriteToTraining").GetComponent<UISprite>().spriteName = "mana_kakusei";
			}

			// Limit break is hidden for ids of 9000 and up or at limit count 3, and also outside
			// the two list scenes.
			bool hideLimitButton = false;
			if (equip_id >= 9000) {
				hideLimitButton = true;
			}

			if (limitCount == 3 && !hideLimitButton) {
				hideLimitButton = true;
			}

			if (hideLimitButton || scene_name != "UnitList" && scene_name != "UnitEdit") {
				PanelDetail.transform.FindChild("Header/SpriteToLimitBreak").gameObject.SetActive(false);
			}

		} else {
			// An empty equip slot (id 0) removes the panel without filling or tweening it.
			DestroyObject(PanelDetail);
		}
	}

	/// <summary>
	/// Experience span of the current level, taken from the level table: next-level total minus
	/// this-level total. With totals of 100 at level 5 and 150 at level 6, a level-5 unit returns
	/// 50. At max level it uses the previous span in its place, and a unit capped at level 1
	/// returns 0.
	/// </summary>
	public int GetUnitCurrentLvExp(t_member_units_with_master unitInfo) {
		if (unitInfo.max_lv == 1 && unitInfo.lv == 1) {
			return 0;
		} else if (unitInfo.max_lv == unitInfo.lv) {
			return DataManager.Instance.GetMLevelUnitList()[unitInfo.lv].exp - DataManager.Instance.GetMLevelUnitList()[unitInfo.lv - 1].exp;
		} else {
			return DataManager.Instance.GetMLevelUnitList()[unitInfo.lv + 1].exp - DataManager.Instance.GetMLevelUnitList()[unitInfo.lv].exp;
		}
	}

	/// <summary>
	/// Experience earned inside the current level: total exp minus the level's starting total, so
	/// 125 at level 5 with a start of 100 gives 25. At max level it returns the full span, which
	/// matches GetUnitCurrentLvExp.
	/// </summary>
	public int GetUnitCurrentHavingExp(t_member_units_with_master unitInfo) {
		if (unitInfo.max_lv == 1 && unitInfo.lv == 1) {
			return 0;
		} else if (unitInfo.max_lv == unitInfo.lv) {
			return DataManager.Instance.GetMLevelUnitList()[unitInfo.lv].exp - DataManager.Instance.GetMLevelUnitList()[unitInfo.lv - 1].exp;
		} else {
			Debug.Log("unitInfo.max_lv:" + unitInfo.max_lv + 
				", unitInfo.lv:" + unitInfo.lv + 
				", nextexp:" + DataManager.Instance.GetMLevelUnitList()[unitInfo.lv + 1].exp + 
				", unitInfo.exp:" + unitInfo.exp);
			return unitInfo.exp - DataManager.Instance.GetMLevelUnitList()[unitInfo.lv].exp;
		}
	}

	/// <summary>
	/// Gauge width in pixels: full width for a level-1 cap or at max level, otherwise the full
	/// width times the earned fraction. With a width of 200, 25 earned and a span of 50, the ratio
	/// 0.5 (no digits beyond two) gives 100.
	/// </summary>
	public int GetUnitExpGageWidth(t_member_units_with_master unitInfo, int gageWidth) {
		if (unitInfo.max_lv == 1 && unitInfo.lv == 1) {
			// 最大 LvがLv1の場合、使用しないどころか0固定
			return gageWidth;
		} else if (unitInfo.max_lv == unitInfo.lv) {
			// Maxの場合は入っていれる。
			return gageWidth;
		} else {
			int currentLvExp = GetUnitCurrentLvExp(unitInfo);
			int expGage = GetUnitCurrentHavingExp(unitInfo);
			// The fraction is passed to Utility.ToRoundDown with 2 before it is scaled.
			float progressExpNum = (float)Utility.ToRoundDown((float) expGage / (float) currentLvExp, 2);
			if (progressExpNum == 0) {
				// A zero fraction is replaced by 0.001 before scaling; with a width of 200 this
				// gives 0.2, which the int cast turns into 0.
				progressExpNum = 0.001f;
			}
			return (int)(gageWidth * (progressExpNum));
		}
	}

	/// <summary>
	/// Same level-table span as GetUnitCurrentLvExp, read from the equipment level table.
	/// </summary>
	public int GetEquipCurrentLvExp(t_member_equips_with_master equipInfo) {
		if (equipInfo.max_lv == 1 && equipInfo.lv == 1) {
			return 0;
		} else if (equipInfo.max_lv == equipInfo.lv) {
			return DataManager.Instance.GetMLevelEquipList()[equipInfo.lv].exp - DataManager.Instance.GetMLevelEquipList()[equipInfo.lv - 1].exp;
		} else {
			return DataManager.Instance.GetMLevelEquipList()[equipInfo.lv + 1].exp - DataManager.Instance.GetMLevelEquipList()[equipInfo.lv].exp;
		}
	}

	/// <summary>
	/// Experience earned inside the current equipment level, with the same max-level and level-1
	/// cases as the unit version.
	/// </summary>
	public int GetEquipCurrentHavingExp(t_member_equips_with_master equipInfo) {
		if (equipInfo.max_lv == 1 && equipInfo.lv == 1) {
			return 0;
		} else if (equipInfo.max_lv == equipInfo.lv) {
			return DataManager.Instance.GetMLevelEquipList()[equipInfo.lv].exp - DataManager.Instance.GetMLevelEquipList()[equipInfo.lv - 1].exp;
		} else {
			Debug.Log("unitInfo.max_lv:" + equipInfo.max_lv + 
				", unitInfo.lv:" + equipInfo.lv + 
				", nextexp:" + DataManager.Instance.GetMLevelUnitList()[equipInfo.lv + 1].exp + 
				", unitInfo.exp:" + equipInfo.exp);
			return equipInfo.exp - DataManager.Instance.GetMLevelEquipList()[equipInfo.lv].exp;
		}
	}

	/// <summary>
	/// Equipment version of the gauge calculation; same cases and the same 0.001 substitute for a
	/// zero fraction.
	/// </summary>
	public int GetEquipExpGageWidth(t_member_equips_with_master equipInfo, int gageWidth) {
		if (equipInfo.max_lv == 1 && equipInfo.lv == 1) {
			// 最大 LvがLv1の場合、使用しないどころか0固定
			return gageWidth;
		} else if (equipInfo.max_lv == equipInfo.lv) {
			// Maxの場合は入っていれる。
			return gageWidth;
		} else {
			int currentLvExp = GetEquipCurrentLvExp(equipInfo);
			int expGage = GetEquipCurrentHavingExp(equipInfo);
			float progressExpNum = (float)Utility.ToRoundDown((float) expGage / (float) currentLvExp, 2);
			if (progressExpNum == 0) {
				progressExpNum = 0.001f;
			}
			return (int)(gageWidth * (progressExpNum));
		}
	}

	/// <summary>
	/// Slides the panel from x=700 to 0. ResetToBeginning rewinds the tween so it replays on a
	/// reused panel.
	/// </summary>
	public void MoveDetailRight() {
		TweenPosition tween = PanelDetail.GetComponent<TweenPosition>();
		tween.from.x = 700f;
		tween.from.y = 0f;
		tween.to.x = 0f;
		tween.to.y = 0f;
		tween.ResetToBeginning();
		tween.enabled = true;
		tween.enabled = true;
	}
	/// <summary>
	/// Slides the panel back to x=700 and sets deleteObject as the finish callback, so the panel is
	/// destroyed only after the slide-out ends; Set replaces any earlier finish delegates.
	/// </summary>
	public void MoveDetailLeft() {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
		TweenPosition tween = PanelDetail.GetComponent<TweenPosition>();
		tween.from.x = 0f;
		tween.from.y = 0f;
		tween.to.x = 700f;
		tween.to.y = 0f;
		tween.ResetToBeginning();
		tween.enabled = true;		
		tween.enabled = true;
		EventDelegate.Set(tween.onFinished, deleteObject);
	}

	/// <summary>
	/// Destroys the whole panel, not just this component.
	/// </summary>
	public void deleteObject () {
		DestroyObject(PanelDetail);
		Debug.Log("delete");
	}

	// UnitDetailの説明を表示
	public void ShowUnitDetailExplain() {
		// Shows the explanation and its background, then points the info button's message at
		// HideUnitDetailExplain, so each press toggles.
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		PanelDetail.transform.FindChild("Footer/Unit/LabelUnitExplain").gameObject.SetActive(true);
		PanelDetail.transform.FindChild("Footer/Unit/SpriteUnitExplainBK").gameObject.SetActive(true);
		PanelDetail.transform.FindChild("Footer/Unit/ButtonViewExplain").GetComponent<UISprite>().spriteName = "st_btn-hd";
		PanelDetail.transform.FindChild("Footer/Unit/ButtonViewExplain").GetComponent<UIButtonMessage>().functionName = "HideUnitDetailExplain";
	}
	
	// UnitDetailの説明を非表示
	public void HideUnitDetailExplain() {
		// Hides the explanation and points the button back at ShowUnitDetailExplain; setUnitData
		// also calls this, so the click sound plays on open.
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		PanelDetail.transform.FindChild("Footer/Unit/LabelUnitExplain").gameObject.SetActive(false);
		PanelDetail.transform.FindChild("Footer/Unit/SpriteUnitExplainBK").gameObject.SetActive(false);
		PanelDetail.transform.FindChild("Footer/Unit/ButtonViewExplain").GetComponent<UISprite>().spriteName = "info_btn-hd";
		PanelDetail.transform.FindChild("Footer/Unit/ButtonViewExplain").GetComponent<UIButtonMessage>().functionName = "ShowUnitDetailExplain";
	}
	// EquipDetailの説明を表示
	public void ShowEquipDetailExplain() {
		// Equipment version of the toggle, which rewires the button to HideEquipDetailExplain.
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		PanelDetail.transform.FindChild("Footer/Equip/LabelEquipExplain").gameObject.SetActive(true);
		PanelDetail.transform.FindChild("Footer/Equip/SpriteEquipExplainBK").gameObject.SetActive(true);
		PanelDetail.transform.FindChild("Footer/Equip/ButtonViewExplain").GetComponent<UISprite>().spriteName = "st_btn-hd";
		PanelDetail.transform.FindChild("Footer/Equip/ButtonViewExplain").GetComponent<UIButtonMessage>().functionName = "HideEquipDetailExplain";
	}
	// EquipDetailの説明を非表示
	public void HideEquipDetailExplain() {
		// Hides the equipment explanation; setEquipData calls it during setup, as on the unit
		// path.
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		PanelDetail.transform.FindChild("Footer/Equip/LabelEquipExplain").gameObject.SetActive(false);
		PanelDetail.transform.FindChild("Footer/Equip/SpriteEquipExplainBK").gameObject.SetActive(false);
		PanelDetail.transform.FindChild("Footer/Equip/ButtonViewExplain").GetComponent<UISprite>().spriteName = "info_btn-hd";
		PanelDetail.transform.FindChild("Footer/Equip/ButtonViewExplain").GetComponent<UIButtonMessage>().functionName = "ShowEquipDetailExplain";
	}
	/// <summary>
	/// Turns on the first rare star sprites out of six: rare 3 shows stars 1 to 3 and hides 4 to 6,
	/// rare 6 or more shows all, and 0 or less shows none.
	/// </summary>
	void SetUnitDetailRare(int rare) {
		for ( int n = 1; n <= 6; n++) {
			if ( n <= rare) {
				PanelDetail.transform.FindChild(string.Format("Header/NameRare/SpriteRare{0}", n)).gameObject.SetActive(true);
			} else {
				PanelDetail.transform.FindChild(string.Format("Header/NameRare/SpriteRare{0}", n)).gameObject.SetActive(false);
			}
		}
	}

	// ロック関連
	void onPressLock() {
		// Sends the opposite of the current lock_flg (0 becomes 1, anything else becomes 0); the
		// icons change only in CallBackLock, once the reply arrives.
		Hashtable post = new Hashtable();
		post.Add("lock_flg", ( (lock_flg == 0 )? (1) : (0) ) );
		string url = string.Empty;
		// unit_flg picks both the id field name and the endpoint, so a unit id is never sent to
		// the equipment lock request.
		if (unit_flg) {
			post.Add("base_t_unit_id",unit_id);
			url = "http://game.example/public_html/ArcanaFiling/index.php/lock/exec";
		} else {
			post.Add("base_t_equip_id",unit_id);
			url = "http://game.example/public_html/ArcanaFiling/index.php/equip_lock/exec";
		}

		WwwUtility wu = new WwwUtility();
		StartCoroutine( wu.PostRequest(url, post, CallBackLock, false) );
	}

	public void CallBackLock(string json, string resultCode) {
		// The reply must hold a lock_flg field that parses as an int; that value, not the
		// requested one, becomes the new state.
		IDictionary dicData = (IDictionary)Json.Deserialize(json);
		lock_flg = int.Parse(dicData["lock_flg"].ToString());

		// Nonzero shows the locked icon and replays the "locked" label's fade and move tweens from
		// the start; zero does the same for the unlocked label.
		if (lock_flg != 0) {
			PanelDetail.transform.FindChild("Header/SpriteLock").gameObject.SetActive(true);
			PanelDetail.transform.FindChild("Header/SpriteUnLock").gameObject.SetActive(false);
			// ロック状態時には、ロックボタンの所に”ロック状態にしました”テキストを表示させる。
			PanelDetail.transform.FindChild("Header/LabelLock").gameObject.SetActive(true);
			PanelDetail.transform.FindChild("Header/LabelUnLock").gameObject.SetActive(false);
			TweenAlpha alpha = PanelDetail.transform.FindChild("Header/LabelLock").GetComponent<TweenAlpha>();
			TweenPosition pos = PanelDetail.transform.FindChild ("Header/LabelLock").GetComponent<TweenPosition> ();
			alpha.ResetToBeginning ();
			alpha.PlayForward ();
			pos.ResetToBeginning ();
			pos.PlayForward ();
		} else {
			PanelDetail.transform.FindChild("Header/SpriteLock").gameObject.SetActive(false);
			PanelDetail.transform.FindChild("Header/SpriteUnLock").gameObject.SetActive(true);
			// ロック外し状態時には、ロックボタンの所に”ロックを外しました”テキストを表示させる。
			PanelDetail.transform.FindChild("Header/LabelLock").gameObject.SetActive(false);
			PanelDetail.transform.FindChild("Header/LabelUnLock").gameObject.SetActive(true);
			TweenAlpha alpha = PanelDetail.transform.FindChild("Header/LabelUnLock").GetComponent<TweenAlpha>();
			TweenPosition pos = PanelDetail.transform.FindChild ("Header/LabelUnLock").GetComponent<TweenPosition> ();
			alpha.ResetToBeginning ();
			alpha.PlayForward ();
			pos.ResetToBeginning ();
			pos.PlayForward ();
		}

		// データ再セット
		DataManager.Instance.SetTMemberUnitList();
		DataManager.Instance.SetTMemberEquipList();

		// 一覧で使われているときは一覧のデータも更新する
		if (scene_name == "UnitList") {
			// Only UnitList has its row updated, through the GameObject passed to setUnitData or
			// setEquipData.
			UnitListManager unitListManager = GameObject.Find ("MenusUnitListManager").GetComponent<UnitListManager>();
			unitListManager.SetUnitLock(unit_object, lock_flg);
		}
	}

	/// <summary>
	/// Shows the loading indicator, stores the unit's atlas in the cache on first use, waits one
	/// frame, then assigns the cached atlas and sprite name and hides the indicator. When no atlas
	/// was stored, the Hashtable returns null for the missing key and the sprite gets a null atlas.
	/// </summary>
	IEnumerator SetDetailUnitSprite ( int unitId ) {
		UISprite sprite = PanelDetail.transform.FindChild("UnitEdit_DetailUnit").GetComponent<UISprite>();
		PanelDetail.transform.FindChild("UnitEdit_DetailUnit/Indicator").gameObject.SetActive(true);		

		string atlasName = SUJAtlasCacheManager.GetUnitAtlasName(unitId);
		string bundleName = SUJAtlasCacheManager.GetUnitAssetBundleName(unitId);
		if (!AtlasListUnit.Contains(unitId) ) {
			if (atlasManager!= null) {
				AtlasListUnit[unitId] = atlasManager.GetAtlas(atlasName, bundleName);
			}
		}
		yield return null;
		sprite.atlas = (UIAtlas)AtlasListUnit[unitId];

		// スプライト名は　alt_[m_unit_id]-hd のような形式で保存されている。
		sprite.spriteName = SUJAtlasCacheManager.GetUnitSpriteName(unitId);

		PanelDetail.transform.FindChild("UnitEdit_DetailUnit/Indicator").gameObject.SetActive(false);
		yield return null;
	}

	/// <summary>
	/// Same loading steps as SetDetailUnitSprite, using the equipment atlas, bundle and sprite
	/// names and the equipment cache.
	/// </summary>
	IEnumerator SetDetailEquipSprite ( int equipId ) {
		UISprite sprite = PanelDetail.transform.FindChild("UnitEdit_DetailUnit").GetComponent<UISprite>();
		PanelDetail.transform.FindChild("UnitEdit_DetailUnit/Indicator").gameObject.SetActive(true);		

		string atlasName = SUJAtlasCacheManager.GetEquipAtlasName(equipId);
		string bundleName = SUJAtlasCacheManager.GetEquipAssetBundleName(equipId);
		if (!AtlasListEquip.Contains(equipId) ) {
			if (atlasManager!= null) {
				AtlasListEquip[equipId] = atlasManager.GetAtlas(atlasName, bundleName);
			}
		}
		yield return null;
		sprite.atlas = (UIAtlas)AtlasListEquip[equipId];

		// スプライト名は　alt_[m_unit_id]-hd のような形式で保存されている。
		sprite.spriteName = SUJAtlasCacheManager.GetEquipSpriteName(equipId);

		PanelDetail.transform.FindChild("UnitEdit_DetailUnit/Indicator").gameObject.SetActive(false);
		yield return null;
	}

	/// <summary>
	/// Ignored while a scene load is in progress. It stores the mix type and the starting id in
	/// PlayerPrefs and saves them before switching to UnitLimitBreak, so the next scene can read
	/// them.
	/// </summary>
	void onPressToLimitbreak() {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		if (!SceneLoader.instance.sceanLoaderStart) {
			if (unit_flg) {
				PlayerPrefs.SetInt("DungeonSelect.MixType", (int)UnitEdit.MIX_TYPE.UNIT);
				PlayerPrefs.SetInt("UnitLimitBreak.UnitStartId", unit_id);
			} else {
				PlayerPrefs.SetInt("DungeonSelect.MixType", (int)UnitEdit.MIX_TYPE.EQUIP);
				PlayerPrefs.SetInt("UnitLimitBreak.EquipStartId", unit_id);
			}
			PlayerPrefs.Save();
			SceneLoader.instance.SendMessage("SwitchSubScene", "UnitLimitBreak");
		}
	}

	/// <summary>
	/// go is the pressed button: the awakening sprite set in setup sends the press to KakuseiMenu,
	/// and any other sprite stores the mix type and starting id and opens UnitTraining.
	/// </summary>
	void onPressTraining(GameObject go) {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		if (!SceneLoader.instance.sceanLoaderStart) {
			if ( go.GetComponent<UISprite> ().spriteName == "mana_kakusei") {
				SceneLoader.instance.SendMessage("SwitchSubScene", "KakuseiMenu");
			} else {
				if (unit_flg) {
					PlayerPrefs.SetInt("DungeonSelect.MixType", (int)UnitEdit.MIX_TYPE.UNIT);
					PlayerPrefs.SetInt("UnitTraining.UnitStartId", unit_id);
				} else {
					PlayerPrefs.SetInt("DungeonSelect.MixType", (int)UnitEdit.MIX_TYPE.EQUIP);
					PlayerPrefs.SetInt("UnitTraining.EquipStartId", unit_id);
				}
				PlayerPrefs.Save();		
				SceneLoader.instance.SendMessage("SwitchSubScene", "UnitTraining");
			}
		}
	}
}

/*
 * Plays a staged "mix" animation inside PanelEffect for either a unit or an equipment item, then
 * hands over to the result panel. One of the two StartMixAnimation overloads fills PanelResult
 * with before and after values, reads the gains from the server JSON, builds the intro and
 * material frame prefabs hidden, sets CurrentStatus to InitFlush and turns isAnimating on. From
 * then on Update adds frame time to timer and calls SetNextAnimation once per frame. That method
 * moves through the TrainingAnimationStatus values in declaration order, using isUnitMix to pick
 * the unit or equipment data. Some states wait on timer, on a spawned clone leaving PanelEffect,
 * or on the gage bar finishing. At MAX, or when called from outside after InitFlush, QuitAnimation
 * shows the result panel, restores the menu header and footer, and destroys the spawned effects.
 */
using UnityEngine;
using System.Collections;

public class TrainingAnimationManager : MonoBehaviour
{
	/* ========================================================================= */
	
	/* editor */
	[SerializeField] private GameObject PrefabInitFlush;
	/// <summary>
	/// Instantiated into PrefabFrameInstance; it must have children UnitMixStage02_01 to
	/// UnitMixStage02_10, one per material slot, because the fill and reveal loops look them up by
	/// those names.
	/// </summary>
	[SerializeField] private GameObject PrefabUnitSetFrame;
	/// <summary>
	/// PrefabUnitMove1 to PrefabUnitMove10 are gathered into PrefabUnitMoveLights by index.
	/// MergeFlush waits on a child named UnitMixStage02_lightNN(Clone), where NN is the material
	/// count. Unity names an instance after its prefab with "(Clone)" appended, so the prefab used
	/// for the last material needs the matching name for that wait to work.
	/// </summary>
	[SerializeField] private GameObject PrefabUnitMove1;
	[SerializeField] private GameObject PrefabUnitMove2;
	[SerializeField] private GameObject PrefabUnitMove3;
	[SerializeField] private GameObject PrefabUnitMove4;
	[SerializeField] private GameObject PrefabUnitMove5;
	[SerializeField] private GameObject PrefabUnitMove6;
	[SerializeField] private GameObject PrefabUnitMove7;
	[SerializeField] private GameObject PrefabUnitMove8;
	[SerializeField] private GameObject PrefabUnitMove9;
	[SerializeField] private GameObject PrefabUnitMove10;
	/// <summary>
	/// Intro view of the item being mixed; it needs a child
	/// Training_UnitMixStageLvup_Unit_Start_Intro carrying a UISprite.
	/// </summary>
	[SerializeField] private GameObject PrefabTrainingBase;
	[SerializeField] private GameObject PrefabLevelUp;
	[SerializeField] private GameObject PrefabSkillUp;
	/// <summary>
	/// After-mix status view; CreateStatusEffect looks up the
	/// Training_UnitMixStageLvup_Unit_Status_Intro_01 and _02 paths inside it.
	/// </summary>
	[SerializeField] private GameObject PrefabTrainingBase2;
	/// <summary>
	/// CreateStatusEffect spawns PrefabMixSuccessGreat instead of this one when greatFlg is set.
	/// </summary>
	[SerializeField] private GameObject PrefabMixSuccess;
	[SerializeField] private GameObject PrefabMixSuccessGreat;
	/// <summary>
	/// Parent of every spawned effect. ClearPanelEffect destroys all of its children except
	/// BackGround and Gage.
	/// </summary>
	[SerializeField] private GameObject PanelEffect; /* Panel Animation */
	[SerializeField] private GameObject PanelResult;   /* unit part */
	/// <summary>
	/// Made active only during AddExp; its GageBar child carries the TrainingGageBar that animates
	/// the exp gain.
	/// </summary>
	[SerializeField] private GameObject ObjectGage;   /* exp gage */
	[SerializeField] private GameObject GUIPanelTop;   /*top bar of Panel*/
	
	/* memory */
	private TrainingAnimationStatus CurrentStatus = TrainingAnimationStatus.InitFlush;
	/// <summary>
	/// Update does nothing while this is false. Both StartMixAnimation overloads turn it on, and
	/// QuitAnimation turns it off.
	/// </summary>
	private bool isAnimating = false;
	
	/// <summary>
	/// Master ids of the materials; the list's length sets how many frame slots and move lights are
	/// used. PrefabUnitMoveLights and the frame both hold 10 entries, so the list can have at most
	/// 10 ids.
	/// </summary>
	private ArrayList unitMIdList;
	private ArrayList equipMIdList;
	
	/// <summary>
	/// The ...Pre fields hold the record as it was before the mix. unitData and equipData are read
	/// again from DataManager under the same id, so they give the after values.
	/// </summary>
	private t_member_units_with_master unitDataPre;
	private t_member_units_with_master unitData;
	
	private t_member_equips_with_master equipDataPre;
	private t_member_equips_with_master equipData;
	
	private string postedJson;
	/// <summary>
	/// Gains parsed from the up_status object. TryParse leaves 0 when the text is not an integer,
	/// and QuitAnimation resets them all to 0.
	/// </summary>
	private int upLv;
	private int upExp;
	private int upHp;
	private int upAtk;
	private int upSkillLv;
	/// <summary>
	/// True only when great_flg parsed as true; it picks the success prefab in CreateStatusEffect.
	/// </summary>
	private bool greatFlg;
	
	/// <summary>
	/// Start intro instance; SetUnits1 activates it and CreateStatusEffect destroys it.
	/// </summary>
	private GameObject PrefabBaseInstance;
	private GameObject PrefabFrameInstance;
	private GameObject[] PrefabUnitMoveLights;
	/// <summary>
	/// Status view instance; while it compares non-null, CreateStatusEffect returns early.
	/// ClearPanelEffect destroys it as a child of PanelEffect, and Unity's overloaded equality then
	/// makes it compare equal to null, so the next run builds a fresh one.
	/// </summary>
	private GameObject PrefabBaseInstance2;
	/// <summary>
	/// Chooses the unit branch or the equipment branch of SetNextAnimation and CreateStatusEffect.
	/// </summary>
	private bool isUnitMix;

	private SUJAtlasCacheManager atlasManager;

	/// <summary>
	/// Seconds gathered by Update while animating; each timed state resets it to 0 when it acts.
	/// </summary>
	float timer = .0f;
	/// <summary>
	/// Gap of 0.1 s between revealing material slots, and before the move lights start.
	/// </summary>
	float timeDispUnit = .1f;
	/// <summary>
	/// The status view stays up for 5 s before MAX is reached.
	/// </summary>
	float timeDispStatus = 5.0f;
	/// <summary>
	/// One-based number of the next frame slot to reveal during the SetUnits states.
	/// </summary>
	int sozaiCounter = 1;

	/// <summary>
	/// Only SetUnits1 and SetUnits2 are entered in practice. SetUnits1 steps to SetUnits2, and that
	/// shared case jumps straight to MoveUnits when it is done, so SetUnits3 to SetUnits10 only
	/// give the shared case labels.
	/// </summary>
	public enum TrainingAnimationStatus
	{
		InitFlush,
		SetUnits1,
		SetUnits2,
		SetUnits3,
		SetUnits4,
		SetUnits5,
		SetUnits6,
		SetUnits7,
		SetUnits8,
		SetUnits9,
		SetUnits10,
		MoveUnits,
		MergeFlush,
		AddExp,
		DispStatus,
		MAX,
	}
	
	/* ======================================================================== */
	private void SetUnitDetailRare(int rare) {
		// Turns on stars SpriteRare1 to SpriteRare6 in PanelResult's Header up to rare, and turns
		// the rest off. For example, rare 4 shows 1 to 4 and hides 5 and 6; rare 0 hides all six.
		// CreateStatusEffect also calls this, and it writes to PanelResult, not to the status
		// prefab.
		Transform tp = PanelResult.transform.FindChild("Header");
		for(var i=1; i<=6; i++){
			if(i<=rare){
				tp.FindChild(string.Format("SpriteRare{0}",i)).gameObject.SetActive(true);
			}
			else{
				tp.FindChild(string.Format("SpriteRare{0}",i)).gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Unity runs Destroy at the end of the frame, so the loop still sees every child while it
	/// walks them. Gage and BackGround are kept because they belong to the panel itself, not to a
	/// run.
	/// </summary>
	private void ClearPanelEffect() {
		PrefabBaseInstance = null;
		
		foreach(Transform nonactive in PanelEffect.transform) {
			if( nonactive.name == "BackGround" || nonactive.name == "Gage") {
				continue;
			}
			Destroy(nonactive.gameObject);
		}
	}

	/*========================================================================= */
	public void StartMixAnimation(ArrayList equipMasterIdList, t_member_equips_with_master equipDataPre, string mixResultJson){
		
		// Equipment version of the setup; all later steps read isUnitMix to choose equipment data.
		isUnitMix = false;
		// Hides the main menu header and footer for the whole animation; QuitAnimation shows them
		// again.
		GameObject.Find("MenuManager").GetComponent<MainMenuManager>().VisibleHeaderFooter (false);
		// Removes effects left from an earlier run before this one builds new ones.
		ClearPanelEffect();
		// Index i maps material i to PrefabUnitMove(i+1); MoveUnits indexes this array by material
		// position.
		PrefabUnitMoveLights = new GameObject[] {PrefabUnitMove1, PrefabUnitMove2, PrefabUnitMove3, PrefabUnitMove4, PrefabUnitMove5, PrefabUnitMove6, PrefabUnitMove7, PrefabUnitMove8, PrefabUnitMove9, PrefabUnitMove10 };
		equipMIdList = equipMasterIdList;
		postedJson = mixResultJson;
		this.equipDataPre = equipDataPre;
		// Expects an up_status object with lv, exp, hp, atk and great_flg keys; each value is
		// turned into text before parsing.
		var d = MiniJSON.Json.Deserialize(postedJson) as System.Collections.IDictionary;
		var val = d ["up_status"] as System.Collections.IDictionary;
		int.TryParse( val["lv"].ToString() , out upLv);
		int.TryParse( val["exp"].ToString() , out upExp);
		int.TryParse( val["hp"].ToString() , out upHp);
		int.TryParse( val["atk"].ToString() , out upAtk);
		// Compares without regard to case, so "true" and "True" both set the flag.
		greatFlg = string.Equals(val["great_flg"].ToString(), "true", System.StringComparison.OrdinalIgnoreCase) ? true : false;
		
		var panelH = PanelResult.transform.FindChild ("Header");
		var panelF = PanelResult.transform.FindChild ("Footer");
		// Must run after DataManager holds the post-mix record; the labels below set the after
		// values from equipData against the before values from equipDataPre.
		equipData =  SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[equipDataPre.id];
		panelH.FindChild("LabelUnitName").GetComponent<UILabel>().text = equipData.name;
		panelF.FindChild("LabelLevel").GetComponent<UILabel>().text = equipDataPre.lv.ToString();
		// "(Max)" appears only when the item is at its max level and the mix did not change it.
		// For example, with max 50, pre 50 and after 50 it shows "(Max)"; with pre 49 and after 50
		// it shows the arrow and 50.
		if (equipData.max_lv == equipData.lv && equipData.lv == equipDataPre.lv) {
			panelF.FindChild ("LabelLevelArrow").gameObject.SetActive(false);
			panelF.FindChild ("LabelLevelPost").GetComponent<UILabel>().text = "(Max)";
		} else {
			panelF.FindChild ("LabelLevelArrow").gameObject.SetActive(true);
			panelF.FindChild ("LabelLevelPost").GetComponent<UILabel>().text = equipData.lv.ToString();
		}
		UnitTrainingManager comp = GameObject.Find("MenusUnitTrainingManager").GetComponent<UnitTrainingManager>();
		panelF.FindChild("LabelExp").GetComponent<UILabel>().text = string.Format("{0}/{1}",comp.GetEquipCurrentHavingExp(equipData), comp.GetEquipCurrentLvExp(equipData));
		// 178 is the full width passed in for this gage; UnitTrainingManager scales it to the
		// current exp.
		panelF.FindChild("SpriteUnitExpGage2").GetComponent<UIWidget>().width = comp.GetEquipExpGageWidth(equipData, 178);
		panelF.FindChild ("LabelGenkaiToppa").GetComponent<UILabel>().text = equipData.limit_count.ToString();
		panelF.FindChild ("LabelCost").GetComponent<UILabel>().text = equipData.cost.ToString();
		panelF.FindChild("LabelHpPost").GetComponent<UILabel>().text = equipData.hp.ToString();
	    panelF.FindChild("LabelHp").GetComponent<UILabel>().text = equipDataPre.hp.ToString();
		panelF.FindChild("LabelAtkPost").GetComponent<UILabel>().text = equipData.atk.ToString();
		panelF.FindChild("LabelAtk").GetComponent<UILabel>().text = equipDataPre.atk.ToString();
		SetUnitDetailRare(equipData.rare);
		var skillinfo = SingletonMonoBehaviour<DataManager>.Instance.getEquipSkills(equipData.skill_group,equipData.lv);
		// Skill labels are filled only for equipment that is not special; otherwise they keep
		// whatever text they had.
		if(!SUJDefinition.isSpecialEquip(equipData.m_equip_id)){
			panelF.FindChild ("LabelSkillName").GetComponent<UILabel> ().text = skillinfo.name;
			panelF.FindChild ("LabelSkillExplain").GetComponent<UILabel> ().text = skillinfo.description;
		}
		panelF.FindChild ("LabelUnitExplain").GetComponent<UILabel>().text = equipData.description.ToString();
		// Equipment has no skill turn or attribute, so that label is emptied and the attribute
		// icon hidden; the unit overload sets both.
		panelF.FindChild ("LabelSkillTurn").gameObject.GetComponent<UILabel>().text = string.Empty;
		panelH.FindChild ("SpriteAttribute").gameObject.SetActive (false);
		
		var pUnit = this.PanelResult.transform.FindChild("UnitEdit_DetailUnit").gameObject;
		UISprite uisMain = pUnit.GetComponent<UISprite> ();
		uisMain.atlas = atlasManager.GetEquipAtlas(equipData.m_equip_id);
		uisMain.spriteName = SUJAtlasCacheManager.GetEquipSpriteName (equipData.m_equip_id);
		

		// Built hidden at the panel origin; SetUnits1 shows it once the intro clone is gone.
		PrefabBaseInstance = (GameObject)Instantiate(PrefabTrainingBase, Vector3.zero, Quaternion.identity);
		PrefabBaseInstance.transform.parent = PanelEffect.transform;
		PrefabBaseInstance.transform.localScale = Vector3.one;
		PrefabBaseInstance.transform.localPosition = Vector3.zero;
		PrefabBaseInstance.SetActive (false);
		var uispBase = PrefabBaseInstance.transform.FindChild ("Training_UnitMixStageLvup_Unit_Start_Intro").GetComponent<UISprite> ();
		uispBase.atlas = atlasManager.GetEquipAtlas (equipData.m_equip_id);
		uispBase.spriteName = SUJAtlasCacheManager.GetEquipSpriteName (equipData.m_equip_id);

		PrefabFrameInstance = (GameObject)Instantiate(PrefabUnitSetFrame, Vector3.zero, Quaternion.identity);
		PrefabFrameInstance.transform.parent = PanelEffect.transform;
		PrefabFrameInstance.transform.localScale = Vector3.one;
		PrefabFrameInstance.transform.localPosition = Vector3.zero;
		PrefabFrameInstance.SetActive (false);
		
		// Fills every slot numbered up to the material count with an icon and hides all ten. For
		// example, with 3 materials, slots 01 to 03 get icons, slots 04 to 10 keep their prefab
		// sprite, and SetUnits and MoveUnits only touch 01 to 03.
		for (int i = 0; i < 10; i++) {
			UISprite sprite = PrefabFrameInstance.transform.FindChild(string.Format("UnitMixStage02_{0:D2}", i+1)).GetComponent<UISprite>();
			if(i<equipMasterIdList.Count ){
				int mId =  (int)equipMasterIdList[i];
				sprite.atlas = atlasManager.GetEquipListAtlas(mId);
				sprite.spriteName = SUJAtlasCacheManager.GetEquipListSpriteName(mId);
			}
			sprite.gameObject.SetActive(false);
		}
		
		// Panel is shown now, while the prefabs inside it stay hidden until their states activate
		// them.
		PanelEffect.SetActive (true);

		// The first Update after this enters InitFlush.
		CurrentStatus = TrainingAnimationStatus.InitFlush;
		isAnimating = true;
	}

	/// <summary>
	/// Unit version of the setup. It runs the same steps as the equipment overload, and adds skill
	/// level, skill turns and the attribute icon, and uses face sprites for the material slots.
	/// </summary>
	public void StartMixAnimation(ArrayList unitMasterIdList,  t_member_units_with_master unitDataPre,  string mixResultJson){
		
		isUnitMix = true;
		GameObject.Find("MenuManager").GetComponent<MainMenuManager>().VisibleHeaderFooter (false);
		ClearPanelEffect();
		PrefabUnitMoveLights = new GameObject[] {PrefabUnitMove1, PrefabUnitMove2, PrefabUnitMove3, PrefabUnitMove4, PrefabUnitMove5, PrefabUnitMove6, PrefabUnitMove7, PrefabUnitMove8, PrefabUnitMove9, PrefabUnitMove10 };
		unitMIdList = unitMasterIdList;
		postedJson = mixResultJson;
		this.unitDataPre = unitDataPre;
		var d = MiniJSON.Json.Deserialize(postedJson) as System.Collections.IDictionary;
		var val = d ["up_status"] as System.Collections.IDictionary;
		int.TryParse( val["lv"].ToString() , out upLv);
		int.TryParse( val["exp"].ToString() , out upExp);
		int.TryParse( val["hp"].ToString() , out upHp);
		int.TryParse( val["atk"].ToString() , out upAtk);
		int.TryParse( val["skill_lv"].ToString() , out upSkillLv);
		// Compares exactly to "True", so "true" in lower case leaves greatFlg false.
		greatFlg = (val["great_flg"].ToString() == "True") ? true : false;
		
		var panelH = PanelResult.transform.FindChild ("Header");
		var panelF = PanelResult.transform.FindChild ("Footer");
		unitData =  SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[unitDataPre.id];
			panelH.FindChild("LabelUnitName").GetComponent<UILabel>().text = unitData.name;
			panelF.FindChild("LabelLevel").GetComponent<UILabel>().text = unitDataPre.lv.ToString();
			// Here the max test reads max_lv from the pre-mix record, while the equipment overload
			// reads it from the after record.
			if(unitDataPre.max_lv == unitDataPre.lv && unitData.lv == unitDataPre.lv){
				panelF.FindChild("LabelLevelArrow").gameObject.SetActive(false);
				panelF.FindChild("LabelLevelPost").GetComponent<UILabel>().text = "(Max)";
				
			}
			else{
				panelF.FindChild("LabelLevelArrow").gameObject.SetActive(true);
				panelF.FindChild("LabelLevelPost").GetComponent<UILabel>().text = unitData.lv.ToString();
            }
			UnitTrainingManager comp = GameObject.Find("MenusUnitTrainingManager").GetComponent<UnitTrainingManager>();
			panelF.FindChild("LabelExp").GetComponent<UILabel>().text = string.Format("{0}/{1}",comp.GetUnitCurrentHavingExp(unitData), comp.GetUnitCurrentLvExp(unitData));
			panelF.FindChild("SpriteUnitExpGage2").GetComponent<UIWidget>().width = comp.GetUnitExpGageWidth(unitData, 178);
			panelF.FindChild ("LabelGenkaiToppa").GetComponent<UILabel>().text = unitData.limit_count.ToString();
			panelF.FindChild ("LabelCost").GetComponent<UILabel>().text = unitData.cost.ToString();
			panelF.FindChild("LabelHpPost").GetComponent<UILabel>().text = unitData.hp.ToString();
	        panelF.FindChild("LabelHp").GetComponent<UILabel>().text = unitDataPre.hp.ToString();
			panelF.FindChild("LabelAtkPost").GetComponent<UILabel>().text = unitData.atk.ToString();
			panelF.FindChild("LabelAtk").GetComponent<UILabel>().text = unitDataPre.atk.ToString();
			SetUnitDetailRare(unitData.rare);
			var skillId = unitData.m_skill_id;
			var skillinfo = SingletonMonoBehaviour<DataManager>.Instance.GetMSkillList()[skillId];
			// Skill labels are written only for a nonzero skill id; otherwise they keep their
			// earlier text.
			if (skillId != 0) {
				// The skill level is shown out of a fixed 5.
				panelF.FindChild ("LabelSkillName").GetComponent<UILabel> ().text = string.Format ("{0}  {1}/{2}", skillinfo.name, unitData.skill_lv, 5);
				// Turns are need_turn minus (skill_lv - 1). For example, need_turn 8 at skill_lv 3
				// shows "ターン : 6".
				panelF.FindChild ("LabelSkillTurn").GetComponent<UILabel> ().text = string.Format ("ターン : {0}", (skillinfo.need_turn - (unitData.skill_lv-1)));
				panelF.FindChild ("LabelSkillExplain").GetComponent<UILabel> ().text = skillinfo.getDescription (unitData.skill_lv,unitData.rare);
			}
			panelF.FindChild ("LabelUnitExplain").GetComponent<UILabel>().text = unitData.description.ToString();
			// The attribute icon name is built from nature_type. For example, nature_type 2 gives
			// "at_icon02_s-hd".
			string pathAtk = string.Format ("at_icon0{0}_s-hd", unitData.nature_type);
			panelH.FindChild ("SpriteAttribute").GetComponent<UISprite>().spriteName = pathAtk;
			
			var pUnit = this.PanelResult.transform.FindChild("UnitEdit_DetailUnit").gameObject;
			UISprite uisMain = pUnit.GetComponent<UISprite> ();
			uisMain.atlas = atlasManager.GetUnitAtlas(unitData.m_unit_id);
			uisMain.spriteName = SUJAtlasCacheManager.GetUnitSpriteName (unitData.m_unit_id);
		
		PrefabBaseInstance = (GameObject)Instantiate(PrefabTrainingBase, Vector3.zero, Quaternion.identity);
		PrefabBaseInstance.transform.parent = PanelEffect.transform;
		PrefabBaseInstance.transform.localScale = Vector3.one;
		PrefabBaseInstance.transform.localPosition = Vector3.zero;
		PrefabBaseInstance.SetActive (false);
		var uispBase = PrefabBaseInstance.transform.FindChild ("Training_UnitMixStageLvup_Unit_Start_Intro").GetComponent<UISprite> ();
		uispBase.atlas = atlasManager.GetUnitAtlas (unitData.m_unit_id);
		uispBase.spriteName = SUJAtlasCacheManager.GetUnitSpriteName (unitData.m_unit_id);
		PrefabFrameInstance = (GameObject)Instantiate(PrefabUnitSetFrame, Vector3.zero, Quaternion.identity);
		PrefabFrameInstance.transform.parent = PanelEffect.transform;
		PrefabFrameInstance.transform.localScale = Vector3.one;
		PrefabFrameInstance.transform.localPosition = Vector3.zero;
		PrefabFrameInstance.SetActive (false);
		
		for (int i = 0; i < 10; i++) {
			UISprite sprite = PrefabFrameInstance.transform.FindChild(string.Format("UnitMixStage02_{0:D2}", i+1)).GetComponent<UISprite>();
			if(i<unitMasterIdList.Count ){
				int mId =  (int)unitMasterIdList[i];
				// Material slots use face sprites here, while the equipment overload uses list
				// sprites.
				sprite.atlas = atlasManager.GetUnitFaceAtlas(mId);
				sprite.spriteName = SUJAtlasCacheManager.GetUnitFaceSpriteName(mId);
			}
			sprite.gameObject.SetActive(false);
		}
		
		PanelEffect.SetActive (true);

		CurrentStatus = TrainingAnimationStatus.InitFlush;
		isAnimating = true;
	}
	

	/* ======================================================================== */
	private void CreateStatusEffect() {
		// Called on every frame of DispStatus. The base intro is destroyed, and after the first
		// call the early return skips the rest, so the view, the success effect and the sound
		// happen once per run.
		if(PrefabBaseInstance != null){
			Destroy(PrefabBaseInstance);
		}
		
		if (PrefabBaseInstance2 != null) {
			return;
		}
		PrefabBaseInstance2 = (GameObject)Instantiate(PrefabTrainingBase2, Vector3.zero, Quaternion.identity);
		PrefabBaseInstance2.transform.parent = PanelEffect.transform;
		PrefabBaseInstance2.transform.localScale = Vector3.one;
		PrefabBaseInstance2.transform.localPosition = Vector3.zero;
		PrefabBaseInstance2.SetActive (false);
		// Reads the after record again from DataManager and fills the status prefab's LabelList;
		// the gage here is given a full width of 207.
		if (isUnitMix) {
			var panel = PrefabBaseInstance2.transform.FindChild ("Training_UnitMixStageLvup_Unit_Status_Intro_02/LabelList");
			t_member_units_with_master unitDataAfter = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[unitDataPre.id];
			panel.FindChild("LabelLevel").GetComponent<UILabel>().text = unitDataPre.lv.ToString();
			panel.FindChild("LabelLevelPost").GetComponent<UILabel>().text = unitDataAfter.lv.ToString();

			UnitTrainingManager comp = GameObject.Find("MenusUnitTrainingManager").GetComponent<UnitTrainingManager>();
			panel.FindChild("LabelExp").GetComponent<UILabel>().text = string.Format("{0}/{1}",comp.GetUnitCurrentHavingExp(unitDataAfter), comp.GetUnitCurrentLvExp(unitDataAfter));
			PrefabBaseInstance2.transform.FindChild ("Training_UnitMixStageLvup_Unit_Status_Intro_02/SpriteGageBar").GetComponent<UIWidget>().width = comp.GetUnitExpGageWidth(unitDataAfter, 207);
			panel.FindChild ("LabelCost").GetComponent<UILabel>().text = unitDataAfter.cost.ToString();
			panel.FindChild("LabelHpPost").GetComponent<UILabel>().text = unitDataAfter.hp.ToString();
	        panel.FindChild("LabelHp").GetComponent<UILabel>().text = unitDataPre.hp.ToString();
			panel.FindChild("LabelAtkPost").GetComponent<UILabel>().text = unitDataAfter.atk.ToString();
			panel.FindChild("LabelAtk").GetComponent<UILabel>().text = unitDataPre.atk.ToString();
			SetUnitDetailRare(unitDataAfter.rare);
			var skillId = unitDataAfter.m_skill_id;
			var skillinfo = SingletonMonoBehaviour<DataManager>.Instance.GetMSkillList()[skillId];
			if (skillId != 0) {
				panel.FindChild ("LabelSkillName").GetComponent<UILabel> ().text = string.Format ("{0}  {1}/{2}", skillinfo.name, unitDataAfter.skill_lv, 5);
				panel.FindChild ("LabelSkillTurn").GetComponent<UILabel> ().text = string.Format ("ターン : {0}", (skillinfo.need_turn - (unitDataAfter.skill_lv-1)));
				panel.FindChild ("LabelSkillExplain").GetComponent<UILabel> ().text = skillinfo.getDescription (unitDataAfter.skill_lv,unitDataAfter.rare);
			}
			
			// The large sprite comes from the pre-mix record's master id.
			UISprite uispAfter = PrefabBaseInstance2.transform.FindChild ("Training_UnitMixStageLvup_Unit_Status_Intro_01").GetComponent<UISprite> ();
			uispAfter.atlas = atlasManager.GetUnitAtlas (unitDataPre.m_unit_id);
			uispAfter.spriteName = SUJAtlasCacheManager.GetUnitSpriteName (unitDataPre.m_unit_id);
		} 
		else {
			var panel = PrefabBaseInstance2.transform.FindChild ("Training_UnitMixStageLvup_Unit_Status_Intro_02/LabelList");
			t_member_equips_with_master equipDataAfter = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[equipDataPre.id];
			panel.FindChild("LabelLevel").GetComponent<UILabel>().text = equipDataPre.lv.ToString();
			panel.FindChild("LabelLevelPost").GetComponent<UILabel>().text = equipDataAfter.lv.ToString();

			UnitTrainingManager comp = GameObject.Find("MenusUnitTrainingManager").GetComponent<UnitTrainingManager>();
			panel.FindChild("LabelExp").GetComponent<UILabel>().text = string.Format("{0}/{1}",comp.GetEquipCurrentHavingExp(equipDataAfter), comp.GetEquipCurrentLvExp(equipDataAfter));
			PrefabBaseInstance2.transform.FindChild ("Training_UnitMixStageLvup_Unit_Status_Intro_02/SpriteGageBar").GetComponent<UIWidget>().width = comp.GetEquipExpGageWidth(equipDataAfter, 207);
			panel.FindChild ("LabelCost").GetComponent<UILabel>().text = equipDataAfter.cost.ToString();
			panel.FindChild("LabelHpPost").GetComponent<UILabel>().text = equipDataAfter.hp.ToString();
	        panel.FindChild("LabelHp").GetComponent<UILabel>().text = equipDataPre.hp.ToString();
			panel.FindChild("LabelAtkPost").GetComponent<UILabel>().text = equipDataAfter.atk.ToString();
			panel.FindChild("LabelAtk").GetComponent<UILabel>().text = equipDataPre.atk.ToString();
			SetUnitDetailRare(equipDataAfter.rare);
			var skillinfo = SingletonMonoBehaviour<DataManager>.Instance.getEquipSkills(equipDataAfter.skill_group,equipDataAfter.lv);
			if(!SUJDefinition.isSpecialEquip(equipDataAfter.m_equip_id)){
				panel.FindChild ("LabelSkillName").GetComponent<UILabel> ().text = skillinfo.name;
				panel.FindChild ("LabelSkillExplain").GetComponent<UILabel> ().text = skillinfo.description;
			}
			panel.FindChild ("LabelSkillTurn").GetComponent<UILabel>().text = string.Empty;

			UISprite uispAfter = PrefabBaseInstance2.transform.FindChild ("Training_UnitMixStageLvup_Unit_Status_Intro_01").GetComponent<UISprite> ();
			uispAfter.atlas = atlasManager.GetEquipAtlas (equipDataPre.m_equip_id);
			uispAfter.spriteName = SUJAtlasCacheManager.GetEquipSpriteName (equipDataPre.m_equip_id);
		}
		// The status view is shown only after all labels are set. greatFlg then chooses which
		// success prefab to spawn.
		PrefabBaseInstance2.SetActive (true);
		if (greatFlg) {
			GameObject prefab = (GameObject)Instantiate (PrefabMixSuccessGreat, Vector3.zero, Quaternion.identity);
			prefab.transform.parent = PanelEffect.transform;
			prefab.transform.localScale = Vector3.one;
		} else {
			GameObject prefab = (GameObject)Instantiate (PrefabMixSuccess, Vector3.zero, Quaternion.identity);
			prefab.transform.parent = PanelEffect.transform;
			prefab.transform.localScale = Vector3.one;
		}
		SoundManager.Instance.PlaySE(SE_NUM.JIN_STAGE_CLEAR, 0.0f);
	}
	
	/* ======================================================================== */
	void Start() {
		// atlasManager stays null when no SUJAtlasCacheManager object exists at Start, and both
		// setup overloads and CreateStatusEffect read it.
		if(GameObject.Find("SUJAtlasCacheManager") != null){
			atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
		}
	}

	/// <summary>
	/// FindChild with a plain name checks only the direct children of PanelEffect.
	/// </summary>
	private bool isExistPrefab(string prefabName){
		
		Transform uption = PanelEffect.transform.FindChild(prefabName);
		if(uption == null){
			return false;
		}
		return true;
		
	}

	/// <summary>
	/// Runs one step per frame from Update. The unit and equipment branches match apart from which
	/// id list and which records they read.
	/// </summary>
	private void SetNextAnimation () {
		if( isUnitMix ) {
			switch (CurrentStatus) {
				// Spawns the intro and moves the navigator label under UnitLimitStage_Mix_Intro_05
				// so that it follows that part. The state advances right away, without waiting on
				// timer.
				case TrainingAnimationStatus.InitFlush:
					GameObject start = (GameObject)Instantiate(PrefabInitFlush, Vector3.zero, Quaternion.identity);
					start.transform.parent = PanelEffect.transform;
					start.transform.localScale = Vector3.one;
					Transform naviComment = start.transform.FindChild("LabelNaviComment");
					naviComment.parent = start.transform.FindChild("UnitLimitStage_Mix_Intro_05");
					naviComment.GetComponent<UILabel>().text = "それでは強化します！\n見守っていてくださいね。";
					naviComment.gameObject.SetActive(true);
					start.SetActive(true);
					CurrentStatus++;
					break;
				
				case TrainingAnimationStatus.SetUnits1:
					// Waits while a child named UnitLimitStage_Mix_Intro(Clone) is still under
					// PanelEffect; that matches the InitFlush instance when PrefabInitFlush
					// carries that name.
					if(isExistPrefab("UnitLimitStage_Mix_Intro(Clone)")){
						break;
					}
					
					PrefabBaseInstance.SetActive(true);
					PrefabFrameInstance.SetActive(true);
					PrefabFrameInstance.transform.FindChild("UnitMixStage02_01").gameObject.SetActive(true);
					CurrentStatus++;
					SoundManager.Instance.PlaySE(SE_NUM.SE_MIX_3, 0.0f);
					// Slot 01 is already visible, so the first timed tick turns 01 on again. With
					// 3 materials, ticks at 0.1 s show 01, 02 and 03; the next tick finds 4 > 3
					// and jumps to MoveUnits.
					sozaiCounter = 1;
					break;
				
				case TrainingAnimationStatus.SetUnits2:
				case TrainingAnimationStatus.SetUnits3:
				case TrainingAnimationStatus.SetUnits4:
				case TrainingAnimationStatus.SetUnits5:
				case TrainingAnimationStatus.SetUnits6:
				case TrainingAnimationStatus.SetUnits7:
				case TrainingAnimationStatus.SetUnits8:
				case TrainingAnimationStatus.SetUnits9:
				case TrainingAnimationStatus.SetUnits10:
					if(timer < timeDispUnit) {
						break;
					}
					timer = 0;
					// CurrentStatus stays at SetUnits2 through all reveals and leaves only by this
					// jump.
					if( sozaiCounter > unitMIdList.Count) {
						CurrentStatus = TrainingAnimationStatus.MoveUnits;
					} 
					else {
						PrefabFrameInstance.transform.FindChild(string.Format("UnitMixStage02_{0:D2}", sozaiCounter)).gameObject.SetActive(true);
						SoundManager.Instance.PlaySE(SE_NUM.SE_MIX_3, 0.0f);
						sozaiCounter++;
					}
					break;
				
				case TrainingAnimationStatus.MoveUnits:
					if(timer < timeDispUnit) {
						break;
					}
					timer = 0;
					// Spawns one move light per material and hides that material's slot in the
					// same step; the sound plays once, for the first material.
					for( int i=0; i < unitMIdList.Count; i++ ) {
						if(i == 0) {
							SoundManager.Instance.PlaySE(SE_NUM.SE_MIX_1, 0.0f);
						}
						GameObject light = (GameObject)Instantiate(PrefabUnitMoveLights[i]);
						light.transform.parent = PanelEffect.transform;
						light.transform.localScale = Vector3.one;
						light.SetActive(true);
						PrefabFrameInstance.transform.FindChild(string.Format("UnitMixStage02_{0:D2}", (i+1))).gameObject.SetActive(false);
					}
					CurrentStatus++;
					break;
				
				case TrainingAnimationStatus.MergeFlush:
					// The cast uses Unity's conversion, which is true when the transform was
					// found. With 3 materials it waits until UnitMixStage02_light03(Clone) is
					// gone.
					if((bool)PanelEffect.transform.FindChild(string.Format("UnitMixStage02_light{0:D2}(Clone)", unitMIdList.Count))) {
						break;
					}
					SoundManager.Instance.PlaySE(SE_NUM.SE_MIX_2, 0.0f);
					CurrentStatus++;
					break;
				
				case TrainingAnimationStatus.AddExp:
					// IsCalling keeps StartAddGage to one call per run. The state waits while
					// IsMoving is true, then calls FinishCalling. Resetting timer makes the 5 s of
					// DispStatus start from here.
					ObjectGage.SetActive(true);
					TrainingGageBar ExpComp = ObjectGage.transform.FindChild("GageBar").GetComponent<TrainingGageBar>();
					if(!ExpComp.IsCalling()) {
						ExpComp.StartAddGage(upLv, unitDataPre, unitData);
					}
					
					if(ExpComp.IsMoving()) {
						break;
					}
					ExpComp.FinishCalling();
					timer = 0;
					ObjectGage.SetActive(false);
					
					CurrentStatus++;
					break;
				
				case TrainingAnimationStatus.DispStatus:
					// Holds the status view until timer reaches timeDispStatus.
					CreateStatusEffect();
					if(timer < timeDispStatus) {
						break;
					}
					timer = 0;
					CurrentStatus++;
					break;
				
				case TrainingAnimationStatus.MAX:
					// QuitAnimation clears isAnimating, so Update stops calling this method.
					QuitAnimation();
					break;
			}
		}
		else {
			// Equipment branch; it follows the same states with equipMIdList and the equipment
			// records.
			switch (CurrentStatus) {
				case TrainingAnimationStatus.InitFlush:
					GameObject start = (GameObject)Instantiate(PrefabInitFlush, Vector3.zero, Quaternion.identity);
					start.transform.parent = PanelEffect.transform;
					start.transform.localScale = Vector3.one;
					Transform naviComment = start.transform.FindChild("LabelNaviComment");
					naviComment.parent = start.transform.FindChild("UnitLimitStage_Mix_Intro_05");
					naviComment.GetComponent<UILabel>().text = "それでは強化します！\n見守っていてくださいね。";
					naviComment.gameObject.SetActive(true);
					start.SetActive(true);
					CurrentStatus++;
					break;
				
				case TrainingAnimationStatus.SetUnits1:
					if(isExistPrefab("UnitLimitStage_Mix_Intro(Clone)")){
						break;
					}
					
					PrefabBaseInstance.SetActive(true);
					PrefabFrameInstance.SetActive(true);
					PrefabFrameInstance.transform.FindChild("UnitMixStage02_01").gameObject.SetActive(true);
					CurrentStatus++;
					SoundManager.Instance.PlaySE(SE_NUM.SE_MIX_3, 0.0f);
					sozaiCounter = 1;
					break;
				
				case TrainingAnimationStatus.SetUnits2:
				case TrainingAnimationStatus.SetUnits3:
				case TrainingAnimationStatus.SetUnits4:
				case TrainingAnimationStatus.SetUnits5:
				case TrainingAnimationStatus.SetUnits6:
				case TrainingAnimationStatus.SetUnits7:
				case TrainingAnimationStatus.SetUnits8:
				case TrainingAnimationStatus.SetUnits9:
				case TrainingAnimationStatus.SetUnits10:
					if(timer < timeDispUnit) {
						break;
					}
					timer = 0;
					if( sozaiCounter > equipMIdList.Count) {
						CurrentStatus = TrainingAnimationStatus.MoveUnits;
					} 
					else {
						PrefabFrameInstance.transform.FindChild(string.Format("UnitMixStage02_{0:D2}", sozaiCounter)).gameObject.SetActive(true);
						SoundManager.Instance.PlaySE(SE_NUM.SE_MIX_3, 0.0f);
						sozaiCounter++;
					}
					break;
				
				case TrainingAnimationStatus.MoveUnits:
					if(timer < timeDispUnit) {
						break;
					}
					timer = 0;
					for( int i=0; i < equipMIdList.Count; i++ ) {
						if(i == 0) {
							SoundManager.Instance.PlaySE(SE_NUM.SE_MIX_1, 0.0f);
						}
						GameObject light = (GameObject)Instantiate(PrefabUnitMoveLights[i]);
						light.transform.parent = PanelEffect.transform;
						light.transform.localScale = Vector3.one;
						light.SetActive(true);
						PrefabFrameInstance.transform.FindChild(string.Format("UnitMixStage02_{0:D2}", (i+1))).gameObject.SetActive(false);
					}
					CurrentStatus++;
					break;
				
				case TrainingAnimationStatus.MergeFlush:
					if((bool)PanelEffect.transform.FindChild(string.Format("UnitMixStage02_light{0:D2}(Clone)", equipMIdList.Count))) {
						break;
					}
					SoundManager.Instance.PlaySE(SE_NUM.SE_MIX_2, 0.0f);
					CurrentStatus++;
					break;
				
				case TrainingAnimationStatus.AddExp:
					ObjectGage.SetActive(true);
					TrainingGageBar ExpComp = ObjectGage.transform.FindChild("GageBar").GetComponent<TrainingGageBar>();
					if(!ExpComp.IsCalling()) {
						// The unit arguments are passed as null and the equipment records follow
						// them.
						ExpComp.StartAddGage(upLv, null, null, equipDataPre, equipData);
					}
					
					if(ExpComp.IsMoving()) {
						break;
					}
					ExpComp.FinishCalling();
					timer = 0;
					ObjectGage.SetActive(false);
					
					CurrentStatus++;
					break;
				
				case TrainingAnimationStatus.DispStatus:
					CreateStatusEffect();
					if(timer < timeDispStatus) {
						break;
					}
					timer = 0;
					CurrentStatus++;
					break;
				
				case TrainingAnimationStatus.MAX:
					QuitAnimation();
					break;
			}
		}
	}
	
	public void QuitAnimation () {
		// Ignored while still at InitFlush, so a call made before the first animated frame leaves
		// the run going.
		if(CurrentStatus < TrainingAnimationStatus.SetUnits1) return;
		isAnimating = false;
		GameObject.Find("MenuManager").GetComponent<MainMenuManager>().VisibleHeaderFooter (true);
		// Shows the result panel, hides the effect panel, and also hides its Gage child, which
		// ClearPanelEffect keeps.
		PanelResult.SetActive (true);
		PanelEffect.SetActive (false);
		PanelEffect.transform.FindChild("Gage").gameObject.SetActive (false);
		// Clears the parsed gains so that a later run reads new values from its own JSON.
		postedJson = string.Empty;
		upLv = 0;
		upExp = 0;
		upHp = 0;
		upAtk = 0;
		upSkillLv = 0;
		greatFlg = false;
		
		// Destroys the leftover intro, status view, success effect and move lights.
		ClearPanelEffect();
		GUIPanelTop.SetActive (false);
	}

	void Update() {
		if(isAnimating) {
			// timer grows only while a run is active; states compare it against timeDispUnit or
			// timeDispStatus.
			timer += Time.deltaTime;
			SetNextAnimation();
		}
	}
}

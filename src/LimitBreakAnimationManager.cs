/*
 * Plays a frame-driven limit-break animation for either a unit or a piece of equipment, then
 * reveals a result panel. One of the two StartMixAnimation overloads must run first. It parses the
 * server's JSON result, fills the result panel from the caller's before record and DataManager's
 * after record, builds hidden base and material-frame instances under PanelEffect, and sets the
 * state to InitFlush with isAnimating on. Update then adds frame time to a shared timer and calls
 * SetNextAnimation, which steps the state enum through flash, material placement, move lights,
 * merge, the experience gauge and the status screen. QuitAnimation stops the loop, restores the
 * menu and destroys the effect children, and isUnitMix decides which data set each step reads.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;

/// <summary>
/// Every serialized prefab and panel must be assigned in the scene, and Start expects objects named
/// SUJAtlasCacheManager and the titlebar path to be found by GameObject.Find.
/// </summary>
public class LimitBreakAnimationManager : MonoBehaviour
{

	/// <summary>
	/// The order of these values matters: SetNextAnimation advances with ++ and QuitAnimation
	/// compares with &lt;. In practice the flow goes InitFlush, SetUnits1, SetUnits2, then jumps
	/// straight to MoveUnits, because all later placement is counted by sozaiCounter while the
	/// state stays at SetUnits2.
	/// </summary>
	public enum TrainingAnimationStatus
	{
		InitFlush,					// 初期フラッシュ
		SetUnits1,					// 1匹配置
		SetUnits2,					// 2匹配置
		SetUnits3,					// 3匹配置
		SetUnits4,					// 4匹配置
		SetUnits5,					// 5匹配置
		SetUnits6,					// 6匹配置
		SetUnits7,					// 7匹配置
		SetUnits8,					// 8匹配置
		SetUnits9,					// 9匹配置
		SetUnits10,					// 10匹配置
		MoveUnits,					// 向かわせる
		MergeFlush,					// 合成フラッシュ
		AddExp,						// 経験値
		DispStatus,					// ステータス
		MAX,						// 終了
	}

	[SerializeField]
	private GameObject				PrefabInitFlush;				// 初期フラッシュ
	[SerializeField]
	private GameObject				PrefabUnitSetFrame;				// ガワ
	[SerializeField]
	private GameObject				PrefabUnitMove1;				// 移動用プレハブ1（左上）
	[SerializeField]
	private GameObject				PrefabUnitMove2;				// 移動用プレハブ2
	[SerializeField]
	private GameObject				PrefabUnitMove3;				// 移動用プレハブ3
	[SerializeField]
	private GameObject				PrefabUnitMove4;				// 移動用プレハブ4
	[SerializeField]
	private GameObject				PrefabUnitMove5;				// 移動用プレハブ5
	[SerializeField]
	private GameObject				PrefabUnitMove6;				// 移動用プレハブ6
	[SerializeField]
	private GameObject				PrefabUnitMove7;				// 移動用プレハブ7
	[SerializeField]
	private GameObject				PrefabUnitMove8;				// 移動用プレハブ8
	[SerializeField]
	private GameObject				PrefabUnitMove9;				// 移動用プレハブ9
	[SerializeField]
	private GameObject				PrefabUnitMove10;				// 移動用プレハブ10
	[SerializeField]
	private GameObject				PrefabTrainingBase;				// 固定用プレハブ
	[SerializeField]
	private GameObject				PrefabLevelUp;					// レベルアップ用プレハブ
	[SerializeField]
	private GameObject				PrefabSkillUp;					// スキルアップ用プレハブ
	[SerializeField]
	private GameObject				PrefabTrainingBase2;			// 固定用プレハブ2
	[SerializeField]
	private GameObject				PrefabMixSuccess;				// 成功フラッシュ
	[SerializeField]
	private GameObject				PrefabMixSuccessGreat;			// 大成功フラッシュ
	[SerializeField]
	private GameObject				PanelEffect;					// エフェクト表示用パネル
	[SerializeField]
	private GameObject				PanelResult;					// 育成結果表示用パネル
	[SerializeField]
	private GameObject				ObjectGage;						// ゲージ用オブジェクト
	[SerializeField]
	private GameObject				GUIPanelTop;					// 育成ロゴ

	/// <summary>
	/// Set back to InitFlush by both start methods; QuitAnimation leaves it as it is.
	/// </summary>
	private TrainingAnimationStatus	CurrentStatus	= TrainingAnimationStatus.InitFlush;		// 現在の育成アニメーション状態
	/// <summary>
	/// Gates Update; while false, neither the timer nor the state machine advances.
	/// </summary>
	private bool					isAnimating		= false;									// アニメーション中か？
	/// <summary>
	/// Its Count sets how many frame slots get photos and how many move lights spawn, so it must
	/// hold at most ten boxed ints.
	/// </summary>
	private ArrayList				unitMIdList;												// 合成した素材のm_id
	/// <summary>
	/// Equipment counterpart of unitMIdList, with the same limit of ten boxed ints.
	/// </summary>
	private ArrayList				equipMIdList;												// 合成した装備素材のm_id
	/// <summary>
	/// Supplied by the caller; read for the before values and the before photo.
	/// </summary>
	private t_member_units_with_master			unitDataPre;									// 育成した、元データ
	/// <summary>
	/// Looked up in DataManager by the pre record's id, so DataManager must already hold the
	/// post-mix record when the start method runs.
	/// </summary>
	private t_member_units_with_master			unitData;										// 育成した、後データ
	private t_member_equips_with_master			equipDataPre;									// 育成した、元データ
	private t_member_equips_with_master			equipData;										// 育成した、後データ
	/// <summary>
	/// Cleared to an empty string by QuitAnimation.
	/// </summary>
	private string					postedJson;													// サーバに送ったJson
	/// <summary>
	/// Passed to TrainingGageBar.StartAddGage in the AddExp step.
	/// </summary>
	private int						upLv			= 0;										// あがったレベル数
	private int						upExp			= 0;										// あがったexp
	private int						upHp			= 0;										// あがったHP
	private int						upAtk			= 0;										// あがったATK
	private int						upSkillLv		= 0;										// あがったスキルLv
	private bool					greatFlg		= false;									// 大成功か？
	/// <summary>
	/// Hidden base shown in SetUnits1 and destroyed by CreateStatusEffect when the status screen
	/// appears.
	/// </summary>
	private GameObject				PrefabBaseInstance;
	private GameObject				PrefabFrameInstance;
	/// <summary>
	/// Ten move-light prefabs indexed by material position, so material i spawns
	/// PrefabUnitMoveLights[i].
	/// </summary>
	private GameObject[]			PrefabUnitMoveLights;
	/// <summary>
	/// Status base that CreateStatusEffect builds at most once per run; its non-null check is what
	/// stops it being rebuilt every frame.
	/// </summary>
	private GameObject				PrefabBaseInstance2;
	/// <summary>
	/// True for the unit overload and false for the equipment overload; every later step branches
	/// on it.
	/// </summary>
	private bool					isUnitMix;													// ユニット成長か？
	/// <summary>
	/// Assigned in Start only when the cache object exists; the start methods and
	/// CreateStatusEffect call into it without checking.
	/// </summary>
	private SUJAtlasCacheManager	atlasManager;
	/// <summary>
	/// Hidden at InitFlush and shown again by QuitAnimation.
	/// </summary>
	private GameObject				backButton;													// ホームに戻る

	/// <summary>
	/// Seconds since the last reset. The start methods do not clear it, so a first wait can pass at
	/// once if time is left over from a previous run.
	/// </summary>
	private float					timer			= 0.0f;
	/// <summary>
	/// Used both as the gap between placement ticks and as the pause before the move lights spawn.
	/// </summary>
	private float					timeDispUnit	= 0.5f;										// ユニットの表示時間（秒）
	/// <summary>
	/// How long DispStatus holds the status screen, counted from the end of the gauge step because
	/// AddExp resets the timer.
	/// </summary>
	private float					timeDispStatus	= 5.0f;										// ステータスの表示時間（秒）
	/// <summary>
	/// 1-based number of the next frame slot to activate; slot names use it with D2 formatting.
	/// </summary>
	private int 					sozaiCounter	= 1;										// 素材のカウンター

	/// <summary>
	/// ユニットが被ったレアリティを表示
	/// </summary>
	private void SetUnitDetailRare( int rare )
	{
		// The header must contain SpriteRare1 through SpriteRare6, or FindChild returns null and
		// the lookup fails.
		Transform header = this.PanelResult.transform.FindChild ("Header");
		// Lights the first rare stars and hides the rest. For example, rare 4 turns stars 1–4 on
		// and 5–6 off, rare 0 hides all six, and any value above 6 shows all six.
		for(int i = 1; i <= 6; i++)
		{
			// Inclusive comparison, so the star whose number equals rare is lit.
			if(i <= rare)
			{
				// 光らせる
				header.FindChild(string.Format("SpriteRare{0}", i)).gameObject.SetActive(true);
			}
			else
			{
				// 消す
				header.FindChild(string.Format("SpriteRare{0}", i)).gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// PanelEffect下のエフェクトを解除
	/// </summary>
	private void ClearPanelEffect()
	{
		// The reference is dropped before the loop destroys the object it points to, so later
		// checks on PrefabBaseInstance see null at once instead of after Unity's end-of-frame
		// destroy.
		PrefabBaseInstance = null; // 1回目のはここで消えるので

		// Destroying children inside this foreach works because Object.Destroy only takes effect
		// at the end of the frame.
		foreach(Transform child in this.PanelEffect.transform)
		{
			// BackGround and Gage belong to the panel itself and survive. The frame, both bases,
			// flash and light clones are removed, and once destroyed, PrefabBaseInstance2 compares
			// equal to null, which lets the next run build a new one.
			if(child.name != "BackGround" && child.name != "Gage")
			{
				GameObject.Destroy(child.gameObject);
			}
		}
	}

	// ===============================
	//
	// 装備強化開始
	//
	// ===============================
	public void StartMixAnimation (ArrayList equipMasterIdList, t_member_equips_with_master equipDataPre, string mixResultJson)
	{
		// Sends every SetNextAnimation and CreateStatusEffect step down the equipment branch.
		isUnitMix = false;

		// ヘッダー・フッターの非表示
		GameObject.Find ("MenuManager").GetComponent<MainMenuManager>().VisibleHeaderFooter(false);

		// Clears effects left by an earlier run before new instances are parented to the same
		// panel.
		ClearPanelEffect();

		// 各エフェクトの登録
		PrefabUnitMoveLights = new GameObject[] {
			PrefabUnitMove1, PrefabUnitMove2, PrefabUnitMove3, PrefabUnitMove4, PrefabUnitMove5,
			PrefabUnitMove6, PrefabUnitMove7, PrefabUnitMove8, PrefabUnitMove9, PrefabUnitMove10 };

		// 親から受け取った値を格納
		this.equipMIdList	= equipMasterIdList;
		// Kept only until QuitAnimation clears it; everything this run needs is parsed from it
		// right away.
		this.postedJson		= mixResultJson;
		this.equipDataPre	= equipDataPre;

		// レベルアップ等の取り出し
		IDictionary	hashTable	= (IDictionary)Json.Deserialize( this.postedJson );
		// The JSON must hold an up_status object with lv, exp, hp and atk keys; a missing key
		// leaves null, and the ToString call on it fails.
		IDictionary	upStatus	= hashTable["up_status"] as IDictionary;

		// TryParse writes 0 when the text is not an integer, so "3" gives upLv 3 and "abc" gives
		// 0.
		int.TryParse(upStatus["lv"].ToString(), out this.upLv);
		int.TryParse(upStatus["exp"].ToString(), out this.upExp);
		int.TryParse(upStatus["hp"].ToString(), out this.upHp);
		int.TryParse(upStatus["atk"].ToString(), out this.upAtk);

		// 最後の状態表示用(レベルアップ用)に使う変数を設定しておく
		Transform unitInfoHeader = this.PanelResult.transform.FindChild("Header");
		// Header and Footer are reached by name, so these child names in PanelResult must stay
		// fixed.
		Transform unitInfoFooter = this.PanelResult.transform.FindChild("Footer");

		// 育成するベースデータの保持
		// 共通データ
		var equipDic = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList();
		// 強化してレベルアップした後のデータ
		this.equipData = equipDic[ equipDataPre.id ];
	
		// 名前
		unitInfoHeader.FindChild("LabelUnitName").
			GetComponent<UILabel>().text = this.equipData.name;

		// レベル
		unitInfoFooter.FindChild("LabelLevel").	// 成長 Before
			GetComponent<UILabel>().text = this.equipDataPre.max_lv.ToString();
		// Both level labels show max_lv, before and after, rather than the current level.
		unitInfoFooter.FindChild("LabelLevelPost").			// 成長後
			GetComponent<UILabel>().text = this.equipData.max_lv.ToString();

		// 経験値
		UnitLimitBreakManager ulbManager = GameObject.Find ("UnitLimitBreakManager").GetComponent<UnitLimitBreakManager> ();
		// Shown as "having/needed" using UnitLimitBreakManager, which must exist under that exact
		// scene name.
		unitInfoFooter.FindChild("LabelExp").
			GetComponent<UILabel>().text = string.Format ("{0}/{1}", ulbManager.GetEquipCurrentHavingExp (this.equipData), ulbManager.GetEquipCurrentLvExp (this.equipData));

		// ゲージ幅
		UIWidget barul = unitInfoFooter.FindChild ("SpriteUnitExpGage2").GetComponent<UIWidget>();
		// 178 is passed as the full bar width and the returned value becomes the widget width.
		barul.width = ulbManager.GetEquipExpGageWidth(this.equipData, 178);

		// 限界突破回数
		unitInfoFooter.FindChild("LabelGenkaiToppa").
			GetComponent<UILabel>().text = this.equipData.limit_count.ToString();

		// コスト
		unitInfoFooter.FindChild("LabelCost").	// 成長後
			GetComponent<UILabel>().text = this.equipData.cost.ToString();

		// HP
		unitInfoFooter.FindChild("LabelHpPost").		// 成長後
			GetComponent<UILabel>().text = this.equipData.hp.ToString();

		// HP before mixing is read from the caller's record and HP after from the DataManager
		// record.
		unitInfoFooter.FindChild("LabelHp").	// 成長前
			GetComponent<UILabel>().text = this.equipDataPre.hp.ToString();
		
		// ATK
		unitInfoFooter.FindChild("LabelAtkPost").		// 成長後
			GetComponent<UILabel>().text = this.equipData.atk.ToString();

		// ATK before mixing, paired with LabelAtkPost above.
		unitInfoFooter.FindChild("LabelAtk").
			GetComponent<UILabel>().text = this.equipDataPre.atk.ToString();

		// レアリティの光る位置を変更
		this.SetUnitDetailRare (this.equipData.rare);

		// スキル
		m_equip_skills equipSkill = SingletonMonoBehaviour<DataManager>.Instance.getEquipSkills(equipData.skill_group,equipData.lv);

		// 調整値ならスキル説明を行なわない
		if(!SUJDefinition.isSpecialEquip (this.equipData.m_equip_id)) {
			// For equipment that isSpecialEquip flags, the name and explanation labels are not
			// touched and keep whatever text they last held.
			unitInfoFooter.FindChild("LabelSkillName").		// 成長 スキル名
				GetComponent<UILabel>().text = equipSkill.name;
			unitInfoFooter.FindChild("LabelSkillExplain").	// 成長 スキル説明
				GetComponent<UILabel>().text = equipSkill.description;
		}

		// スキルターン数
		unitInfoFooter.FindChild("LabelSkillTurn").gameObject.GetComponent<UILabel>().text = string.Empty;

		// 説明
		unitInfoFooter.FindChild("LabelUnitExplain").	// 成長後
			GetComponent<UILabel>().text = this.equipData.description.ToString();

		// 属性はいらないので非表示にする
		unitInfoHeader.FindChild("SpriteAttribute").gameObject.SetActive(false);

		// 育成するユニットの写真を持たせる
		GameObject detailUnit = this.PanelResult.transform.FindChild("UnitEdit_DetailUnit").gameObject;
		// Result panel photo; the base prefab below gets the same sprite.
		UISprite	unitSprite = detailUnit.GetComponent<UISprite> ();

		// atlasManager must have been set in Start.
		unitSprite.atlas = this.atlasManager.GetEquipAtlas ( this.equipData.m_equip_id );
		unitSprite.spriteName = SUJAtlasCacheManager.GetEquipSpriteName( this.equipData.m_equip_id);

		// 土台のプレハブの取り出し
		this.PrefabBaseInstance									= (GameObject)GameObject.Instantiate( this.PrefabTrainingBase, Vector3.zero, Quaternion.identity );
		// After reparenting, scale and position are forced to one and zero so the instance sits at
		// the panel origin at its authored size.
		this.PrefabBaseInstance.transform.parent				= this.PanelEffect.transform;
		this.PrefabBaseInstance.transform.localScale			= Vector3.one;
		this.PrefabBaseInstance.transform.localPosition			= Vector3.zero;
		// Kept hidden until SetUnits1 reveals it.
		this.PrefabBaseInstance.SetActive(false);

		// 土台に写真を設定
		UISprite panelUnitPhoto = this.PrefabBaseInstance.transform.FindChild ("Training_UnitMixStageLvup_Unit_Start_Intro").GetComponent<UISprite> ();
		// Equipment uses its full-size sprite on the base.
		panelUnitPhoto.atlas = this.atlasManager.GetEquipAtlas(this.equipData.m_equip_id);
		panelUnitPhoto.spriteName = SUJAtlasCacheManager.GetEquipSpriteName(this.equipData.m_equip_id);

		// 素材のガワのプレハブの取り出し
		this.PrefabFrameInstance								= (GameObject)GameObject.Instantiate( this.PrefabUnitSetFrame, Vector3.zero, Quaternion.identity );
		// Parented to the same panel and reset the same way as the base.
		this.PrefabFrameInstance.transform.parent				= this.PanelEffect.transform;
		this.PrefabFrameInstance.transform.localScale			= Vector3.one;
		this.PrefabFrameInstance.transform.localPosition		= Vector3.zero;
		// Hidden until SetUnits1, where it appears together with slot 01.
		this.PrefabFrameInstance.SetActive(false);

		// 素材の写真を持たせる
		// 枠10個のうち必要な個数だけ写真を設定し、すべて非表示にしておく
		for(int i = 0; i < 10; i++) {
			// Slots are named with two-digit numbers: i = 0 finds UnitMixStage02_01 and i = 9
			// finds UnitMixStage02_10.
			UISprite unitPhoto = this.PrefabFrameInstance.transform.FindChild(string.Format("UnitMixStage02_{0:D2}", (i + 1))).GetComponent<UISprite>();
			// Only the first Count slots get a photo; the rest keep the prefab's own sprite but
			// stay hidden, since no step activates a slot past Count.
			if(i < equipMasterIdList.Count) {
				// The cast requires each entry to be a boxed int.
				int equipMasterId = (int)equipMasterIdList[i];

				// Material slots use the list atlas, while the base and result panel use the full
				// equipment atlas.
				unitPhoto.atlas = this.atlasManager.GetEquipListAtlas(equipMasterId);
				unitPhoto.spriteName = SUJAtlasCacheManager.GetEquipListSpriteName(equipMasterId);
			}

			// Every slot starts hidden, and the SetUnits steps switch them on one by one.
			unitPhoto.gameObject.SetActive(false);
		}

		// エフェクトの表示
		this.PanelEffect.SetActive(true);

		// 現在の状態の更新
		this.CurrentStatus = TrainingAnimationStatus.InitFlush;

		// 全てのフラグを処理中にする
		this.isAnimating = true;
	}

	// ===============================
	//
	// ユニット強化開始
	//
	// ===============================
	public void StartMixAnimation( ArrayList unitMasterIdList, t_member_units_with_master unitDataPre, string mixResultJson )
	{
		// Sends every later step down the unit branch.
		isUnitMix = true;

		// ヘッダー・フッターの非表示
		GameObject.Find ("MenuManager").GetComponent<MainMenuManager>().VisibleHeaderFooter(false);

		// Removes effects from a previous run first, as the equipment overload does.
		ClearPanelEffect();

		// 各エフェクトの登録
		PrefabUnitMoveLights = new GameObject[] { PrefabUnitMove1, PrefabUnitMove2, PrefabUnitMove3, PrefabUnitMove4, PrefabUnitMove5,
			PrefabUnitMove6, PrefabUnitMove7, PrefabUnitMove8, PrefabUnitMove9, PrefabUnitMove10 };

		// 親から受け取った値を格納
		this.unitMIdList	= unitMasterIdList;
		// Cleared by QuitAnimation.
		this.postedJson		= mixResultJson;
		this.unitDataPre	= unitDataPre;

		// レベルアップ等の取り出し
		IDictionary	hashTable	= (IDictionary)Json.Deserialize( this.postedJson );
		IDictionary	upStatus	= hashTable["up_status"] as IDictionary;

		// Same up_status keys as for equipment, plus skill_lv; text that does not parse gives 0.
		int.TryParse(upStatus["lv"].ToString(), out this.upLv);
		int.TryParse(upStatus["exp"].ToString(), out this.upExp);
		int.TryParse(upStatus["hp"].ToString(), out this.upHp);
		int.TryParse(upStatus["atk"].ToString(), out this.upAtk);
		// Only the unit path reads skill_lv, so equipment JSON may omit it.
		int.TryParse(upStatus["skill_lv"].ToString(), out this.upSkillLv);

		// 最後の状態表示用(レベルアップ用)に使う変数を設定しておく
		Transform unitInfoHeader = this.PanelResult.transform.FindChild("Header");
		// Same Header and Footer layout the equipment overload fills.
		Transform unitInfoFooter = this.PanelResult.transform.FindChild("Footer");

		// 育成するベースデータの保持
		// 共通データ
		var unitDic = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList();
		// 育成してレベルアップした後のデータ
		this.unitData = unitDic[ unitDataPre.id ];
	
		// 名前
		unitInfoHeader.FindChild("LabelUnitName").
			GetComponent<UILabel>().text = this.unitData.name;

		// レベル
		unitInfoFooter.FindChild("LabelLevel").	// 成長 Before
			GetComponent<UILabel>().text = this.unitDataPre.max_lv.ToString();
		// Before and after max_lv, as in the equipment overload.
		unitInfoFooter.FindChild("LabelLevelPost").			// 成長後
			GetComponent<UILabel>().text = this.unitData.max_lv.ToString();

		// 経験値
		UnitLimitBreakManager ulbManager = GameObject.Find ("UnitLimitBreakManager").GetComponent<UnitLimitBreakManager> ();
		// UnitLimitBreakManager is found by name on each call.
		unitInfoFooter.FindChild("LabelExp").
			GetComponent<UILabel>().text = string.Format ("{0}/{1}", ulbManager.GetUnitCurrentHavingExp (this.unitData), ulbManager.GetUnitCurrentLvExp (this.unitData));

		// ゲージ幅
		UIWidget barul = unitInfoFooter.FindChild ("SpriteUnitExpGage2").GetComponent<UIWidget>();
		// Same 178-wide bar as the equipment result.
		barul.width = ulbManager.GetUnitExpGageWidth(this.unitData, 178);

		// 限界突破回数
		unitInfoFooter.FindChild("LabelGenkaiToppa").
			GetComponent<UILabel>().text = this.unitData.limit_count.ToString();

		// コスト
		unitInfoFooter.FindChild("LabelCost").	// 成長後
			GetComponent<UILabel>().text = this.unitData.cost.ToString();

		// HP
		unitInfoFooter.FindChild("LabelHpPost").		// 成長後
			GetComponent<UILabel>().text = this.unitData.hp.ToString();

		// HP before mixing comes from the caller's record.
		unitInfoFooter.FindChild("LabelHp").	// 成長前
			GetComponent<UILabel>().text = this.unitDataPre.hp.ToString();
		
		// ATK
		unitInfoFooter.FindChild("LabelAtkPost").		// 成長後
			GetComponent<UILabel>().text = this.unitData.atk.ToString();

		// ATK before mixing, paired with LabelAtkPost.
		unitInfoFooter.FindChild("LabelAtk").
			GetComponent<UILabel>().text = this.unitDataPre.atk.ToString();

		// レアリティの光る位置を変更
		this.SetUnitDetailRare(this.unitData.rare);

		// スキル
		int skillMasterId = this.unitData.m_skill_id;
		// The skill list is indexed by the unit's m_skill_id.
		m_skills unitSkill = SingletonMonoBehaviour<DataManager>.Instance.GetMSkillList()[skillMasterId];
	
		// With skill id 0, the three skill labels keep whatever text they last held.
		if(skillMasterId != 0)
		{
			// The denominator is the constant 5, so skill level 3 of a skill named X shows as "X
			// 3/5".
			unitInfoFooter.FindChild("LabelSkillName").		// 成長 スキル名
				GetComponent<UILabel>().text = string.Format("{0}  {1}/{2}", unitSkill.name, this.unitData.skill_lv, 5);
			// The turn count is need_turn minus skill_lv: need_turn 8 with skill_lv 3 shows "ターン :
			// 5".
			unitInfoFooter.FindChild("LabelSkillTurn").		// 成長 スキルターン数
				GetComponent<UILabel>().text = string.Format("ターン : {0}", (unitSkill.need_turn - this.unitData.skill_lv));
			// The description is built from both the skill level and the rarity.
			unitInfoFooter.FindChild("LabelSkillExplain").	// 成長 スキル説明
				GetComponent<UILabel>().text = unitSkill.getDescription(this.unitData.skill_lv, this.unitData.rare);
		}

		// 説明
		unitInfoFooter.FindChild("LabelUnitExplain").	// 成長後
			GetComponent<UILabel>().text = this.unitData.description.ToString();

		// 属性を更新
		string natureSpriteName = string.Format ("at_icon0{0}_s-hd", this.unitData.nature_type);
		// The sprite name embeds nature_type after a literal 0: type 2 gives "at_icon02_s-hd" and
		// type 12 gives "at_icon012_s-hd".
		unitInfoHeader.FindChild("SpriteAttribute").GetComponent<UISprite>().spriteName = natureSpriteName;

		// 育成するユニットの写真を持たせる
		GameObject detailUnit = this.PanelResult.transform.FindChild("UnitEdit_DetailUnit").gameObject;
		// Result panel photo of the unit after the mix.
		UISprite unitSprite = detailUnit.GetComponent<UISprite> ();

		// atlasManager must have been set by Start.
		unitSprite.atlas = this.atlasManager.GetUnitAtlas (this.unitData.m_unit_id);
		unitSprite.spriteName = SUJAtlasCacheManager.GetUnitSpriteName (this.unitData.m_unit_id);

		// 土台のプレハブの取り出し
		this.PrefabBaseInstance									= (GameObject)GameObject.Instantiate( this.PrefabTrainingBase, Vector3.zero, Quaternion.identity );
		// The base is reset to the panel origin at unit scale, as in the equipment path.
		this.PrefabBaseInstance.transform.parent				= this.PanelEffect.transform;
		this.PrefabBaseInstance.transform.localScale			= Vector3.one;
		this.PrefabBaseInstance.transform.localPosition			= Vector3.zero;
		// Stays hidden until SetUnits1.
		this.PrefabBaseInstance.SetActive(false);

		// 土台に写真を設定
		UISprite panelUnitPhoto = this.PrefabBaseInstance.transform.FindChild ("Training_UnitMixStageLvup_Unit_Start_Intro").GetComponent<UISprite> ();
		// The unit's full sprite goes on the base.
		panelUnitPhoto.atlas = this.atlasManager.GetUnitAtlas(this.unitData.m_unit_id);
		panelUnitPhoto.spriteName = SUJAtlasCacheManager.GetUnitSpriteName(this.unitData.m_unit_id);

		// 素材のガワのプレハブの取り出し
		this.PrefabFrameInstance								= (GameObject)GameObject.Instantiate( this.PrefabUnitSetFrame, Vector3.zero, Quaternion.identity );
		// The frame is parented and reset like the base.
		this.PrefabFrameInstance.transform.parent				= this.PanelEffect.transform;
		this.PrefabFrameInstance.transform.localScale			= Vector3.one;
		this.PrefabFrameInstance.transform.localPosition		= Vector3.zero;
		// Revealed in SetUnits1.
		this.PrefabFrameInstance.SetActive(false);

		// ユニットの写真を持たせる
		// 枠10個のうち必要な個数だけ写真を設定し、すべて非表示にしておく
		for(int i = 0; i < 10; i++) {
			// Two-digit slot names: i = 4 finds UnitMixStage02_05.
			UISprite unitPhoto = this.PrefabFrameInstance.transform.FindChild(string.Format("UnitMixStage02_{0:D2}", (i + 1))).GetComponent<UISprite>();
			// Slots past Count keep their prefab sprite and are never shown.
			if(i < unitMasterIdList.Count) {
				// Each entry must be a boxed int.
				int unit = (int)unitMasterIdList[i];

				// Unit materials use the face atlas, unlike the full-size sprite on the base.
				unitPhoto.atlas = this.atlasManager.GetUnitFaceAtlas(unit);
				unitPhoto.spriteName = SUJAtlasCacheManager.GetUnitFaceSpriteName(unit);
			}

			// All slots start hidden.
			unitPhoto.gameObject.SetActive(false);
		}

		// エフェクトの表示
		this.PanelEffect.SetActive(true);

		// 現在の状態の更新
		this.CurrentStatus = TrainingAnimationStatus.InitFlush;

		// 全てのフラグを処理中にする
		this.isAnimating = true;
	}

	// ===============================
	//
	// ステータス説明プレハブの生成
	//
	// ===============================
	private void CreateStatusEffect()
	{
		// 土台1は消す
		if(this.PrefabBaseInstance != null)
		{
			// DispStatus calls this every frame, so the destroy is requested each frame until
			// Unity finishes it and the reference compares as null.
			GameObject.Destroy(this.PrefabBaseInstance);
		}

		// 2回目以降通さない
		if(this.PrefabBaseInstance2 != null)
		{
			// Everything below runs once per animation run; ClearPanelEffect later destroys this
			// instance, so the next run builds it again.
			return;
		}

		// 土台2のプレハブの取り出し
		this.PrefabBaseInstance2								= (GameObject)GameObject.Instantiate( this.PrefabTrainingBase2, Vector3.zero, Quaternion.identity );
		// Parented and reset like the other instances.
		this.PrefabBaseInstance2.transform.parent				= this.PanelEffect.transform;
		this.PrefabBaseInstance2.transform.localScale			= Vector3.one;
		this.PrefabBaseInstance2.transform.localPosition		= Vector3.zero;
		// Hidden while its labels are filled, then activated at the end.
		this.PrefabBaseInstance2.SetActive(false);

		// Picks the data set that matches the overload that started the run.
		if (isUnitMix) {
			// ユニット
			// 最終的なステータスを設定する
			Transform statusInfo = this.PrefabBaseInstance2.transform.FindChild ("Training_UnitMixStageLvup_Unit_Status_Intro_02/LabelList");

			// 直接データベースから取得する
			var unitDic = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList();
			// Read again from DataManager by the pre record's id instead of reusing unitData.
			t_member_units_with_master data = unitDic[ this.unitDataPre.id ];

			// レベル
			statusInfo.FindChild("LabelLevel").			// 成長 Before
				GetComponent<UILabel>().text = this.unitDataPre.lv.ToString() + "/" + this.unitDataPre.max_lv.ToString();
			// Levels show as "lv/max_lv", e.g. "30/40" before and "30/50" after.
			statusInfo.FindChild("LabelLevelPost").		// 成長後
				GetComponent<UILabel>().text = data.lv.ToString() + "/" + data.max_lv.ToString();

			// 経験値
			UnitLimitBreakManager unitManger = GameObject.Find ("UnitLimitBreakManager").GetComponent<UnitLimitBreakManager>();
			// The same manager supplies the exp pair shown in the result panel.
			statusInfo.FindChild("LabelExp").			// 成長後
				GetComponent<UILabel>().text = string.Format("{0}/{1}", unitManger.GetUnitCurrentHavingExp (data), unitManger.GetUnitCurrentLvExp (data));
			
			// ゲージ幅
			UIWidget barul = this.PrefabBaseInstance2.transform.FindChild ("Training_UnitMixStageLvup_Unit_Status_Intro_02/SpriteGageBar").GetComponent<UIWidget>();
			// This bar is 207 wide, unlike the 178 used on the result panel.
			barul.width = unitManger.GetUnitExpGageWidth (data, 207);

			// コスト
			statusInfo.FindChild("LabelCost").	// 成長後
				GetComponent<UILabel>().text = data.cost.ToString();

			// HP
			statusInfo.FindChild("LabelHpPost").		// 成長後
				GetComponent<UILabel>().text = data.hp.ToString();

			// Before HP comes from the caller's record.
			statusInfo.FindChild("LabelHp").	// 成長前
				GetComponent<UILabel>().text = this.unitDataPre.hp.ToString();
			
			// ATK
			statusInfo.FindChild("LabelAtkPost").		// 成長後
				GetComponent<UILabel>().text = data.atk.ToString();

			// Before ATK, paired with LabelAtkPost.
			statusInfo.FindChild("LabelAtk").
				GetComponent<UILabel>().text = this.unitDataPre.atk.ToString();

			// レアリティの光る位置を変更
			this.SetUnitDetailRare(data.rare);

			// スキル
			int skillMasterId = data.m_skill_id;
			// The skill list is indexed by this record's m_skill_id.
			m_skills unitSkill = SingletonMonoBehaviour<DataManager>.Instance.GetMSkillList()[skillMasterId];

			// With skill id 0, the skill labels keep their prefab text.
			if(skillMasterId != 0)
			{
				// Uses the same fixed "/5" format as the result panel.
				statusInfo.FindChild("LabelSkillName").		// 成長 スキル名
					GetComponent<UILabel>().text = string.Format("{0}  {1}/{2}", unitSkill.name, data.skill_lv, 5);
				// need_turn minus skill_lv, as in the result panel.
				statusInfo.FindChild("LabelSkillTurn").		// 成長 スキルターン数
					GetComponent<UILabel>().text = string.Format("ターン : {0}", (unitSkill.need_turn - data.skill_lv));
				// The description depends on skill level and rarity.
				statusInfo.FindChild("LabelSkillExplain").	// 成長 スキル説明
					GetComponent<UILabel>().text = unitSkill.getDescription(data.skill_lv, data.rare);
			}
			
			// 育成前のユニットの写真を持たせる
			UISprite panelBeforeUnitPhoto = this.PrefabBaseInstance2.transform.FindChild ("Training_UnitMixStageLvup_Unit_Status_Intro_01").GetComponent<UISprite> ();
			// The before photo comes from the pre record, so a unit whose m_unit_id changed shows
			// its old look here.
			panelBeforeUnitPhoto.atlas = this.atlasManager.GetUnitAtlas (this.unitDataPre.m_unit_id);
			// The sprite name is built from the same pre-mix id.
			panelBeforeUnitPhoto.spriteName = SUJAtlasCacheManager.GetUnitSpriteName (this.unitDataPre.m_unit_id);
		}
		else
		{
			// 装備
			// 最終的なステータスを設定する
			Transform statusInfo = this.PrefabBaseInstance2.transform.FindChild ("Training_UnitMixStageLvup_Unit_Status_Intro_02/LabelList");

			// 直接データベースから取得する
			var equipDic = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList();
			// Read again from DataManager by the pre record's id.
			t_member_equips_with_master data = equipDic[ this.equipDataPre.id ];

			// レベル
			statusInfo.FindChild("LabelLevel").			// 成長 Before
				GetComponent<UILabel>().text = this.equipDataPre.lv.ToString() + "/" + this.equipDataPre.max_lv.ToString();
			// "lv/max_lv" before and after.
			statusInfo.FindChild("LabelLevelPost").		// 成長後
				GetComponent<UILabel>().text = data.lv.ToString() + "/" + data.max_lv.ToString();

			// 経験値
			UnitLimitBreakManager eqpManager = GameObject.Find ("UnitLimitBreakManager").GetComponent<UnitLimitBreakManager>();
			// Exp pair for the post-mix equipment.
			statusInfo.FindChild("LabelExp").			// 成長後
				GetComponent<UILabel>().text = string.Format("{0}/{1}", eqpManager.GetEquipCurrentHavingExp (data), eqpManager.GetEquipCurrentLvExp (data));
			
			// ゲージ幅
			UIWidget barul = this.PrefabBaseInstance2.transform.FindChild ("Training_UnitMixStageLvup_Unit_Status_Intro_02/SpriteGageBar").GetComponent<UIWidget>();
			// Same 207 bar width as the unit branch.
			barul.width = eqpManager.GetEquipExpGageWidth (data, 207);

			// コスト
			statusInfo.FindChild("LabelCost").	// 成長後
				GetComponent<UILabel>().text = data.cost.ToString();

			// HP
			statusInfo.FindChild("LabelHpPost").		// 成長後
				GetComponent<UILabel>().text = data.hp.ToString();

			// Before HP from the caller's record.
			statusInfo.FindChild("LabelHp").	// 成長前
				GetComponent<UILabel>().text = this.equipDataPre.hp.ToString();
			
			// ATK
			statusInfo.FindChild("LabelAtkPost").		// 成長後
				GetComponent<UILabel>().text = data.atk.ToString();

			// Before ATK, paired with LabelAtkPost.
			statusInfo.FindChild("LabelAtk").
				GetComponent<UILabel>().text = this.equipDataPre.atk.ToString();

			// レアリティの光る位置を変更
			this.SetUnitDetailRare(data.rare);

			// The equipment skill is looked up by skill group and the post-mix level.
			m_equip_skills equipSkill = SingletonMonoBehaviour<DataManager>.Instance.getEquipSkills(data.skill_group,data.lv);

			// Special equipment leaves the skill name and explanation labels untouched.
			if(!SUJDefinition.isSpecialEquip (data.m_equip_id)) {
				// Skill name of the post-mix equipment.
				statusInfo.FindChild("LabelSkillName").		// 成長 スキル名
					GetComponent<UILabel>().text = equipSkill.name;
				// Skill explanation text.
				statusInfo.FindChild("LabelSkillExplain").	// 成長 スキル説明
					GetComponent<UILabel>().text = equipSkill.description;
			}
			// Equipment has no turn count, so the label is always emptied.
			statusInfo.FindChild("LabelSkillTurn").gameObject.GetComponent<UILabel>().text = string.Empty;

			// 育成前の装備の写真を持たせる
			UISprite panelBeforeUnitPhoto = this.PrefabBaseInstance2.transform.FindChild ("Training_UnitMixStageLvup_Unit_Status_Intro_01").GetComponent<UISprite> ();
			// The before photo uses the pre record's m_equip_id.
			panelBeforeUnitPhoto.atlas = this.atlasManager.GetEquipAtlas (this.equipDataPre.m_equip_id);
			// The sprite name is built from the same pre-mix id.
			panelBeforeUnitPhoto.spriteName = SUJAtlasCacheManager.GetEquipSpriteName (this.equipDataPre.m_equip_id);
		}

		// ステータスのアクティブ化
		this.PrefabBaseInstance2.SetActive(true);
	}

	void Start()
	{
		// If the cache object is absent, atlasManager stays null and the start methods fail on
		// their atlas calls.
		if(GameObject.Find("SUJAtlasCacheManager") != null)
		{
			// Find runs a second time to fetch the component.
			this.atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
		}

		// The back button is found by full hierarchy path; InitFlush and QuitAnimation call
		// SetActive on it without a null check.
		this.backButton = GameObject.Find ("UnitLimitBreak/ContentsLeft/GUIPanel/Top/Titlebar");
	}

	/// <summary>
	/// 対象プレハブは存在するか
	/// </summary>
	private bool isExistPrefab (string prefabName)
	{
		// A plain name makes Transform.Find search only the direct children of PanelEffect.
		Transform child = this.PanelEffect.transform.FindChild(prefabName);
		// True when a direct child with that exact name exists.
		return (child != null) ? true : false;
	}

	/// <summary>
	/// 現在のステータスに応じてアニメーションを進める
	/// </summary>
	private void SetNextAnimation ()
	{
		// Both branches run the same sequence; they differ only in which list and records they
		// read.
		if (this.isUnitMix) {
			switch (this.CurrentStatus) {
			// This step runs on the first frame with no timer wait.
			case TrainingAnimationStatus.InitFlush:						// 初期フラッシュ
				this.backButton.SetActive (false);
				// The flash is parented after creation and only its scale is reset.
				GameObject initFlush = (GameObject)GameObject.Instantiate (this.PrefabInitFlush, Vector3.zero, Quaternion.identity);
				initFlush.transform.parent = this.PanelEffect.transform;
				initFlush.transform.localScale = Vector3.one;

				// ナビのコメント取得
				Transform naviComment = initFlush.transform.FindChild ("LabelNaviComment");
				// The comment label moves under the flash's UnitLimitStage_Mix_Intro_05 child
				// before being shown.
				naviComment.parent = initFlush.transform.FindChild ("UnitLimitStage_Mix_Intro_05");
				naviComment.GetComponent<UILabel> ().text = "それでは限界突破します！\n見守っていてくださいね。";
				naviComment.gameObject.SetActive (true);

				initFlush.SetActive (true);
				// Goes to SetUnits1 on the next frame.
				this.CurrentStatus++;
				break;
			// Waits, frame after frame, until no direct child named
			// UnitLimitStage_Mix_Intro(Clone) remains under PanelEffect.
			case TrainingAnimationStatus.SetUnits1:
				// 一つ目を設置
				if (this.isExistPrefab ("UnitLimitStage_Mix_Intro(Clone)") == true)
					break;

				// Base, frame and slot 01 appear together.
				this.PrefabBaseInstance.SetActive (true);
				this.PrefabFrameInstance.SetActive (true);
				this.PrefabFrameInstance.transform.FindChild ("UnitMixStage02_01").gameObject.SetActive (true);
				this.CurrentStatus++;

				// One sound plays for the first slot.
				SoundManager.Instance.PlaySE (SE_NUM.SE_MIX_3);

				// The counter starts at 1, so the first SetUnits2 tick activates slot 01 again.
				// With three materials, the ticks show slots 01, 02 and 03, and the fourth tick
				// sees 4 > 3 and moves to MoveUnits.
				this.sozaiCounter = 1;
				break;
			// The state stays at SetUnits2 through every tick; only sozaiCounter advances.
			case TrainingAnimationStatus.SetUnits2:						// 2匹配置
			case TrainingAnimationStatus.SetUnits3:						// 3匹配置
			case TrainingAnimationStatus.SetUnits4:						// 4匹配置
			case TrainingAnimationStatus.SetUnits5:						// 5匹配置
			case TrainingAnimationStatus.SetUnits6:						// 6匹配置
			case TrainingAnimationStatus.SetUnits7:						// 7匹配置
			case TrainingAnimationStatus.SetUnits8:						// 8匹配置
			case TrainingAnimationStatus.SetUnits9:						// 9匹配置
			case TrainingAnimationStatus.SetUnits10:					// 10匹配置
				// カウンターの回数分ユニットを増やす
				if (this.timer < this.timeDispUnit)
					break;

				// Reset on every tick, so consecutive slots appear timeDispUnit apart.
				this.timer = 0;

				// Compares against the material count, so an empty list moves on at the first
				// tick.
				if (this.sozaiCounter > this.unitMIdList.Count) {
					this.CurrentStatus = TrainingAnimationStatus.MoveUnits;
					break;
				}

				// Activates slot sozaiCounter, e.g. counter 2 finds UnitMixStage02_02.
				this.PrefabFrameInstance.transform.FindChild (string.Format ("UnitMixStage02_{0:D2}", this.sozaiCounter)).gameObject.SetActive (true);

				SoundManager.Instance.PlaySE (SE_NUM.SE_MIX_3);

				// The next tick shows the next slot or ends placement.
				this.sozaiCounter++;

				break;
			// Runs one timeDispUnit after the tick that ended placement.
			case TrainingAnimationStatus.MoveUnits:						// 向かわせる
				if (this.timer < this.timeDispUnit)
					break;

				this.timer = 0;

				// One light per material, taken from the ten-entry array by index.
				for (int i = 0; i < this.unitMIdList.Count; i++) {

					// 特定のフラグで音を鳴らす
					if (i == 0) {
						// The merge sound plays once, on the first material.
						SoundManager.Instance.PlaySE (SE_NUM.SE_MIX_1);
					}

					// 移動用プレハブの取り出し
					GameObject prefabInstance = (GameObject)GameObject.Instantiate (this.PrefabUnitMoveLights [i]);
					prefabInstance.transform.parent = this.PanelEffect.transform;
					prefabInstance.transform.localScale = Vector3.one;
					// The light is made active explicitly after reparenting.
					prefabInstance.SetActive (true);

					// 素材は消す
					this.PrefabFrameInstance.transform.FindChild (string.Format ("UnitMixStage02_{0:D2}", (i + 1))).gameObject.SetActive (false);
				}
			
				// Goes to MergeFlush.
				this.CurrentStatus++;
				break;
			// Waits while the light of the last material is still a child. With three materials it
			// looks for UnitMixStage02_light03(Clone), using Unity's conversion of a Transform to
			// bool.
			case TrainingAnimationStatus.MergeFlush:					// 合成フラッシュ
				// 最後の物が消えたら、次に進む
				if (this.PanelEffect.transform.FindChild (string.Format ("UnitMixStage02_light{0:D2}(Clone)", this.unitMIdList.Count)))
					break;

				// Played once, when that light is gone.
				SoundManager.Instance.PlaySE (SE_NUM.SE_MIX_2);

				// Goes to AddExp.
				this.CurrentStatus++;
				break;
			// Runs every frame until the gauge stops moving.
			case TrainingAnimationStatus.AddExp:						// 経験値
				// ゲージバーを表示
				this.ObjectGage.SetActive (true);

				// ObjectGage must contain a GageBar child with TrainingGageBar.
				TrainingGageBar trainingGage = this.ObjectGage.transform.FindChild ("GageBar").GetComponent<TrainingGageBar> ();

				// ゲージバー増加がスタートしていない場合はスタートさせる
				if (!trainingGage.IsCalling ()) {
					// Starts only when IsCalling is false; the unit records are passed and the
					// equipment slots get null.
					trainingGage.StartAddGage (this.upLv, this.unitDataPre, this.unitData, null, null);
				}

				// 移動中か
				if (trainingGage.IsMoving ())
					break;

				// Ends the gauge run so the next AddExp call starts a new one.
				trainingGage.FinishCalling ();

				// Resetting here makes the five-second status hold count from the end of the
				// gauge.
				this.timer = 0;

				// Hides the gauge before the status screen.
				this.ObjectGage.SetActive (false);
				this.CurrentStatus++;

				break;
			// CreateStatusEffect is called every frame here, and its guard keeps it to a single
			// build.
			case TrainingAnimationStatus.DispStatus:					// ステータス

				// ステータスを表示（ゲームオブジェクト取得）
				this.CreateStatusEffect ();

				// 設定した秒数待つ
				if (this.timer < this.timeDispStatus)
					break;

				// Reset before leaving the step.
				this.timer = 0;

				// Goes to MAX.
				this.CurrentStatus++;
				break;
			// QuitAnimation turns isAnimating off, so SetNextAnimation stops being called.
			case TrainingAnimationStatus.MAX:							// 終了
				this.QuitAnimation ();
				break;
			}
		
		} else {
			// 装備強化
			switch (this.CurrentStatus) {
			// Same sequence as the unit branch, counting equipMIdList.
			case TrainingAnimationStatus.InitFlush:						// 初期フラッシュ
				// The back button is hidden until QuitAnimation.
				this.backButton.SetActive (false);
				GameObject initFlush = (GameObject)GameObject.Instantiate (this.PrefabInitFlush, Vector3.zero, Quaternion.identity);
				// The flash is parented to the effect panel.
				initFlush.transform.parent = this.PanelEffect.transform;
				initFlush.transform.localScale = Vector3.one;

				// ナビのコメント取得
				Transform naviComment = initFlush.transform.FindChild ("LabelNaviComment");
				// The comment label is reparented under the flash's _05 child.
				naviComment.parent = initFlush.transform.FindChild ("UnitLimitStage_Mix_Intro_05");
				naviComment.GetComponent<UILabel> ().text = "それでは限界突破します！\n見守っていてくださいね。";
				naviComment.gameObject.SetActive (true);

				initFlush.SetActive (true);
				// Goes to SetUnits1.
				this.CurrentStatus++;
				break;
			// Waits until the intro clone is no longer a direct child.
			case TrainingAnimationStatus.SetUnits1:
				// 一つ目を設置
				if (this.isExistPrefab ("UnitLimitStage_Mix_Intro(Clone)") == true)
					break;

				// Reveals the base, the frame and slot 01.
				this.PrefabBaseInstance.SetActive (true);
				this.PrefabFrameInstance.SetActive (true);
				this.PrefabFrameInstance.transform.FindChild ("UnitMixStage02_01").gameObject.SetActive (true);
				this.CurrentStatus++;

				SoundManager.Instance.PlaySE (SE_NUM.SE_MIX_3);

				// With two materials, the ticks show slots 01 and 02, then counter 3 leads to
				// MoveUnits.
				this.sozaiCounter = 1;
				break;
			// The state stays at SetUnits2 while sozaiCounter walks the slots.
			case TrainingAnimationStatus.SetUnits2:						// 2匹配置
			case TrainingAnimationStatus.SetUnits3:						// 3匹配置
			case TrainingAnimationStatus.SetUnits4:						// 4匹配置
			case TrainingAnimationStatus.SetUnits5:						// 5匹配置
			case TrainingAnimationStatus.SetUnits6:						// 6匹配置
			case TrainingAnimationStatus.SetUnits7:						// 7匹配置
			case TrainingAnimationStatus.SetUnits8:						// 8匹配置
			case TrainingAnimationStatus.SetUnits9:						// 9匹配置
			case TrainingAnimationStatus.SetUnits10:					// 10匹配置
				// カウンターの回数分ユニットを増やす
				if (this.timer < this.timeDispUnit)
					break;

				// Each tick is timeDispUnit apart.
				this.timer = 0;

				// Placement ends once the counter passes the equipment count.
				if (this.sozaiCounter > this.equipMIdList.Count) {
					this.CurrentStatus = TrainingAnimationStatus.MoveUnits;
					break;
				}

				// Activates slot sozaiCounter.
				this.PrefabFrameInstance.transform.FindChild (string.Format ("UnitMixStage02_{0:D2}", this.sozaiCounter)).gameObject.SetActive (true);

				SoundManager.Instance.PlaySE (SE_NUM.SE_MIX_3);

				// Moves to the next slot.
				this.sozaiCounter++;

				break;
			// Spawns lights one timeDispUnit after placement ends.
			case TrainingAnimationStatus.MoveUnits:						// 向かわせる
				if (this.timer < this.timeDispUnit)
					break;

				// Reset before spawning.
				this.timer = 0;

				// One light per equipment material, so at most ten.
				for (int i = 0; i < this.equipMIdList.Count; i++) {

					// 特定のフラグで音を鳴らす
					if (i == 0) {
						// The merge sound plays once.
						SoundManager.Instance.PlaySE (SE_NUM.SE_MIX_1);
					}

					// 移動用プレハブの取り出し
					GameObject prefabInstance = (GameObject)GameObject.Instantiate (this.PrefabUnitMoveLights [i]);
					prefabInstance.transform.parent = this.PanelEffect.transform;
					prefabInstance.transform.localScale = Vector3.one;
					// Activated after reparenting.
					prefabInstance.SetActive (true);

					// 素材は消す
					this.PrefabFrameInstance.transform.FindChild (string.Format ("UnitMixStage02_{0:D2}", (i + 1))).gameObject.SetActive (false);
				}

				// Goes to MergeFlush.
				this.CurrentStatus++;
				break;
			// Waits for the last light's clone, e.g. UnitMixStage02_light02(Clone) with two
			// materials, to leave PanelEffect.
			case TrainingAnimationStatus.MergeFlush:					// 合成フラッシュ
				// 最後の物が消えたら、次に進む
				if (this.PanelEffect.transform.FindChild (string.Format ("UnitMixStage02_light{0:D2}(Clone)", this.equipMIdList.Count)))
					break;

				// Played once, when the last light is gone.
				SoundManager.Instance.PlaySE (SE_NUM.SE_MIX_2);

				// Goes to AddExp.
				this.CurrentStatus++;
				break;
			// Polled each frame until the gauge finishes.
			case TrainingAnimationStatus.AddExp:						// 経験値

				// ゲージバーを表示
				this.ObjectGage.SetActive (true);

				// Same GageBar lookup as the unit branch.
				TrainingGageBar trainingGage = this.ObjectGage.transform.FindChild ("GageBar").GetComponent<TrainingGageBar> ();

				// ゲージバー増加がスタートしていない場合はスタートさせる
				if (!trainingGage.IsCalling ()) {
					// The unit slots get null and the equipment before and after records fill the
					// last two arguments.
					trainingGage.StartAddGage (this.upLv, null, null, this.equipDataPre, this.equipData);
				}

				// 移動中か
				if (trainingGage.IsMoving ())
					break;

				// Closes the gauge run.
				trainingGage.FinishCalling ();

				// The status hold counts from here.
				this.timer = 0;

				// Hides the gauge.
				this.ObjectGage.SetActive (false);
				this.CurrentStatus++;

				break;
			// Builds the status screen once, then waits.
			case TrainingAnimationStatus.DispStatus:					// ステータス
				// ステータスを表示（ゲームオブジェクト取得）
				this.CreateStatusEffect ();

				// 設定した秒数待つ
				if (this.timer < this.timeDispStatus)
					break;

				// Reset before finishing.
				this.timer = 0;

				// Goes to MAX.
				this.CurrentStatus++;
				break;
			// Ends the run.
			case TrainingAnimationStatus.MAX:							// 終了
				this.QuitAnimation ();
				break;
			}
		}
	}

	// ===============================
	//
	// 育成時のドキドキアニメーションを終了
	//
	// ===============================
	public void QuitAnimation ()
	{
		// まだアニメーションが始まっていない
		if (this.CurrentStatus < TrainingAnimationStatus.SetUnits1)
			return;

		// すべて止める
		this.isAnimating = false;

		// ヘッダー・フッターの表示
		GameObject.Find ("MenuManager").GetComponent<MainMenuManager>().VisibleHeaderFooter(true);

		// パネルを表示し、アニメーションパネルを隠す
		this.PanelResult.SetActive(true);
		// Reached only when the state is past InitFlush; a call made before the first frame of a
		// run returns early, and the animation keeps going.
		this.PanelEffect.SetActive(false);

		// ゲージが出ているならそれを隠す
		this.PanelEffect.transform.FindChild("Gage").gameObject.SetActive(false);

		// アニメーション用の値をリセット
		this.postedJson		= string.Empty;
		// The parsed results are cleared, but CurrentStatus and timer are left for the next start
		// method and Update to handle.
		this.upLv			= 0;
		this.upExp			= 0;
		this.upHp			= 0;
		this.upAtk			= 0;
		this.upSkillLv		= 0;
		this.greatFlg 		= false;

		// Destroys the frame, the status base, lights and the flash, keeping BackGround and Gage.
		ClearPanelEffect ();

		// Shows the back button hidden at InitFlush.
		this.backButton.SetActive(true);
		// Hides the top panel as the run ends.
		this.GUIPanelTop.SetActive (false);
	}

	// Update is called once per frame
	void Update ()
	{
		// アニメーション中ならタイマーを進めて処理する
		if (this.isAnimating == true) {
			// Time accumulates only while a run is active.
			this.timer += Time.deltaTime;
			// Called once per frame, so each state change takes at least one frame.
			this.SetNextAnimation ();
		}
	}
}

/*
 * Drives a unit awakening screen: the player allots four kinds of points to a unit, sees the
 * resulting attack, HP, rarity and skill level, sends the allotment to the server and then watches
 * a chain of animations. kakusei_index posts a request. Its callback fills the shared sp arrays
 * from the response and DataManager, derives per-level caps in getMKakusei and redraws labels,
 * gauges and buttons. Press, release and the hold timer in Update change points through
 * updateReleasePlus, which clamps them and calls updateStatus. The status field gates input and
 * steps Update through gauge fill, scale tween, rare-up and skill-up stages, after which
 * kakusei_index reloads the screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class KakuseiStatus : MonoBehaviour
{
    /// <summary>
    /// Screen state read by every input handler and by Update. Only Wait accepts new presses, and
    /// the animation states follow one another until the screen returns to Wait.
    /// </summary>
    public enum KakuseiStatusStatus
    {
        Wait
      , KirakiraAnime //キラキラアニメーション中
      , ScaleAnime    //スケールアニメ中
      , RareUpAnime   //レアアップアニメ
      , SkillUpAnime  //スキルアニメ
      , ButtonPush    //ボタン押下中
    }

	/// <summary>
	/// Index order for isPushArray and updateReleaseButton. It must match manaName and the
	/// POINT_TYPE slots of the sp arrays, because the same integer indexes all of them.
	/// </summary>
	public enum NATURE{
		NATURE_FLAME,	// 炎
		NATURE_WATER,	// 水
		NATURE_GROUND,	// 土
		NATURE_WIND,	// 風
		NATURE_MAX
	};
    
    /// <summary>
    /// Amount added each frame to a green gauge's x scale while updateGageBlueToGreen catches it up
    /// to the blue one, so a gap of 0.25 takes about 25 frames.
    /// </summary>
    private const float ADD_GAGE = 0.01f;
    
    private SUJAtlasCacheManager atlasManager;
    
    //覚醒する対象
    [SerializeField]
    private GameObject KakuseiObject;
    //戻るボタンを押下時の確認画面
    [SerializeField]
    private GameObject PopupCancel;
    //コストオーバー時の確認画面
    [SerializeField]
    private GameObject PopupOverCost;

	// effect.
	[SerializeField]
	private GameObject PopupConfirm;

	[SerializeField]
	private GameObject EffectATK;
	[SerializeField]
	private GameObject EffectHP;
	[SerializeField]
	private GameObject EffectRarity; 
	[SerializeField]
	private GameObject EffectSkill;

    [SerializeField]
    private GameObject SkillUpAnimation;
    [SerializeField]
    private GameObject RareUpAnimation;
    [SerializeField]
    private GameObject SkillUp_Intro;
    [SerializeField]
    private GameObject RareUp_Intro;
    
    /// <summary>
    /// Fetched in Start, and again on demand in CallBackKakuseiIndex if still unset; used only to
    /// draw the rarity on the unit panel.
    /// </summary>
    private Kakusei kakusei;

	private Dictionary<string, int> StatusParameter = new Dictionary<string, int>();
	/// <summary>
	/// The sp arrays are indexed by point type in fire, water, ground, wind order. get_point holds
	/// points still available, total_max_point the amount already committed on the server,
	/// now_point the amount allotted on this screen and not yet sent, use_point the progress inside
	/// the current level, and max_point that level's cap.
	/// </summary>
	private StatusParameter sp = new StatusParameter();
	/// <summary>
	/// A t_unit_id when is_get is true, a master unit id otherwise; both requests send it as
	/// base_t_unit_id.
	/// </summary>
	private int unit_id = 0;
	/// <summary>
	/// True when the unit is owned. When false, every plus and minus button stays disabled and the
	/// unit sprite is masked.
	/// </summary>
	private bool is_get = false;
	/// <summary>
	/// Rarity-1 default HP and attack for the unit's awakening line; 0 makes updateHp and updateAtk
	/// leave their labels alone. They are set only in the owned branch with a nonzero kakusei_id,
	/// so otherwise they keep their previous values.
	/// </summary>
	private int base_hp = 0;
	private int base_atk = 0;
	/// <summary>
	/// Divisors taken from the first m_kakusei entry: every hp_offset water points add one HP,
	/// every atk_offset fire points one attack.
	/// </summary>
	private int hp_offset = 0;
	private int atk_offset = 0;

	private bool gageAnimation = false;
    /// <summary>
    /// Starts as Wait, the enum's first value.
    /// </summary>
    private KakuseiStatusStatus status;
    
    /// <summary>
    /// Positive while a plus or minus button is held. The press handler seeds it with one frame's
    /// deltaTime so that Update starts counting, and release sets it back to 0.
    /// </summary>
    private float buttnPressTimer;      //ボタン押下時間
    /// <summary>
    /// Signed step applied by updateReleasePlus: positive for plus, negative for minus, growing
    /// with hold time in Update.
    /// </summary>
    private int pointPlusNum;           //ポイント増減数
    /// <summary>
    /// Tells Update which sign to give each new step size while a button is held.
    /// </summary>
    private bool isPlus;                //加算か減算か
    /// <summary>
    /// One flag per point type; updateReleaseButton repeats a step only for flagged types.
    /// </summary>
    private bool[] isPushArray = new bool[(int)NATURE.NATURE_MAX];  //ボタンが押されているかどうか？
    /// <summary>
    /// Built lazily on the first updateButton call and keyed by POINT_TYPE, so the scene objects
    /// are looked up once and reused afterwards.
    /// </summary>
    private Dictionary<int, UISprite> plusSpriteDictionary;
    private Dictionary<int, UISprite> minusSpriteDictionary;
    private Dictionary<int, BoxCollider> plusColliderDictionary;
    private Dictionary<int, BoxCollider> minusColliderDictionary;
	/// <summary>
	/// Names of the button parent objects. A pressed GameObject's name is matched against these to
	/// find its index, so index 0 is fire through 3 for wind.
	/// </summary>
	private string[] manaName = new string[] { "ManaFire", "ManaWater", "ManaLand", "ManaWind" };		//全属性配列

	//覚醒押下
	public void onPressKakuseiButton()
	{
	    // Fills the confirmation popup only from Wait, so a press during an animation or while a
	    // point button is held does nothing.
	    if(status == KakuseiStatusStatus.Wait)
	    {
			SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
		    
		    PopupConfirm.SetActive(true);
		    GameObject atk = PopupConfirm.transform.FindChild("Status/Atk").gameObject;
		    GameObject hp = PopupConfirm.transform.FindChild("Status/Hp").gameObject;
		    GameObject rarity = PopupConfirm.transform.FindChild("Status/Rarity").gameObject;
		    GameObject skill = PopupConfirm.transform.FindChild("Status/Skill").gameObject;
		    
		    GameObject[] rinkagameObjectArray = 
		    {
		        atk, hp, rarity, skill
		    };
		    // Rows are atk, hp, rarity and skill, so row i shows now_point[i]: fire points on the
		    // attack row, water on HP, ground on rarity and wind on skill.
		    for (int i=0; i<rinkagameObjectArray.Length; i++)
		    {
		        rinkagameObjectArray[i].transform.FindChild("LabelMana").GetComponent<UILabel>().text = sp.now_point[i].ToString();
		    }
		    
		    atk.transform.FindChild("LabelOld").GetComponent<UILabel>().text = sp.atk_old.ToString();
		    atk.transform.FindChild("LabelNew").GetComponent<UILabel>().text = sp.atk.ToString();
		    hp.transform.FindChild("LabelOld").GetComponent<UILabel>().text = sp.hp_old.ToString();
		    hp.transform.FindChild("LabelNew").GetComponent<UILabel>().text = sp.hp.ToString();
		    rarity.transform.FindChild("LabelOld").GetComponent<UILabel>().text = sp.rare.ToString();
		    // The new rarity previews one step up only when the ground gauge is exactly full and
		    // its cap is nonzero. A zero cap means the top rarity, where use and max are both 0.
		    int setRare = sp.rare;
            if (sp.use_point[2] == sp.max_point[2] && sp.max_point[2] != 0)
            {
                setRare += 1;
            }
		    rarity.transform.FindChild("LabelNew").GetComponent<UILabel>().text = setRare.ToString();
		    skill.transform.FindChild("LabelOld").GetComponent<UILabel>().text = sp.skill_lv.ToString();
		    // Same preview rule for the wind gauge and skill level; a skill at level 5 has cap 0
		    // and shows no increase.
		    int setSkillLv = sp.skill_lv;
            if (sp.use_point[3] == sp.max_point[3] && sp.max_point[3] != 0)
            {
                setSkillLv += 1;
            }
		    skill.transform.FindChild("LabelNew").GetComponent<UILabel>().text = setSkillLv.ToString();
	    }
	}
	//覚醒ポップアップNoブタン押下
	public void onPressKakuseiButtonNo()
	{
	    //覚醒ポップアップを非表示にする
	    PopupConfirm.SetActive(false);
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0.0f, false);
	}
	//覚醒ポップアップYesブタン押下
    public void onPressKakuseiButtonYes()
	{
        //覚醒API実行
		SoundManager.Instance.PlaySE(SE_NUM.SE_HEAL, 0.0f, false);
		// The popup closes before the cost check, so an over-cost result shows PopupOverCost in
		// its place.
		PopupConfirm.SetActive(false);
		Hashtable data = new Hashtable();
		data.Add("kakusei_id", sp.kakusei_id);
		// Each point value sent is the cumulative total: the committed amount plus what was
		// allotted here. For example, 300 committed and 40 allotted sends 340.
		data.Add("point_flame", sp.total_max_point[(int)POINT_TYPE.FLAME] + sp.now_point[(int)POINT_TYPE.FLAME]);
		data.Add("point_water", sp.total_max_point[(int)POINT_TYPE.WATER] + sp.now_point[(int)POINT_TYPE.WATER]);
		data.Add("point_ground", sp.total_max_point[(int)POINT_TYPE.GROUND] + sp.now_point[(int)POINT_TYPE.GROUND]);
		data.Add("point_wind", sp.total_max_point[(int)POINT_TYPE.WIND] + sp.now_point[(int)POINT_TYPE.WIND]);
		data.Add("base_m_unit_id", sp.m_unit_id);
		data.Add("base_t_unit_id", unit_id);
		data.Add("base_unit_atk", sp.atk);
		data.Add("base_unit_hp", sp.hp);
		Debug.Log("レア度：" + sp.rare);
		int newRare = sp.rare;
		// Rarity rises only below 6 with a full, nonzero ground gauge. In that case the deck cost
		// check runs first; if a deck holding the unit would exceed its limit, nothing is sent and
		// the over-cost popup opens.
		if(sp.rare < 6 && sp.max_point[2] == sp.use_point[2] && sp.max_point[2] != 0){
			if(CheckOverCost(unit_id, sp.kakusei_id)){
				PopupOverCost.SetActive(true);
				return;
			}
			newRare += 1;
		}
		data.Add("base_unit_rare", newRare);
		int newSkillLv = sp.skill_lv;
		// Skill level rises below 5 when the wind gauge is exactly full.
		if(sp.skill_lv < 5 && sp.max_point[3] == sp.use_point[3]){
			newSkillLv += 1;
		}
		data.Add("base_unit_skill_lv", newSkillLv);
		
        // The reply is handled later by CallBackKakuseiExec, and status stays Wait until then.
        StartCoroutine(new WwwUtility().PostRequest(
            "http://api.game.example/public_html/ArcanaFiling/index.php/kakusei/exec", data, CallBackKakuseiExec, false, false, false));
	}
	private void CallBackKakuseiExec(string json, string resultCode) {
		// Any result code other than 0200 is dropped silently, leaving the screen in Wait with the
		// allotment unchanged.
		if (resultCode != "0200") {
			return;
		}
        // Refreshes the cached member unit list, but sp is not reloaded until kakusei_index runs
        // at the end of the animation chain. The completion checks there therefore still see the
        // pre-send gauges.
        SingletonMonoBehaviour<DataManager>.Instance.SetTMemberUnitList();
        // Hands control to Update, which grows the green gauges toward the blue ones.
        status = KakuseiStatusStatus.KirakiraAnime;
	}

    public void setStatus(int units_id, bool isGet){
	}

    /// <summary>
    /// Coroutine that shows the loading indicator under the named child and fetches the unit atlas
    /// from atlasManager. It then waits one frame, assigns atlas and sprite name, and hides the
    /// indicator again.
    /// </summary>
    private IEnumerator SetDetailUnitSprite(int unitId, GameObject go, string name)
    {
        //スプライト情報
        UISprite spriteUnit = go.transform.FindChild(name).GetComponent<UISprite>();
        
        go.transform.FindChild(name + "/Indicator").gameObject.SetActive(true);
        
        string atlasName = SUJAtlasCacheManager.GetUnitAtlasName(unitId);
	    string bundleName = SUJAtlasCacheManager.GetUnitAssetBundleName(unitId);
		UIAtlas mAtlas = atlasManager.GetUnitAtlas(unitId);
        
        yield return null;
        
        spriteUnit.atlas = mAtlas;
		spriteUnit.spriteName = SUJAtlasCacheManager.GetUnitSpriteName(unitId);
        
        go.transform.FindChild(name + "/Indicator").gameObject.SetActive(false);
        
        
        yield return null;
    }
    

	//覚醒ページのステータスをセットする
	public void kakusei_index(int units_id, bool isGet){
    	// Stores the unit and ownership flag that the callback and every later reload depend on;
    	// cancel and the end of the animations call this again with the stored values.
    	unit_id = units_id;
    	is_get = isGet;
    	
		Hashtable data = new Hashtable();
		// Always sends 1 as kakusei_id; the unit's real id is only read from the unit master
		// inside the callback.
		data.Add("kakusei_id", 1);
		data.Add("base_t_unit_id", unit_id);

		StartCoroutine(new WwwUtility().PostRequest("http://api.game.example/public_html/ArcanaFiling/index.php/kakusei/index", data, CallBackKakuseiIndex, false, false, false));
	}
	private void CallBackKakuseiIndex(string json, string resultCode) {
		if (resultCode != "0200") {
			return;
		}
		// The response must hold point_*, use_point_* and m_kakusei entries; a missing or
		// non-numeric value throws before anything is drawn.
		IDictionary deserializedJson = (IDictionary)Json.Deserialize(json);
		// Available points per type, drawn at once by updateGetPoint.
		sp.get_point[(int)POINT_TYPE.FLAME] = Int32.Parse(deserializedJson["point_flame"].ToString());
	    sp.get_point[(int)POINT_TYPE.WATER] = Int32.Parse(deserializedJson["point_water"].ToString());
	    sp.get_point[(int)POINT_TYPE.GROUND] = Int32.Parse(deserializedJson["point_ground"].ToString());
	    sp.get_point[(int)POINT_TYPE.WIND] = Int32.Parse(deserializedJson["point_wind"].ToString());
	    updateGetPoint();

	    // The server's use_point_* values are stored as total_max_point, the amount already
	    // committed per type; getMKakusei later derives the per-level use_point from them.
	    sp.total_max_point[(int)POINT_TYPE.FLAME] = Int32.Parse(deserializedJson["use_point_flame"].ToString());
	    sp.total_max_point[(int)POINT_TYPE.WATER] = Int32.Parse(deserializedJson["use_point_water"].ToString());
	    sp.total_max_point[(int)POINT_TYPE.GROUND] = Int32.Parse(deserializedJson["use_point_ground"].ToString());
	    sp.total_max_point[(int)POINT_TYPE.WIND] = Int32.Parse(deserializedJson["use_point_wind"].ToString());
	    // Discards any allotment made on this screen, which is what makes every reload act as a
	    // reset.
	    Array.Clear(sp.now_point, 0, sp.now_point.Length);

		var skillmast = SingletonMonoBehaviour<DataManager>.Instance.GetMSkillList();
		var unitmast = SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList();

		// Owned units read their current values from the member unit list keyed by t_unit_id. The
		// else branch treats unit_id as a master unit id and shows rarity 1, skill level 1
		// defaults.
		if(is_get){
	        var memberunit = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList();
	        sp.m_unit_id = memberunit[unit_id].m_unit_id;
	        sp.kakusei_id = unitmast[sp.m_unit_id].kakusei_id;
	        sp.rare = memberunit[unit_id].rare;
	        sp.atk = memberunit[unit_id].atk;
	        sp.atk_old = sp.atk;
	        sp.hp = memberunit[unit_id].hp;
	        sp.hp_old = sp.hp;
	        sp.nature_type = memberunit[unit_id].nature_type;
	        sp.skill_lv = memberunit[unit_id].skill_lv;
	        sp.name = memberunit[unit_id].name;
	        sp.m_skill_id = memberunit[unit_id].m_skill_id;
	        sp.hp_max = memberunit[unit_id].hp_max;
	        sp.atk_max = memberunit[unit_id].atk_max;
	        sp.skill_name = skillmast[sp.m_skill_id].name;
	        sp.skill_description = skillmast[sp.m_skill_id].getDescription(sp.skill_lv, sp.rare);
			transform.FindChild("ManaKakuseiStatus/Unit/SpriteUnit/Mask").gameObject.SetActive(false);
	        // base_hp and base_atk come from the first entry of the rarity-1 table; a kakusei_id
	        // of 0 leaves them as they were.
	        if(sp.kakusei_id != 0){
	        	var unitrare1mast = DataManager.Instance.GetMKakuseiUnitRare1List(sp.kakusei_id);
				base_hp = unitrare1mast[0].hp_default;
				base_atk = unitrare1mast[0].atk_default;
			}
		}else{
			sp.m_unit_id = unit_id;
	        sp.kakusei_id = unitmast[sp.m_unit_id].kakusei_id;
	        sp.rare = 1;
	        sp.atk = unitmast[unit_id].atk_default;
	        sp.hp = unitmast[unit_id].hp_default;
	        sp.nature_type = unitmast[unit_id].nature_type;
	        sp.skill_lv = 1;
	        sp.name = unitmast[unit_id].name;
	        sp.m_skill_id = unitmast[unit_id].m_skill_id;
	        sp.hp_max = unitmast[unit_id].hp_max;
	        sp.atk_max = unitmast[unit_id].atk_max;
	        sp.skill_name = skillmast[sp.m_skill_id].name;
	        sp.skill_description = skillmast[sp.m_skill_id].getDescription(sp.skill_lv, sp.rare);
			// Masks the unit sprite for a unit that is not owned.
			transform.FindChild("ManaKakuseiStatus/Unit/SpriteUnit/Mask").gameObject.SetActive(true);
		}

		// Must run after sp.rare and sp.skill_lv are set, because the caps are chosen by those
		// levels.
		getMKakusei(deserializedJson);
		updateGageLabel();
		// Green and blue gauges are drawn from the same use_point here, so they start equal.
		// Afterwards only the blue ones follow point changes, until the awakening animation grows
		// green to meet blue.
		updateGageGreenSprite();
		updateGageBlueSprite();
		
		GameObject unitsprite = transform.FindChild("ManaKakuseiStatus/Unit").gameObject;
		GameObject rare = unitsprite.transform.FindChild("Rare").gameObject;
        // Also looked up here in case Start has not set it yet.
        if(kakusei == null)
        {
            kakusei = KakuseiObject.GetComponent<Kakusei>();
        }
        kakusei.SetUnitRare(rare, sp.rare);

		unitsprite.transform.FindChild("LabelName").gameObject.GetComponent<UILabel>().text = sp.name;
		unitsprite.transform.FindChild("LabelAtk").gameObject.GetComponent<UILabel>().text = sp.atk.ToString();
		unitsprite.transform.FindChild("LabelHp").gameObject.GetComponent<UILabel>().text = sp.hp.ToString();
		// Attribute icon name built from nature_type; for example, 2 gives at_icon02-hd.
		unitsprite.transform.FindChild("SpriteAttribute").gameObject.GetComponent<UISprite>().spriteName = string.Format("at_icon0{0}-hd", sp.nature_type);
		unitsprite.transform.FindChild("Skill/LabelSkillName").gameObject.GetComponent<UILabel>().text = sp.skill_name;
		// The skill level is always shown against a maximum of 5, the same top level the caps and
		// the send logic use.
		unitsprite.transform.FindChild("Skill/LabelSkillLv").gameObject.GetComponent<UILabel>().text = string.Format("(LV{0}/{1})", sp.skill_lv, 5);
		unitsprite.transform.FindChild("Skill/LabelSkillDescription").gameObject.GetComponent<UILabel>().text = sp.skill_description;

		UISprite spriteUnitDescription = unitsprite.transform.FindChild("SpriteUnit").gameObject.GetComponent<UISprite>();

		// Same guard as for kakusei, since the coroutine below needs the atlas manager.
		if(atlasManager == null)
		{
		    atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
		}
		
		// The sprite loads over two frames in a coroutine, while the buttons are refreshed at
		// once.
		StartCoroutine(SetDetailUnitSprite(sp.m_unit_id, unitsprite, "SpriteUnit"));
	    updateButton();
	}

	//ステータス（ゲージ裏）を取得する
	private void getMKakusei(IDictionary deserializedJson){
		// Reads the m_kakusei list, one entry per rarity. max_point and use_point are set only
		// when sp.rare is between 1 and the list length; otherwise both arrays keep their earlier
		// values.
		IList kakusei = (IList)deserializedJson["m_kakusei"];
		// ポイント取得(単純に全部いれる)
		if(sp.rare > 0 && sp.rare <= kakusei.Count){
			ArrayList arrayAtkMax = new ArrayList();
			ArrayList arrayHpMax = new ArrayList();
			ArrayList arrayRareMax = new ArrayList();
			ArrayList arraySkillMax = new ArrayList();
			Dictionary<string, object> dicHash = null;
	    	for(int i = 0; i < kakusei.Count; i++){
	    		dicHash = (Dictionary<string, object>) kakusei[i];
	    		// Offsets come from the first entry only, whatever the unit's rarity.
	    		if(i == 0){
		    		hp_offset = Int32.Parse(dicHash["hp_offset"].ToString());
		    		atk_offset = Int32.Parse(dicHash["atk_offset"].ToString());
	    		}
	    		arrayAtkMax.Add(Int32.Parse(dicHash["atk_max"].ToString()));
	    		arrayHpMax.Add(Int32.Parse(dicHash["hp_max"].ToString()));
	    		arrayRareMax.Add(Int32.Parse(dicHash["rare_max"].ToString()));
	    		arraySkillMax.Add(Int32.Parse(dicHash["skill_max"].ToString()));
	    	}
	
	    	// Fire and water caps are the atk_max and hp_max of the current rarity's entry, and
	    	// their progress is the full committed total rather than a difference.
	    	sp.max_point[(int)POINT_TYPE.FLAME] = Int32.Parse(arrayAtkMax[sp.rare-1].ToString());			//炎属性はAtk
	    	sp.max_point[(int)POINT_TYPE.WATER] = Int32.Parse(arrayHpMax[sp.rare-1].ToString());			//水属性はHp
            // At the last rarity there is no next step, so the ground cap is 0.
            if (sp.rare == kakusei.Count)
            {
                sp.max_point[(int)POINT_TYPE.GROUND] = 0;
            }
            else
            {
                // Otherwise the cap is the step between the next and the current rarity. For
                // example, rare 2 with rare_max 100 at index 1 and 300 at index 2 gives 200.
                sp.max_point[(int)POINT_TYPE.GROUND] = Int32.Parse(arrayRareMax[sp.rare].ToString()) - Int32.Parse(arrayRareMax[sp.rare-1].ToString());
            }
            // Skill level 5 is the top and gets cap 0. Below that, skill_max is indexed by skill
            // level, so skill_lv must stay below the list length.
            if (sp.skill_lv == 5)
            {
                sp.max_point[(int)POINT_TYPE.WIND] = 0;
            }
            else
            {
                // For example, skill_lv 1 with skill_max 0 at index 0 and 50 at index 1 gives a
                // cap of 50.
                sp.max_point[(int)POINT_TYPE.WIND] = Int32.Parse(arraySkillMax[sp.skill_lv].ToString()) - Int32.Parse(arraySkillMax[sp.skill_lv-1].ToString());
            }
	    	// Fire and water progress is the whole committed total, as the cap for them is
	    	// absolute rather than per step.
	    	sp.use_point[(int)POINT_TYPE.FLAME] = sp.total_max_point[(int)POINT_TYPE.FLAME];		// use_pointの値は無視、total_maxの値を適応させる
	    	sp.use_point[(int)POINT_TYPE.WATER] = sp.total_max_point[(int)POINT_TYPE.WATER];
            if (sp.rare == kakusei.Count)
            {
                sp.use_point[(int)POINT_TYPE.GROUND] = 0;
            }
            else
            {
                // Ground progress is the committed total less the current rarity's threshold. For
                // example, 160 committed with threshold 100 gives 60 out of 200.
                sp.use_point[(int)POINT_TYPE.GROUND] = sp.total_max_point[(int)POINT_TYPE.GROUND] - Int32.Parse(arrayRareMax[sp.rare-1].ToString());
            }
            if (sp.skill_lv == 5)
            {
                sp.use_point[(int)POINT_TYPE.WIND] = 0;
            }
            else
            {
                // Wind progress uses the same subtraction with the current skill level's
                // threshold.
                sp.use_point[(int)POINT_TYPE.WIND] = sp.total_max_point[(int)POINT_TYPE.WIND] - Int32.Parse(arraySkillMax[sp.skill_lv-1].ToString());
            }
	    }
	}
    
    //プラスボタンを押した時
    public void onPressPlus(GameObject go)
    {
        // Only a press in Wait is taken, and status becomes ButtonPush until release. If the name
        // matches none of manaName, no step is made but status still stays ButtonPush.
        if (status == KakuseiStatusStatus.Wait)
        {
		    SoundManager.Instance.PlaySE(SE_NUM.SE_GACHA_APPEAR, 0.0f, false);
            status = KakuseiStatusStatus.ButtonPush;
            
            for (int i=0; i<manaName.Length; i++)
            {
                if (go.name == manaName[i])
                {
                    //押下時間を加算
                    buttnPressTimer += UnityEngine.Time.deltaTime;
                    
                    // The first step of 1 is applied at once; Update adds repeated steps while the
                    // button stays held.
                    pointPlusNum = 1;
                    isPushArray[i] = true;
                    isPlus = true;
                    updateReleasePlus(i);
                    break;  //forループを抜ける
                }
            }
        }
    }
    
    //マイナスボタンを押した時
    public void onPressMinus(GameObject go)
    {
        if (status == KakuseiStatusStatus.Wait)
        {
		    SoundManager.Instance.PlaySE(SE_NUM.SE_GACHA_APPEAR, 0.0f, false);
            // The minus side only matches a type that has points allotted on this screen, so a
            // press with now_point 0 makes no step.
            status = KakuseiStatusStatus.ButtonPush;
            
            for (int i=0; i<manaName.Length; i++)
            {
                //属性ポイントが0より大きい場合
                if (go.name == manaName[i] && sp.now_point[i] > 0)
                {
                    //押下時間を加算
                    buttnPressTimer += UnityEngine.Time.deltaTime;
                    
                    // Negative step: the same counters move the other way, returning points to
                    // get_point.
                    pointPlusNum = -1;
                    isPushArray[i] = true;
                    isPlus = false;
                    updateReleasePlus(i);
                    break;  //forループを抜ける
                }
            }
        }
    }
    
    //プラスマイナスボタンを離した時
    public void onReleasePlusMinus(GameObject go)
    {
        // Accepts release from Wait as well as ButtonPush and always returns the screen to Wait.
        if (status == KakuseiStatusStatus.Wait || status == KakuseiStatusStatus.ButtonPush)
        {
		    SoundManager.Instance.StopSEButThis(SE_NUM.SE_GACHA_APPEAR);
            status = KakuseiStatusStatus.Wait;
            
            for (int i=0; i<manaName.Length; i++)
            {
                if (go.name == manaName[i])
                {
                    // Zeroing the timer stops Update's hold repeat, and the pressed flag for that
                    // type is cleared.
                    buttnPressTimer = 0.0f;
                    pointPlusNum = 0;
                    isPushArray[i] = false;
                    break;  //forループを抜ける
                }
            }
        }
    }
	//ボタンを長押ししていれば増加
	public void updateReleasePlus(int nature){
		Debug.Log("sp.use_point[nature]:" + sp.use_point[nature]);
		Debug.Log("sp.max_point[nature]:" + sp.max_point[nature]);
		Debug.Log("sp.get_point[nature]:" + sp.get_point[nature]);
		Debug.Log("this.isPushArray[nature]:" + isPushArray[nature]);
		// A step is made only while the type's button is flagged, use_point is not above its cap
		// and available points are not negative.
		if(sp.use_point[nature] <= sp.max_point[nature] && sp.get_point[nature] >= 0 && this.isPushArray[nature]){
			// The step is applied to all three counters first. The checks below then undo any
			// excess, so use_point stays within max_point and both get_point and now_point stay at
			// or above 0.
			sp.now_point[nature] += this.pointPlusNum;
			sp.use_point[nature] += this.pointPlusNum;
			sp.get_point[nature] -= this.pointPlusNum;
			//それぞれのオーバーペナルティ
			if(sp.use_point[nature] > sp.max_point[nature]){
				// Overshoot past the cap is taken back. For example, use 95, cap 100 and step +10
				// give 105, so 5 returns to get_point and use ends at 100.
				int tempP = sp.use_point[nature] - sp.max_point[nature];
				sp.now_point[nature] -= tempP;
				sp.use_point[nature] -= tempP;
				sp.get_point[nature] += tempP;
				SoundManager.Instance.StopSE();
			}
			if(sp.get_point[nature] < 0){
				// A negative get_point is the part the player could not pay for. For example, 4
				// available and a step of +10 leave -6, so 6 is removed again and only 4 are
				// allotted.
				int tempP = sp.get_point[nature];
				sp.now_point[nature] += tempP;
				sp.use_point[nature] += tempP;
				sp.get_point[nature] -= tempP;
				SoundManager.Instance.StopSE();
			}
			if(sp.now_point[nature] < 0){
				// Removing more than was allotted is undone the same way. For example, 3 allotted
				// and a step of -10 leave -7, so the counters move back by 7 and only 3 points
				// return.
				int tempP = sp.now_point[nature];
				sp.now_point[nature] -= tempP;
				sp.use_point[nature] -= tempP;
				sp.get_point[nature] += tempP;
				SoundManager.Instance.StopSE();
			}
			// Redraws every label, blue gauge, button and the HP and attack values from the new
			// counters.
			updateStatus();
		}
	}
    
    //戻るボタンを押下
    public void onPressCancel()
    {
        if (status == KakuseiStatusStatus.Wait)
        {
		    SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
            PopupCancel.SetActive(true);
        }
    }
    //キャンセルポップアップYes
    public void onPressCancelYes()
    {
	    SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
        PopupCancel.SetActive(false);
        // Reloading from the server clears now_point and restores get_point, dropping every unsent
        // allotment.
        kakusei_index(unit_id, is_get);
    }
    //キャンセルポップアップNo
    public void onPressCancelNo()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0.0f, false);
        PopupCancel.SetActive(false);
    }
    //コストオーバーの確認画面からキャンセル時
    public void onPressOverCostCacnel() {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0.0f, false);
		PopupOverCost.SetActive(false);
	}
    //コストオーバーの確認画面から編集画面へ
    public void onPressOverCostToEdit() {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0.0f, false);
		// Skips the scene switch while a scene load is already in progress.
		if (!SceneLoader.instance.sceanLoaderStart) {
			SceneLoader.instance.SendMessage("SwitchSubScene", "UnitEdit");
		}
	}

	//上の処理にてステータスポイントが切り替わると自動でそれぞれ反映される様に。
	private void updateStatus() {
		// Runs after each point change. Green gauges are not redrawn here, so they keep showing
		// the committed level while blue shows the pending one.
		updateGetPoint();
		updateGageLabel();
		updateGageBlueSprite();
		updateButton();
		updateHp();
		updateAtk();
	}

	private void updateGetPoint(){
		GameObject Mana =  transform.FindChild("ManaKakuseiStatus/Mana").gameObject;
		// The format groups thousands, so 12345 shows as 12,345.
		Mana.transform.FindChild("ManaFire/LabelNum").GetComponent<UILabel>().text = string.Format("{0:#,0}", sp.get_point[(int)POINT_TYPE.FLAME]);
		Mana.transform.FindChild("ManaWater/LabelNum").GetComponent<UILabel>().text = string.Format("{0:#,0}", sp.get_point[(int)POINT_TYPE.WATER]);
		Mana.transform.FindChild("ManaLand/LabelNum").GetComponent<UILabel>().text = string.Format("{0:#,0}", sp.get_point[(int)POINT_TYPE.GROUND]);
		Mana.transform.FindChild("ManaWind/LabelNum").GetComponent<UILabel>().text = string.Format("{0:#,0}", sp.get_point[(int)POINT_TYPE.WIND]);
	}
    
    //ゲージの数字更新
    private void updateGageLabel()
    {
        GameObject Mana =  transform.FindChild("ManaKakuseiStatus/Mana").gameObject;
        // Shows progress within the current level over its cap, for example 60/200.
        Mana.transform.FindChild("ManaFire/LabelStatus").GetComponent<UILabel>().text = string.Format("{0:#,0}/{1:#,0}", sp.use_point[(int)POINT_TYPE.FLAME], sp.max_point[(int)POINT_TYPE.FLAME]);
        Mana.transform.FindChild("ManaWater/LabelStatus").GetComponent<UILabel>().text = string.Format("{0:#,0}/{1:#,0}", sp.use_point[(int)POINT_TYPE.WATER], sp.max_point[(int)POINT_TYPE.WATER]);
        Mana.transform.FindChild("ManaLand/LabelStatus").GetComponent<UILabel>().text = string.Format("{0:#,0}/{1:#,0}", sp.use_point[(int)POINT_TYPE.GROUND], sp.max_point[(int)POINT_TYPE.GROUND]);
        Mana.transform.FindChild("ManaWind/LabelStatus").GetComponent<UILabel>().text = string.Format("{0:#,0}/{1:#,0}", sp.use_point[(int)POINT_TYPE.WIND], sp.max_point[(int)POINT_TYPE.WIND]);
    }
	//ゲージの緑色画像更新
	private void updateGageGreenSprite(){
		GameObject Mana =  transform.FindChild("ManaKakuseiStatus/Mana").gameObject;
		float scale = 1.0f;
		// A zero cap draws a full bar instead of dividing by zero.
		if(sp.max_point[(int)POINT_TYPE.FLAME] != 0){
			scale = (float) sp.use_point[(int)POINT_TYPE.FLAME] / (float) sp.max_point[(int)POINT_TYPE.FLAME];
		}
		Mana.transform.FindChild("ManaFire/SpriteGageGreen").transform.localScale = new Vector3(scale, 1.0f);
		scale = 1.0f;
		if(sp.max_point[(int)POINT_TYPE.WATER] != 0){
			scale = (float) sp.use_point[(int)POINT_TYPE.WATER] / (float) sp.max_point[(int)POINT_TYPE.WATER];
		}
		Mana.transform.FindChild("ManaWater/SpriteGageGreen").transform.localScale = new Vector3(scale, 1.0f);
		scale = 1.0f;
		if(sp.max_point[(int)POINT_TYPE.GROUND] != 0){
			scale = (float) sp.use_point[(int)POINT_TYPE.GROUND] / (float) sp.max_point[(int)POINT_TYPE.GROUND];
		}
		Mana.transform.FindChild("ManaLand/SpriteGageGreen").transform.localScale = new Vector3(scale, 1.0f);
		scale = 1.0f;
		if(sp.max_point[(int)POINT_TYPE.WIND] != 0){
			scale = (float) sp.use_point[(int)POINT_TYPE.WIND] / (float) sp.max_point[(int)POINT_TYPE.WIND];
		}
		Mana.transform.FindChild("ManaWind/SpriteGageGreen").transform.localScale = new Vector3(scale, 1.0f);
	}
	//ゲージの青色画像更新
	private void updateGageBlueSprite(){
		// Same formula as the green gauges, but this one is redrawn on every point change.
		GameObject Mana =  transform.FindChild("ManaKakuseiStatus/Mana").gameObject;
		float scale = 1.0f;
		if(sp.max_point[(int)POINT_TYPE.FLAME] != 0){
			scale = (float) sp.use_point[(int)POINT_TYPE.FLAME] / (float) sp.max_point[(int)POINT_TYPE.FLAME];
		}
		Mana.transform.FindChild("ManaFire/SpriteGageBlue").transform.localScale = new Vector3(scale, 1.0f);
		scale = 1.0f;
		if(sp.max_point[(int)POINT_TYPE.WATER] != 0){
			scale = (float) sp.use_point[(int)POINT_TYPE.WATER] / (float) sp.max_point[(int)POINT_TYPE.WATER];
		}
		Mana.transform.FindChild("ManaWater/SpriteGageBlue").transform.localScale = new Vector3(scale, 1.0f);
		scale = 1.0f;
		if(sp.max_point[(int)POINT_TYPE.GROUND] != 0){
			scale = (float) sp.use_point[(int)POINT_TYPE.GROUND] / (float) sp.max_point[(int)POINT_TYPE.GROUND];
		}
		Mana.transform.FindChild("ManaLand/SpriteGageBlue").transform.localScale = new Vector3(scale, 1.0f);
		scale = 1.0f;
		if(sp.max_point[(int)POINT_TYPE.WIND] != 0){
			scale = (float) sp.use_point[(int)POINT_TYPE.WIND] / (float) sp.max_point[(int)POINT_TYPE.WIND];
		}
		Mana.transform.FindChild("ManaWind/SpriteGageBlue").transform.localScale = new Vector3(scale, 1.0f);
	}
	//ボタンを長押ししていれば増加
	private void updateReleaseButton(){
		// Called from Update on each frame of a hold; every flagged type gets one step of the
		// current pointPlusNum.
		if(isPushArray[(int)NATURE.NATURE_FLAME]){
			updateReleasePlus((int)NATURE.NATURE_FLAME);
		}
		if(isPushArray[(int)NATURE.NATURE_WATER]){
			updateReleasePlus((int)NATURE.NATURE_WATER);
		}
		if(isPushArray[(int)NATURE.NATURE_GROUND]){
			updateReleasePlus((int)NATURE.NATURE_GROUND);
		}
		if(isPushArray[(int)NATURE.NATURE_WIND]){
			updateReleasePlus((int)NATURE.NATURE_WIND);
		}
	}
	//hpの更新
	private void updateHp() {
        // Skipped while base_hp is 0. Otherwise HP is the integer part of water progress over
        // hp_offset, plus base_hp; for example, 250 / 10 + 1000 gives 1025.
        if (base_hp != 0)
        {
            sp.hp = (int)((float)sp.use_point[(int)POINT_TYPE.WATER] / (float)hp_offset) + base_hp;
            GameObject unitsprite = transform.FindChild("ManaKakuseiStatus/Unit").gameObject;
            unitsprite.transform.FindChild("LabelHp").gameObject.GetComponent<UILabel>().text = sp.hp.ToString();
        }
    }
	//アタックの更新
	private void updateAtk() {
        if (base_atk != 0)
        {
            // Same rule for attack, using fire progress, atk_offset and base_atk.
            sp.atk = (int)((float)sp.use_point[(int)POINT_TYPE.FLAME] / (float)atk_offset) + base_atk;
            GameObject unitsprite = transform.FindChild("ManaKakuseiStatus/Unit").gameObject;
            unitsprite.transform.FindChild("LabelAtk").gameObject.GetComponent<UILabel>().text = sp.atk.ToString();
        }
    }
    
    
    //ボタンの更新（プラスボタンとマイナスボタン画像と判定）
    private void updateButton() {
        GameObject Mana =  transform.FindChild("ManaKakuseiStatus/Mana").gameObject;
        
        // Each cache is filled once from the Mana object and reused on later calls.
        if (plusSpriteDictionary == null)
        {
            plusSpriteDictionary = getPlusSpriteDictionary(Mana);
        }
        if (minusSpriteDictionary == null)
        {
            minusSpriteDictionary = getMinusSpriteDictionary(Mana);
        }
        if (plusColliderDictionary == null)
        {
            plusColliderDictionary = getPlusColliderDictionary(Mana);
        }
        if (minusColliderDictionary == null)
        {
            minusColliderDictionary = getMinusColliderDictionary(Mana);
        }
        
        //全部のボタンを更新
        for (int i=0; i<(int)POINT_TYPE.MAX; i++)
        {
            // Plus is disabled when no points remain, the gauge is at its cap, or the unit is not
            // owned.
            if (sp.get_point[i] <= 0 || sp.use_point[i] == sp.max_point[i] || !is_get)
            {
                //灰色にする、判定を解除する
                plusSpriteDictionary[i].spriteName = "plus_gray";
                plusColliderDictionary[i].enabled = false;
            }
            else
            {
                //戻す
                plusSpriteDictionary[i].spriteName = "plus";
                plusColliderDictionary[i].enabled = true;
            }
            
            // Minus is disabled when nothing has been allotted on this screen or the unit is not
            // owned.
            if (sp.now_point[i] <= 0 || !is_get)
            {
                //灰色にする、判定を解除する
                minusSpriteDictionary[i].spriteName = "minus_gray";
                minusColliderDictionary[i].enabled = false;
            }
            else
            {
                //戻す
                minusSpriteDictionary[i].spriteName = "minus";
                minusColliderDictionary[i].enabled = true;
            }
        }
        
        //下段のボタンを更新
        GameObject BottomBothon =  transform.FindChild("ManaKakuseiStatus/BottomButton").gameObject;
        UISprite spriteCancel = BottomBothon.transform.FindChild("SpriteCancel").GetComponent<UISprite>();
        BoxCollider boxCancel = BottomBothon.transform.FindChild("SpriteCancel").GetComponent<BoxCollider>();
        UISprite spriteKakusei = BottomBothon.transform.FindChild("SpriteKakusei").GetComponent<UISprite>();
        BoxCollider boxKakusei = BottomBothon.transform.FindChild("SpriteKakusei").GetComponent<BoxCollider>();
        // Cancel and awaken buttons are usable only when at least one type has points allotted on
        // this screen.
        if (sp.now_point[(int)POINT_TYPE.FLAME] > 0 || sp.now_point[(int)POINT_TYPE.WATER] > 0 || sp.now_point[(int)POINT_TYPE.GROUND] > 0 || sp.now_point[(int)POINT_TYPE.WIND] > 0)
        {
            //戻す、判定を設定する
            spriteCancel.spriteName = "cancellation";
            boxCancel.enabled = true;
            spriteKakusei.spriteName = "kakusei_start";
            boxKakusei.enabled = true;
        }
        else
        {
            //灰色にする、判定を解除する
            spriteCancel.spriteName = "cancellation_gray";
            boxCancel.enabled = false;
            spriteKakusei.spriteName = "kakusei_start_gray";
            boxKakusei.enabled = false;
        }
    }
    //プラスボタンのUisprite取得
    private Dictionary<int, UISprite> getPlusSpriteDictionary(GameObject Mana)
    {
        // Paths must match the scene hierarchy; a missing child makes the GetComponent call on it
        // throw.
        UISprite spritePlusFire = Mana.transform.FindChild("ManaFire/SpriteButtonPlus").GetComponent<UISprite>();
        UISprite spritePlusWater = Mana.transform.FindChild("ManaWater/SpriteButtonPlus").GetComponent<UISprite>();
        UISprite spritePlusGround = Mana.transform.FindChild("ManaLand/SpriteButtonPlus").GetComponent<UISprite>();
        UISprite spritePlusWind = Mana.transform.FindChild("ManaWind/SpriteButtonPlus").GetComponent<UISprite>();
        Dictionary<int, UISprite> dic = new Dictionary<int, UISprite>();
        dic.Add((int)POINT_TYPE.FLAME, spritePlusFire);
        dic.Add((int)POINT_TYPE.WATER, spritePlusWater);
        dic.Add((int)POINT_TYPE.GROUND, spritePlusGround);
        dic.Add((int)POINT_TYPE.WIND, spritePlusWind);
        return dic;
    }
    //マイナスボタンのUisprite取得
    private Dictionary<int, UISprite> getMinusSpriteDictionary(GameObject Mana)
    {
        UISprite spriteMinusFire = Mana.transform.FindChild("ManaFire/SpriteButtonMinus").GetComponent<UISprite>();
        UISprite spriteMinusWater = Mana.transform.FindChild("ManaWater/SpriteButtonMinus").GetComponent<UISprite>();
        UISprite spriteMinusGround = Mana.transform.FindChild("ManaLand/SpriteButtonMinus").GetComponent<UISprite>();
        UISprite spriteMinusWind = Mana.transform.FindChild("ManaWind/SpriteButtonMinus").GetComponent<UISprite>();
        Dictionary<int, UISprite> dic = new Dictionary<int, UISprite>();
        dic.Add((int)POINT_TYPE.FLAME, spriteMinusFire);
        dic.Add((int)POINT_TYPE.WATER, spriteMinusWater);
        dic.Add((int)POINT_TYPE.GROUND, spriteMinusGround);
        dic.Add((int)POINT_TYPE.WIND, spriteMinusWind);
        return dic;
    }
    //プラスボタンのコリジョン取得
    private Dictionary<int, BoxCollider> getPlusColliderDictionary(GameObject Mana)
    {
        BoxCollider boxPlusFire = Mana.transform.FindChild("ManaFire/SpriteButtonPlus").GetComponent<BoxCollider>();
        BoxCollider boxPlusWater = Mana.transform.FindChild("ManaWater/SpriteButtonPlus").GetComponent<BoxCollider>();
        BoxCollider boxPlusGround = Mana.transform.FindChild("ManaLand/SpriteButtonPlus").GetComponent<BoxCollider>();
        BoxCollider boxPlusWind = Mana.transform.FindChild("ManaWind/SpriteButtonPlus").GetComponent<BoxCollider>();
        Dictionary<int, BoxCollider> dic = new Dictionary<int, BoxCollider>();
        dic.Add((int)POINT_TYPE.FLAME, boxPlusFire);
        dic.Add((int)POINT_TYPE.WATER, boxPlusWater);
        dic.Add((int)POINT_TYPE.GROUND, boxPlusGround);
        dic.Add((int)POINT_TYPE.WIND, boxPlusWind);
        return dic;
    }
    //マイナスボタンのコリジョン取得
    private Dictionary<int, BoxCollider> getMinusColliderDictionary(GameObject Mana)
    {
        BoxCollider boxMinusFire = Mana.transform.FindChild("ManaFire/SpriteButtonMinus").GetComponent<BoxCollider>();
        BoxCollider boxMinusWater = Mana.transform.FindChild("ManaWater/SpriteButtonMinus").GetComponent<BoxCollider>();
        BoxCollider boxMinusGround = Mana.transform.FindChild("ManaLand/SpriteButtonMinus").GetComponent<BoxCollider>();
        BoxCollider boxMinusWind = Mana.transform.FindChild("ManaWind/SpriteButtonMinus").GetComponent<BoxCollider>();
        Dictionary<int, BoxCollider> dic = new Dictionary<int, BoxCollider>();
        dic.Add((int)POINT_TYPE.FLAME, boxMinusFire);
        dic.Add((int)POINT_TYPE.WATER, boxMinusWater);
        dic.Add((int)POINT_TYPE.GROUND, boxMinusGround);
        dic.Add((int)POINT_TYPE.WIND, boxMinusWind);
        return dic;
    }

	//コストオーバーの時
	private bool CheckOverCost(int unitNumber, int kakuseiId){
		// Returns true as soon as one deck that contains the unit would exceed the member's
		// cost_max after awakening. Decks without the unit are skipped, and false means none
		// would.
		Dictionary<int, t_member_deck_seconds> mdecks = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList();
		foreach(t_member_deck_seconds deck in mdecks.Values){
			bool found = false;

			// Seven slots, where 0 marks an empty one.
			int[] unit_ids = { deck.t_unit_id_1, deck.t_unit_id_2, deck.t_unit_id_3, deck.t_unit_id_4, deck.t_unit_id_5, deck.t_unit_id_6, deck.t_unit_id_7};
			for(int deckIndex=0; deckIndex<unit_ids.Length; deckIndex++){
				if(unitNumber == unit_ids[deckIndex]){
					found = true;
					break;
				}
			}
			if(found){
				int coinLimit = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().cost_max;
				var userUnit = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[unitNumber];
				var mKakusei = SingletonMonoBehaviour<DataManager>.Instance.GetMKakuseiUnitList(kakuseiId);
				// Extra cost is the cost of the table entry one rarity above the unit minus the
				// unit's current cost, or 0 when no such entry exists.
				int mKakuseiCost = 0;
				foreach(var kakusei in mKakusei.Values) {
					if (kakusei.rare == userUnit.rare+1) {
						mKakuseiCost = kakusei.cost - userUnit.cost;
						break;
					}
				}
				// Sum of the costs of all occupied slots, including this unit at its current cost.
				int costSign = 0;
				for(int i=0; i<unit_ids.Length; i++){
					t_member_units_with_master debugUnitmaster = null;
					if(unit_ids[i] != 0){
						debugUnitmaster = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[unit_ids[i]];
					}
					if(debugUnitmaster != null){
						costSign += debugUnitmaster.cost;
					}
				}
				// The deck's equipment cost counts against the same limit.
				costSign += deck.equip_cost_1;
				
				// Example: limit 100, unit costs of 90 plus equipment 5 give 95, and an extra cost
				// of 8 makes 103, so true is returned.
				if(coinLimit < mKakuseiCost + costSign){
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Called once per frame in KirakiraAnime. Each green gauge grows by ADD_GAGE until it would
	/// pass its blue gauge, then snaps to it.
	/// </summary>
	private bool updateGageBlueToGreen(){
		GameObject Mana =  transform.FindChild("ManaKakuseiStatus/Mana").gameObject;
		float scale_blue = 1.0f;
		float scale_green = 1.0f;
        int finishCount = 0;

		scale_blue = Mana.transform.FindChild("ManaFire/SpriteGageBlue").transform.localScale.x;
		// For example, green 0.40 against blue 0.45 grows for about five frames, then the next
		// frame overshoots, snaps to 0.45 and counts as finished.
		scale_green = Mana.transform.FindChild("ManaFire/SpriteGageGreen").transform.localScale.x + ADD_GAGE;	// あまりにもはやいので0.01固定
		if(scale_green > scale_blue){
			// Atk表示
			EffectATK.SetActive(false);
			scale_green = scale_blue;
            finishCount += 1;
		}else{
			// The effect object for a type stays active while its gauge is still growing and is
			// hidden once it has caught up.
			EffectATK.SetActive(true);
		}
		Mana.transform.FindChild("ManaFire/SpriteGageGreen").transform.localScale = new Vector3(scale_green, 1.0f);

        scale_blue = Mana.transform.FindChild("ManaWater/SpriteGageBlue").transform.localScale.x;
		scale_green = Mana.transform.FindChild("ManaWater/SpriteGageGreen").transform.localScale.x + ADD_GAGE;
		if(scale_green > scale_blue){
			// HP表示
			EffectHP.SetActive(false);
			scale_green = scale_blue;
            finishCount += 1;
		}else{
			EffectHP.SetActive(true);
		}
		Mana.transform.FindChild("ManaWater/SpriteGageGreen").transform.localScale = new Vector3(scale_green, 1.0f);

        scale_blue = Mana.transform.FindChild("ManaLand/SpriteGageBlue").transform.localScale.x;
		scale_green = Mana.transform.FindChild("ManaLand/SpriteGageGreen").transform.localScale.x + ADD_GAGE;
		if(scale_green > scale_blue){
			// レアを表示（キラキラ）
			EffectRarity.SetActive(false);
			scale_green = scale_blue;
            finishCount += 1;
		}else{
			EffectRarity.SetActive(true);
		}
		Mana.transform.FindChild("ManaLand/SpriteGageGreen").transform.localScale = new Vector3(scale_green, 1.0f);

        scale_blue = Mana.transform.FindChild("ManaWind/SpriteGageBlue").transform.localScale.x;
		scale_green = Mana.transform.FindChild("ManaWind/SpriteGageGreen").transform.localScale.x + ADD_GAGE;
		if(scale_green > scale_blue){
			// スキルを表示（キラキラ）
			EffectSkill.SetActive(false);
			scale_green = scale_blue;
            finishCount += 1;
		}else{
			EffectSkill.SetActive(true);
		}
		Mana.transform.FindChild("ManaWind/SpriteGageGreen").transform.localScale = new Vector3(scale_green, 1.0f);
        
        // True only when all four gauges finished on the same call, which lets Update move on to
        // the scale tween.
        if (finishCount >= 4)
        {
            return true;
        }
        return false;
	}
	
	/// <summary>
	/// Public entry that ends ScaleAnime, and status stays there until something calls it. A full
	/// ground gauge plays the rare-up intro first, otherwise a full wind gauge plays the skill-up
	/// intro, otherwise the screen reloads.
	/// </summary>
	public void statusScaleAnimeEnd(){
        if (sp.use_point[(int)POINT_TYPE.GROUND] == sp.max_point[(int)POINT_TYPE.GROUND] && sp.max_point[(int)POINT_TYPE.GROUND] != 0)
        {
            //レアアップアニメをレアメタルの終わりに(スキルアップアニメ)
            status = KakuseiStatusStatus.RareUpAnime;
            // The intro is parented under RareUpAnimation, and Update waits until that parent has
            // no children before going on.
            GameObject childGo = (GameObject)Instantiate(RareUp_Intro, Vector3.zero, Quaternion.identity);
            childGo.transform.parent = RareUpAnimation.transform;
            Vector3 localPosition = childGo.transform.localPosition;
            childGo.transform.localScale = Vector3.one;
		    SoundManager.Instance.StopSE();
		    SoundManager.Instance.PlaySE(SE_NUM.JIN_LEVEL_UP, 0.0f, false);
        }
        else if (sp.use_point[(int)POINT_TYPE.WIND] == sp.max_point[(int)POINT_TYPE.WIND] && sp.max_point[(int)POINT_TYPE.WIND] != 0)
        {
            //スキルアップアニメ
            status = KakuseiStatusStatus.SkillUpAnime;
            GameObject childGo = (GameObject)Instantiate(SkillUp_Intro, Vector3.zero, Quaternion.identity);
            childGo.transform.parent = SkillUpAnimation.transform;
            Vector3 localPosition = childGo.transform.localPosition;
            childGo.transform.localScale = Vector3.one;
		    SoundManager.Instance.StopSE();
		    SoundManager.Instance.PlaySE(SE_NUM.JIN_LEVEL_UP, 0.0f, false);
        }
        else
        {
            // Status is Wait before the reload reply arrives, since the request runs in a
            // coroutine.
            status = KakuseiStatusStatus.Wait;
            kakusei_index(unit_id, is_get);
		    SoundManager.Instance.StopSE();
        }
	}
	
	void Start()
	{
        // Both lookups must succeed, or later redraws and the sprite coroutine throw.
        atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
        kakusei = KakuseiObject.GetComponent<Kakusei>();
	}

	// Update is called once per frame
	void Update () {
        // The hold repeat runs in both Wait and ButtonPush, but only does work while
        // buttnPressTimer is positive.
        if (status == KakuseiStatusStatus.Wait || status == KakuseiStatusStatus.ButtonPush)
        {
     	    // buttnPressTimer
            if (buttnPressTimer > 0)
            {
                // Hold repeat: nothing for the first 0.5 s, then one step per frame of 1, of 10
                // after 1 s and of 100 after 2.5 s, with the sign taken from isPlus.
                buttnPressTimer += UnityEngine.Time.deltaTime;
                
                //2.5秒経っていれば100増減
                if (buttnPressTimer > 2.5f)
                {
                    pointPlusNum = 100;
                    if (isPlus == false)
                    {
                        pointPlusNum *= -1;
                    }
                    updateReleaseButton();
                }
                //1秒経っていれば10増減
                else if (buttnPressTimer > 1.0f)
                {
                    pointPlusNum = 10;
                    if (isPlus == false)
                    {
                        pointPlusNum *= -1;
                    }
                    updateReleaseButton();
                }
                //0.5秒経っていれば1増減
                else if (buttnPressTimer > 0.5f)
                {
	    		    // The countdown sound loops, so it is started only if not already playing.
	    		    if (!SoundManager.Instance.isPlaySEThis(SE_NUM.SE_COUNTDOWN))
	    		    {
						SoundManager.Instance.PlaySE(SE_NUM.SE_COUNTDOWN, 0.0f, true);
	    		    }
                    pointPlusNum = 1;
                    if (isPlus == false)
                    {
                        pointPlusNum *= -1;
                    }
                    updateReleaseButton();
                }
            }
        }
        else if (status == KakuseiStatusStatus.KirakiraAnime)
        {
            //覚醒アニメーション
            if (updateGageBlueToGreen())
            {
                // Once all gauges meet, the unit sprite's TweenScale restarts from its beginning,
                // and Update idles in ScaleAnime until statusScaleAnimeEnd is called.
                status = KakuseiStatusStatus.ScaleAnime;
                TweenScale scale = transform.FindChild("ManaKakuseiStatus/Unit/SpriteUnit").transform.GetComponent<TweenScale>();
                scale.enabled = true;
                scale.ResetToBeginning();
                SoundManager.Instance.PlaySE(SE_NUM.SE_GAUGE, 0.0f, false);
            }
        }
        else if (status == KakuseiStatusStatus.ScaleAnime)
        {
            //スケールアニメステータスの時は動作しない
        }
        else if (status == KakuseiStatusStatus.RareUpAnime)
        {
            //レアアップアニメ
            if (RareUpAnimation.transform.childCount == 0)
            {
                //スキルアップアニメ
                if (sp.use_point[(int)POINT_TYPE.WIND] == sp.max_point[(int)POINT_TYPE.WIND] && sp.max_point[(int)POINT_TYPE.WIND] != 0)
                {
                    // After rare-up, the skill-up intro follows when the wind gauge was also
                    // filled.
                    status = KakuseiStatusStatus.SkillUpAnime;
                    GameObject childGo = (GameObject)Instantiate(SkillUp_Intro, Vector3.zero, Quaternion.identity);
                    childGo.transform.parent = SkillUpAnimation.transform;
                    Vector3 localPosition = childGo.transform.localPosition;
                    childGo.transform.localScale = Vector3.one;
				    SoundManager.Instance.PlaySE(SE_NUM.JIN_LEVEL_UP, 0.0f, false);
                }
                else
                {
                    // Without a skill-up, the chain ends here and the screen reloads with the
                    // server's new values.
                    kakusei_index(unit_id, is_get);
                    status = KakuseiStatusStatus.Wait;
                }
            }
        }
        else if (status == KakuseiStatusStatus.SkillUpAnime)
        {
            //スキルアップアニメ
            if (SkillUpAnimation.transform.childCount == 0)
            {
                // The skill-up stage ends when SkillUpAnimation has no children left, and the
                // screen then reloads and returns to Wait.
                kakusei_index(unit_id, is_get);
                status = KakuseiStatusStatus.Wait;
            }
        }
	}
}

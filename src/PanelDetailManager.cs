/*
 * Fills and animates a detail panel that shows another user's leader unit or equipment.
 * setUnitData or setEquipData caches the parent panel and the atlas manager, parks the panel at
 * x=700 and posts the user id. The matching callback reads the friend_status dictionary, turns on
 * the Footer/Unit or Footer/Equip subtree, writes labels from master data and the response, sizes
 * the experience gauge and starts a coroutine that sets the portrait sprite. MoveDetailRight
 * slides the panel in, and MoveDetailLeft slides it out and destroys it when the tween ends. Every
 * other method relies on PanelDetail, which only the two setters assign.
 */
using System;
using System.Collections;
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class PanelDetailManager : MonoBehaviour
{
		/// <summary>
		/// Parent GameObject of this component. Every FindChild path in this class is relative to
		/// it, and destroying it also removes this component.
		/// </summary>
		GameObject PanelDetail;

		SUJAtlasCacheManager atlasManager;
		private Hashtable AtlasListUnit = new Hashtable();
		/// <summary>
		/// Atlases keyed by equip id, kept for this instance's lifetime, so SetDetailEquipSprite
		/// calls GetAtlas at most once per id.
		/// </summary>
		private Hashtable AtlasListEquip = new Hashtable();
	
	/// <summary>
	/// Only sends the request; labels are filled later in CallBackGetUnitInformation. The x of 700
	/// matches MoveDetailRight's start point, so the slide-in begins where the panel already sits.
	/// </summary>
	public void setUnitData (int user_id)
	{
        PanelDetail = transform.parent.gameObject;
        // GameObject.Find returns null when no active object has this name, and the chained
        // GetComponent call then throws.
        atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
        PanelDetail.transform.localPosition = new Vector3 (700, 0);
        PanelDetail.transform.localScale = Vector3.one;

		Hashtable parameter = new Hashtable ();
		parameter.Add ("user_id", user_id);

		// 他ユーザ統合情報へアクセス
		StartCoroutine (new WwwUtility ().PostRequest (
			"http://game.example/public_html/ArcanaFiling/index.php/user_information/get",
			parameter,
			CallBackGetUnitInformation,
			false,
			true,
			true
		));

	}

	private void CallBackGetUnitInformation (string json, string resultCode)
	{
		// Any other result code returns with the panel still parked at x=700, showing whatever it
		// held before; there is no retry.
		if (resultCode != "0200") {
			return;
		}

		IDictionary response = (IDictionary)Json.Deserialize (json);
     
        // The same panel serves units and equipment, so the other footer and the attribute icon
        // must be switched explicitly.
        PanelDetail.transform.FindChild("Footer/Unit").gameObject.SetActive(true);
        PanelDetail.transform.FindChild("Footer/Equip").gameObject.SetActive(false);
        PanelDetail.transform.FindChild("Header/SpriteAttribute").gameObject.SetActive(true);

        // Collapses the description and rewires its button to show it again; this also plays a
        // click sound.
        HideUnitDetailExplain();

        IDictionary status = (IDictionary)response["friend_status"];
		// A missing or non-numeric field throws here, and the rest of the callback, including the
		// slide-in, does not run.
		int unit_id = int.Parse (status ["leader_m_unit_id"].ToString ());
		int m_equip_id = int.Parse (status ["m_equip_id"].ToString ());
		int lv = int.Parse (status ["leader_lv"].ToString ());
		int max_lv = int.Parse (status ["leader_max_lv"].ToString ());
        int hp = int.Parse(status["leader_hp"].ToString());
        int atk = int.Parse(status["leader_atk"].ToString());
        int limit_count = int.Parse(status["leader_limit_count"].ToString());
        int skill_lv = int.Parse(status["leader_skill_lv"].ToString());
        
        //unit
        int exp = int.Parse(status["leader_exp"].ToString());
        // Both lookups use ids as keys into the master lists, so an id absent from master data
        // throws.
        m_units unitTable = SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList()[unit_id];
        m_skills skillTable = SingletonMonoBehaviour<DataManager>.Instance.GetMSkillList()[unitTable.m_skill_id];

        int maxLevel = SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList().Count;
        // Keeps the lookup below within the entry count. For example, with 50 entries, lv 50 gives
        // 50 and lv 12 gives 13.
        int nextLevel = (lv == maxLevel) ? maxLevel : lv + 1;
        int nx = SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[nextLevel].exp;
        int ex = SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[lv].exp;

        //名前とレア度
        PanelDetail.transform.FindChild("Header/NameRare").transform.localPosition = new Vector3(8, 16);
        PanelDetail.transform.FindChild("Header/NameRare/LabelUnitName").GetComponent<UILabel> ().text = unitTable.name;
        SetUnitDetailRare(unitTable.rare);

        // The nature type is appended after a literal 0. For example, type 3 gives
        // "at_icon03_s-hd".
        string targetSpriteName = string.Format("at_icon0{0}_s-hd", unitTable.nature_type);

        PanelDetail.transform.FindChild("Header/SpriteAttribute").GetComponent<UISprite>().spriteName = targetSpriteName;

        StartCoroutine(SetDetailUnitSprite(unit_id));

        PanelDetail.transform.FindChild("Footer/Unit/LabelLevel").GetComponent<UILabel>().text = lv.ToString() + "/" + max_lv.ToString();
        PanelDetail.transform.FindChild("Footer/Unit/LabelCost").GetComponent<UILabel>().text = unitTable.cost.ToString();

        int gageWidth;

        // The sprite's current width is taken as the full-gauge width, which the helper then
        // scales.
        gageWidth = (int)(float)PanelDetail.transform.FindChild("Footer/Unit/Exp/ExpGage/GageOn").GetComponent<UISprite>().width;
       
        PanelDetail.transform.FindChild("Footer/Unit/Exp/ExpGage/GageOn").GetComponent<UISprite>().width = GetUnitExpGageWidth(lv, max_lv, exp, gageWidth);

        // The label reads experience gained within the current level over that level's span. For
        // example, with table values 400 and 550, an exp of 460 shows "60/150".
        PanelDetail.transform.FindChild("Footer/Unit/Exp/LabelFameNumber").GetComponent<UILabel>().text = GetUnitCurrentHavingExp(lv, max_lv, exp) + "/" + GetUnitCurrentLvExp(lv, max_lv);

        //ステータス
        PanelDetail.transform.FindChild("Footer/Unit/LabelHp").GetComponent<UILabel>().text = hp.ToString();
        PanelDetail.transform.FindChild("Footer/Unit/LabelAtk").GetComponent<UILabel>().text = atk.ToString();
        PanelDetail.transform.FindChild("Footer/Unit/LabelGenkaiToppa").GetComponent<UILabel>().text = limit_count.ToString();

        //スキル
        PanelDetail.transform.FindChild("Footer/Unit/LabelSkillName").GetComponent<UILabel>().text = skillTable.name + "  "
                                                                                                     + "(Lv" + skill_lv.ToString() + "/" + 5.ToString() + ")";
        PanelDetail.transform.FindChild("Footer/Unit/LabelSkillExplain").GetComponent<UILabel>().text = skillTable.getDescription(skill_lv, unitTable.rare);
        // Each skill level above 1 removes one turn. For example, need_turn 8 and skill_lv 3 give
        // "ターン：6".
        PanelDetail.transform.FindChild("Footer/Unit/LabelSkillTurn").GetComponent<UILabel>().text = "ターン：" + (skillTable.need_turn - (skill_lv - 1));

        PanelDetail.transform.FindChild("Footer/Unit/LabelUnitExplain").GetComponent<UILabel>().text = unitTable.description;

        // The slide-in starts only after every label has been written.
        MoveDetailRight();
	}

    /// <summary>
    /// Sends the same request as setUnitData; only the callback that consumes the response differs.
    /// </summary>
    public void setEquipData(int user_id)
    {
        PanelDetail = transform.parent.gameObject;
        atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
        PanelDetail.transform.localPosition = new Vector3(700, 0);
        PanelDetail.transform.localScale = Vector3.one;

		Hashtable parameter = new Hashtable ();
		parameter.Add ("user_id", user_id);

		// 他ユーザ統合情報へアクセス
		StartCoroutine (new WwwUtility ().PostRequest (
			"http://game.example/public_html/ArcanaFiling/index.php/user_information/get",
			parameter,
			CallBackGetEquipInformation,
			false,
			true,
			true
		));

	}

	private void CallBackGetEquipInformation (string json, string resultCode)
	{
		if (resultCode != "0200") {
			return;
		}

        IDictionary response = (IDictionary)Json.Deserialize(json);

        IDictionary status = (IDictionary)response["friend_status"];
        int m_equip_id = int.Parse(status["m_equip_id"].ToString());

        // An equip id of 0 means nothing to show, so the panel is destroyed without ever sliding
        // in.
        if (m_equip_id != 0)
        {
            PanelDetail.transform.FindChild("Footer/Unit").gameObject.SetActive(false);
            PanelDetail.transform.FindChild("Footer/Equip").gameObject.SetActive(true);
            PanelDetail.transform.FindChild("Header/SpriteAttribute").gameObject.SetActive(false);

            // Unlike the unit path, the slide starts before the labels are filled, all within the
            // same callback.
            MoveDetailRight();
            
            HideEquipDetailExplain();

            int limit_count = int.Parse(status["equip_limit_count"].ToString());
            int lv = int.Parse(status["equip_lv"].ToString());
            int max_lv = int.Parse(status["equip_max_lv"].ToString());

            //equip
            int exp = int.Parse(status["equip_exp"].ToString());

            int maxLevel = SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList().Count;
            int nextLevel = (lv == maxLevel) ? maxLevel : lv + 1;
            int nx = SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[nextLevel].exp;
            int ex = SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[lv].exp;

            m_equips itemTable = SingletonMonoBehaviour<DataManager>.Instance.GetMEquipsList()[m_equip_id];
            // The skill depends on the equip's skill group and its current level, not on a fixed
            // skill id.
            m_equip_skills skillTable = SingletonMonoBehaviour<DataManager>.Instance.getEquipSkills(itemTable.skill_group, lv);

            #region 設定

            //名前とレア度
            PanelDetail.transform.FindChild("Header/NameRare").transform.localPosition = new Vector3(-35, 15);
            PanelDetail.transform.FindChild("Header/NameRare/LabelUnitName").GetComponent<UILabel>().text = itemTable.name;
            SetUnitDetailRare(itemTable.rare);

            PanelDetail.transform.FindChild("Footer/Equip/LabelGenkaiToppa").GetComponent<UILabel>().text = limit_count.ToString();
            PanelDetail.transform.FindChild("Footer/Equip/LabelLevel").GetComponent<UILabel>().text = lv + "/" + max_lv;
            PanelDetail.transform.FindChild("Footer/Equip/LabelCost").GetComponent<UILabel>().text = itemTable.cost.ToString();

            int gageWidth;

            gageWidth = (int)(float)PanelDetail.transform.FindChild("Footer/Equip/Exp/ExpGage/GageOn").GetComponent<UISprite>().width;

            PanelDetail.transform.FindChild("Footer/Equip/Exp/ExpGage/GageOn").GetComponent<UISprite>().width = GetEquipExpGageWidth(lv, max_lv, exp, gageWidth);

            PanelDetail.transform.FindChild("Footer/Equip/Exp/LabelFameNumber").GetComponent<UILabel>().text = GetEquipCurrentHavingExp(lv, max_lv, exp) + "/" + GetEquipCurrentLvExp(lv, max_lv);

            //スキル
            PanelDetail.transform.FindChild("Footer/Equip/LabelSkillName").GetComponent<UILabel>().text = skillTable.name;
            PanelDetail.transform.FindChild("Footer/Equip/LabelSkillExplain").GetComponent<UILabel>().text = skillTable.description;

            PanelDetail.transform.FindChild("Footer/Equip/LabelEquipExplain").GetComponent<UILabel>().text = itemTable.description;

            StartCoroutine(SetDetailEquipSprite(m_equip_id));
        }
        else{
            Destroy(PanelDetail);
        }

        #endregion
    }

    /// <summary>
    /// Returns the experience span of the current level as the difference of two cumulative table
    /// entries. For example, entries 400 at lv 5 and 550 at lv 6 give 150 when lv 5 is below
    /// max_lv. At max level it uses lv and lv-1 instead. The 1/1 case returns 0 before any lv-1
    /// lookup.
    /// </summary>
    public int GetUnitCurrentLvExp(int lv, int max_lv)
    {
        if (max_lv == 1 && lv == 1)
        {
            return 0;
        }
        if (max_lv == lv)
        {
            return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[lv].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[lv - 1].exp;
        }
        else
        {
            return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[lv + 1].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[lv].exp;
        }
    }

    /// <summary>
    /// Returns experience earned past the current level's threshold. For example, exp 460 at
    /// threshold 400 gives 60. At max level it returns the full span, so the label reads span/span.
    /// </summary>
    public int GetUnitCurrentHavingExp(int lv, int max_lv, int exp)
    {
        if (max_lv == 1 && lv == 1)
        {
            return 0;
        }
        if (max_lv == lv)
        {
            return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[lv].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[lv - 1].exp;
        }
        else
        {
            // This log also reads the lv + 1 entry, so it needs the same table range as the return
            // below.
            Debug.Log("unitInfo.max_lv:" + max_lv + ", unitInfo.lv:" + lv + ", nextexp:"+SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[lv + 1].exp + ", unitInfo.exp:" + exp);
            return exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[lv].exp;
        }
    }

    /// <summary>
    /// Fills the gauge completely at max level. Otherwise it scales gageWidth by the ratio of
    /// earned to span, passed through Utility.ToRoundDown with 2. For example, 60/150 gives 0.4,
    /// and a width of 200 gives 80. A zero ratio becomes 0.001, which still truncates to 0 for any
    /// width under 1000.
    /// </summary>
    public int GetUnitExpGageWidth(int lv, int max_lv, int exp, int gageWidth)
    {
        if (max_lv == 1 && lv == 1)
        {
            return gageWidth;
        }
        if (max_lv == lv)
        {
            return gageWidth;
        }
        else
        {
            int currentLvExp = GetUnitCurrentLvExp(lv, max_lv);
            int currentHavingExp = GetUnitCurrentHavingExp(lv, max_lv, exp);
            float a = (float)Utility.ToRoundDown((float)currentHavingExp / (float)currentLvExp, 2);
            if (a == 0) a = 0.001f;
            return (int)(gageWidth * a);
        }
    }
    /// <summary>
    /// Mirrors GetUnitCurrentLvExp but reads the equipment level table.
    /// </summary>
    public int GetEquipCurrentLvExp(int lv, int max_lv)
    {
        if (max_lv == 1 && lv == 1)
        {
            return 0;
        }
        if (max_lv == lv)
        {
            return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[lv].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[lv - 1].exp;
        }
        else
        {
            return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[lv + 1].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[lv].exp;
        }
    }

    /// <summary>
    /// Mirrors GetUnitCurrentHavingExp against the equipment level table, without the debug log.
    /// </summary>
    public int GetEquipCurrentHavingExp(int lv, int max_lv, int exp)
    {
        if (max_lv == 1 && lv == 1)
        {
            return 0;
        }
        if (max_lv == lv)
        {
            return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[lv].exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[lv - 1].exp;
        }
        else
        {
			return exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[lv].exp;
        }
    }

    /// <summary>
    /// Same gauge rule as GetUnitExpGageWidth, fed by the two equipment helpers above.
    /// </summary>
    public int GetEquipExpGageWidth(int lv, int max_lv, int exp, int gageWidth)
    {
        if (max_lv == 1 && lv == 1)
        {
            return gageWidth;
        }
        if (max_lv == lv)
        {
            return gageWidth;
        }
        else
        {
            int currentLvExp = GetEquipCurrentLvExp(lv, max_lv);
            int currentHavingExp = GetEquipCurrentHavingExp(lv, max_lv, exp);
            float a = (float)Utility.ToRoundDown((float)currentHavingExp / (float)currentLvExp, 2);
            if (a == 0) a = 0.001f;
            return (int)(gageWidth * a);
        }
    }

	/// <summary>
	/// Sets the tween path from (700,0) to (0,0). ResetToBeginning then makes it replay from the
	/// start even if it has run before.
	/// </summary>
	public void MoveDetailRight(){

		TweenPosition tw = PanelDetail.GetComponent<TweenPosition> ();

		tw.from.x = 700.0f;
		tw.from.y = 0.0f;

		tw.to.x = 0;
		tw.to.y = 0;

		tw.ResetToBeginning ();
		tw.enabled = true;
		tw.enabled = true;
	}

	/// <summary>
	/// Plays the cancel sound and reverses the path to (700,0). EventDelegate.Set replaces any
	/// earlier onFinished handlers, so deleteObject runs exactly once, after the panel is off
	/// screen.
	/// </summary>
	public void MoveDetailLeft(){
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0, false);        
		TweenPosition tw = PanelDetail.GetComponent<TweenPosition> ();

		tw.from.x = 0.0f;
		tw.from.y = 0.0f;

		tw.to.x = 700;
		tw.to.y = 0;

		tw.ResetToBeginning ();
        tw.enabled = true;
        tw.enabled = true;
        EventDelegate.Set(tw.onFinished, deleteObject);
	}

	/// <summary>
	/// Destroys the whole panel; because this component lives on a child of it, the component is
	/// destroyed too.
	/// </summary>
	public void deleteObject(){
		Destroy (PanelDetail);
		Debug.Log ("delete");
	}

    /// <summary>
    /// Shows the description and swaps the button's sprite and UIButtonMessage target, so the next
    /// tap calls HideUnitDetailExplain. The Show/Hide pair keeps flipping the button this way.
    /// </summary>
    public void ShowUnitDetailExplain()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0, false);

        PanelDetail.transform.FindChild("Footer/Unit/LabelUnitExplain").gameObject.SetActive(true);
        PanelDetail.transform.FindChild("Footer/Unit/SpriteUnitExplainBK").gameObject.SetActive(true);

        PanelDetail.transform.FindChild("Footer/Unit/ButtonViewExplain").GetComponent<UISprite>().spriteName = "st_btn-hd";
        PanelDetail.transform.FindChild("Footer/Unit/ButtonViewExplain").GetComponent<UIButtonMessage>().functionName = "HideUnitDetailExplain";
    }

    public void HideUnitDetailExplain()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0, false);
        PanelDetail.transform.FindChild("Footer/Unit/LabelUnitExplain").gameObject.SetActive(false);
        PanelDetail.transform.FindChild("Footer/Unit/SpriteUnitExplainBK").gameObject.SetActive(false);

        PanelDetail.transform.FindChild("Footer/Unit/ButtonViewExplain").GetComponent<UISprite>().spriteName = "info_btn-hd";
        PanelDetail.transform.FindChild("Footer/Unit/ButtonViewExplain").GetComponent<UIButtonMessage>().functionName = "ShowUnitDetailExplain";
    }

    public void ShowEquipDetailExplain()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0, false);
        PanelDetail.transform.FindChild("Footer/Equip/LabelEquipExplain").gameObject.SetActive(true);
        PanelDetail.transform.FindChild("Footer/Equip/SpriteEquipExplainBK").gameObject.SetActive(true);

        PanelDetail.transform.FindChild("Footer/Equip/ButtonViewExplain").GetComponent<UISprite>().spriteName = "st_btn-hd";
        PanelDetail.transform.FindChild("Footer/Equip/ButtonViewExplain").GetComponent<UIButtonMessage>().functionName = "HideEquipDetailExplain";
    }

    /// <summary>
    /// Equipment counterpart of HideUnitDetailExplain. CallBackGetEquipInformation calls it, which
    /// also plays the click sound.
    /// </summary>
    public void HideEquipDetailExplain()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0, false);
        PanelDetail.transform.FindChild("Footer/Equip/LabelEquipExplain").gameObject.SetActive(false);
        PanelDetail.transform.FindChild("Footer/Equip/SpriteEquipExplainBK").gameObject.SetActive(false);

        PanelDetail.transform.FindChild("Footer/Equip/ButtonViewExplain").GetComponent<UISprite>().spriteName = "info_btn-hd";
        PanelDetail.transform.FindChild("Footer/Equip/ButtonViewExplain").GetComponent<UIButtonMessage>().functionName = "ShowEquipDetailExplain";
    }

    /// <summary>
    /// Turns on stars 1 through rare out of six and turns off the rest. For example, rare 4 shows
    /// stars 1–4 and hides 5–6. Any rare of 6 or more shows all, and 0 or less shows none. The
    /// equipment callback uses this too.
    /// </summary>
    private void SetUnitDetailRare(int rare)
    {
        for(int i = 1; i <= 6; i++)
        {
            if(i <= rare)
            {
                PanelDetail.transform.FindChild(string.Format("Header/NameRare/SpriteRare{0}", i)).gameObject.SetActive(true);
            }
            else
            {
                PanelDetail.transform.FindChild(string.Format("Header/NameRare/SpriteRare{0}", i)).gameObject.SetActive(false);
            }
        }
    }

	/// <summary>
	/// Shows the loading indicator, gets the unit atlas from the manager and waits one frame before
	/// assigning the atlas and sprite name. It then hides the indicator.
	/// </summary>
	private IEnumerator SetDetailUnitSprite(int unitId)
	{	

		UISprite sprite = PanelDetail.transform.FindChild("UnitEdit_DetailUnit").GetComponent<UISprite>();
		PanelDetail.transform.FindChild ("UnitEdit_DetailUnit/Indicator").gameObject.SetActive(true);


		string atlasName = SUJAtlasCacheManager.GetUnitAtlasName(unitId);
		string bundleName = SUJAtlasCacheManager.GetUnitAssetBundleName(unitId);
		UIAtlas mAtlas = atlasManager.GetUnitAtlas(unitId);

		yield return null;
		sprite.atlas = mAtlas;
		sprite.spriteName = SUJAtlasCacheManager.GetUnitSpriteName(unitId);

		PanelDetail.transform.FindChild ("UnitEdit_DetailUnit/Indicator").gameObject.SetActive(false);
		yield return null;
	}

	private IEnumerator SetDetailEquipSprite(int equipId)
	{	

		UISprite sprite = PanelDetail.transform.FindChild("UnitEdit_DetailUnit").GetComponent<UISprite>();
		PanelDetail.transform.FindChild ("UnitEdit_DetailUnit/Indicator").gameObject.SetActive(true);


		string atlasName = SUJAtlasCacheManager.GetEquipAtlasName(equipId);
		string bundleName = SUJAtlasCacheManager.GetEquipAssetBundleName(equipId);
		// When the id is not cached and atlasManager is null, nothing is stored. The Hashtable
		// lookup below then yields null, and the sprite gets no atlas.
		if (!AtlasListEquip.Contains(equipId) && atlasManager != null) {
			AtlasListEquip[equipId] = atlasManager.GetAtlas(atlasName, bundleName);
		}

		yield return null;
		sprite.atlas = (UIAtlas)AtlasListEquip[equipId];
		sprite.spriteName = SUJAtlasCacheManager.GetEquipSpriteName(equipId);

		PanelDetail.transform.FindChild ("UnitEdit_DetailUnit/Indicator").gameObject.SetActive(false);
		yield return null;
	}

    void Start () {

    }

    void Update () {

    }

}

/*
 * Drives the event screen. On Start it fits the layout to the UI root's height, loads unit sprites
 * through the atlas cache, fills a reward unit's stats from master data, and posts a ranking
 * request. The callback fills four ranking rows and sets isFinished. Update polls isFinished and
 * plays the loading outro once. Two button handlers play a click sound and switch sub-scenes
 * unless the scene loader is already busy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;
using System.Collections;
using System.Collections.Generic;

public class EventDekirumon : MonoBehaviour {

	[SerializeField]
	private GameObject Top;
	[SerializeField]
	private GameObject Bottom;
	[SerializeField]
	private GameObject ScrollView;
	[SerializeField]
	private GameObject rewardUnit;

	/// <summary>
	/// Only a successful ranking callback sets this; until then Update does not play the outro.
	/// </summary>
	private bool isFinished = false;

	/// <summary>
	/// Cleared after the outro starts, so it plays only once.
	/// </summary>
	private bool bStart = true;

	/// <summary>
	/// Atlas cache keyed by unit id, shared by every SetDetailSprite coroutine of this instance.
	/// </summary>
	Hashtable AtlasListUnit = new Hashtable();

	/// <summary>
	/// The layout is built for a height of 960. With manualHeight 1136 the extra 176 is split: Top
	/// moves up 88 and Bottom down 88, the clip height grows by 176, and the clip offset moves down
	/// 88. The position shift uses integer division, so a difference of 177 moves Top and Bottom by
	/// 88 while the clip offset moves by 88.5.
	/// </summary>
	void SetHeight(){
		GameObject goObj = GameObject.Find ("UI Root")??this.gameObject;
		int height = goObj.transform.GetComponent<UIRoot> ().manualHeight;
		
		Vector3 topPos = Top.transform.localPosition;
		topPos.y += (height - 960) / 2;
		Top.transform.localPosition = topPos;
		
		Vector3 bottomPos = Bottom.transform.localPosition;
		bottomPos.y -= (height - 960) / 2;
		Bottom.transform.localPosition = bottomPos;
		
		UIPanel Panel = ScrollView.GetComponent<UIPanel>();
		Vector4 clipRegion = Panel.baseClipRegion;
		clipRegion.w += height - 960;
		Panel.baseClipRegion = clipRegion;
		
		Vector2 clipPos = Panel.clipOffset;
		clipPos.y -= (height - 960) / 2.0f;
		Panel.clipOffset = clipPos;
	}

	/// <summary>
	/// All three targets get the same unit id. The first coroutine stores the atlas before its
	/// first yield, so the other two reuse it.
	/// </summary>
	void SetUnitSprite()
	{
		GameObject unitSmall = ScrollView.transform.FindChild ("Unit/SpriteUnitSmall").gameObject;
		GameObject unitNormal = ScrollView.transform.FindChild ("Unit/SpriteUnitNormal").gameObject;

		StartCoroutine (SetDetailSprite (10001, unitSmall));
		StartCoroutine (SetDetailSprite (10001, unitNormal));
		StartCoroutine (SetDetailSprite (10001, this.rewardUnit));
	}

	void SetUnitStatus()
	{
		m_units unit = SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList()[10005];
		m_skills skills = SingletonMonoBehaviour<DataManager>.Instance.GetMSkillList() [unit.m_skill_id];
		ScrollView.transform.FindChild ("Reward2/ManaKakuseiStatus/Unit/LabelName").GetComponent<UILabel>().text = unit.name + "\n";
		ScrollView.transform.FindChild ("Reward2/ManaKakuseiStatus/Unit/LabelAtk").GetComponent<UILabel>().text = unit.atk_max.ToString();
		ScrollView.transform.FindChild ("Reward2/ManaKakuseiStatus/Unit/LabelHp").GetComponent<UILabel>().text = unit.hp_max.ToString();
		ScrollView.transform.FindChild ("Reward2/ManaKakuseiStatus/Unit/Skill/LabelSkillName").GetComponent<UILabel>().text = skills.name + "(MAX)";

		// NGUI colour codes: [ffff00] shows the numbers in yellow, and [-] restores the previous
		// colour.
		string description = string.Format("最大ATK ：[ffff00]{0}[-]\n最大HP　：[ffff00]{1}[-]", unit.atk_max,unit.hp_max);
		ScrollView.transform.FindChild ("Reward2/2/Label3").GetComponent<UILabel> ().text = description;
	}

	/// <summary>
	/// Shows the Indicator child and fetches the atlas once per unit id. It then waits a frame,
	/// assigns the atlas and sprite name, and hides Indicator. If no SUJAtlasCacheManager object
	/// exists, nothing is assigned and the indicator stays visible.
	/// </summary>
	IEnumerator SetDetailSprite(int unitId,GameObject go)
	{
		var sprite = go.GetComponent<UISprite>();
		go.transform.FindChild("Indicator").gameObject.SetActive(true);
		var atlasName = SUJAtlasCacheManager.GetUnitAtlasName (unitId);
		var bundleName = SUJAtlasCacheManager.GetUnitAssetBundleName (unitId);
		var acm = GameObject.Find ("SUJAtlasCacheManager");
		if (acm != null) {
			if (!AtlasListUnit.Contains (unitId))
			{
				AtlasListUnit [unitId] = acm.GetComponent<SUJAtlasCacheManager> ().GetAtlas (atlasName, bundleName);
			}
			yield return null;
			sprite.atlas = (UIAtlas)AtlasListUnit [unitId];
			Debug.Log(sprite.atlas);
			sprite.spriteName = SUJAtlasCacheManager.GetUnitSpriteName (unitId);
			go.transform.FindChild ("Indicator").gameObject.SetActive (false);
		}
		yield return null;
	}

	/// <summary>
	/// Any result code other than 0200 leaves isFinished false, so Update never plays the outro.
	/// </summary>
	void CallBackDekirumonRankingIndex(string json,string resultCode)
	{
		if("0200" != resultCode)
		{
			return;
		}
		else
		{
			// レスポンスを解析し、スコアボードデータを取得する
			IDictionary dic = ((IDictionary)Json.Deserialize (json));
			
			// ranking_* values go to LabelRank with a 位 suffix; the unprefixed values go to
			// LabelNum.
			string maxCombo = dic["ranking_max_combo"].ToString();
			string totalCombo = dic["ranking_total_combo"].ToString();
			string maxAttack = dic["ranking_max_attack"].ToString();
			string totalOverkill = dic["ranking_total_overkill"].ToString();
			string maxCombo2 = dic ["max_combo"].ToString ();
			string totalCombo2 = dic ["total_combo"].ToString ();
			string maxAttack2 = dic ["max_attack"].ToString ();
			string totalOverkill2 = dic ["total_overkill"].ToString ();

			ScrollView.transform.FindChild ("Ranking/MaxCombo/Now/LabelNum").GetComponent<UILabel> ().text = maxCombo2;
			ScrollView.transform.FindChild ("Ranking/MaxCombo/Now/LabelRank").GetComponent<UILabel> ().text = maxCombo + "位";

			ScrollView.transform.FindChild ("Ranking/TotalCombo/Now/LabelNum").GetComponent<UILabel> ().text = totalCombo2;
			ScrollView.transform.FindChild ("Ranking/TotalCombo/Now/LabelRank").GetComponent<UILabel> ().text = totalCombo +  "位";

			ScrollView.transform.FindChild ("Ranking/MaxDamage/Now/LabelNum").GetComponent<UILabel> ().text = maxAttack2;
			ScrollView.transform.FindChild ("Ranking/MaxDamage/Now/LabelRank").GetComponent<UILabel> ().text = maxAttack +  "位";

			ScrollView.transform.FindChild ("Ranking/TotalOverkill/Now/LabelNum").GetComponent<UILabel> ().text = totalOverkill2;
			ScrollView.transform.FindChild ("Ranking/TotalOverkill/Now/LabelRank").GetComponent<UILabel> ().text = totalOverkill +  "位";


			// In each category, a pair of "0" and "0" hides its Next row. Otherwise
			// ranking_next_rank_* goes to LabelNext and next_rank_* to LabelNextNum. The test
			// compares strings, so only an exact "0" counts.
			string nextRankMaxCombo = dic["ranking_next_rank_max_combo"].ToString();
			string nextRankTotalCombo = dic["ranking_next_rank_total_combo"].ToString();
			string nextRankMaxAttack = dic["ranking_next_rank_max_attack"].ToString();
			string nextRankTotalOverkill = dic["ranking_next_rank_total_overkill"].ToString();
			string nextMaxCombo = dic ["next_rank_max_combo"].ToString ();
			string nextTotalCombo = dic ["next_rank_total_combo"].ToString ();
			string nextMaxAttack = dic ["next_rank_max_attack"].ToString ();
			string nextTotalOverkill = dic ["next_rank_total_overkill"].ToString ();

			if (nextRankMaxCombo == "0" && nextMaxCombo == "0") {
				ScrollView.transform.FindChild ("Ranking/MaxCombo/Next").gameObject.SetActive (false);
			} else {
				ScrollView.transform.FindChild ("Ranking/MaxCombo/Next/LabelNext").GetComponent<UILabel> ().text = nextRankMaxCombo;
				ScrollView.transform.FindChild ("Ranking/MaxCombo/Next/LabelNextNum").GetComponent<UILabel> ().text = nextMaxCombo;	
			}

			if (nextRankTotalCombo == "0" && nextTotalCombo == "0") {
				ScrollView.transform.FindChild ("Ranking/TotalCombo/Next").gameObject.SetActive (false);
			} else {
				ScrollView.transform.FindChild ("Ranking/TotalCombo/Next/LabelNext").GetComponent<UILabel> ().text = nextRankTotalCombo;
				ScrollView.transform.FindChild ("Ranking/TotalCombo/Next/LabelNextNum").GetComponent<UILabel> ().text = nextTotalCombo;
			}

			if (nextRankMaxAttack == "0" && nextMaxAttack == "0") {
				ScrollView.transform.FindChild ("Ranking/MaxDamage/Next").gameObject.SetActive (false);
			} else {
				ScrollView.transform.FindChild ("Ranking/MaxDamage/Next/LabelNext").GetComponent<UILabel> ().text = nextRankMaxAttack;
				ScrollView.transform.FindChild ("Ranking/MaxDamage/Next/LabelNextNum").GetComponent<UILabel> ().text = nextMaxAttack;
			}

			if (nextRankTotalOverkill == "0" && nextTotalOverkill == "0") {
				ScrollView.transform.FindChild ("Ranking/TotalOverkill/Next").gameObject.SetActive (false);
			} else {
				ScrollView.transform.FindChild ("Ranking/TotalOverkill/Next/LabelNext").GetComponent<UILabel> ().text = nextRankTotalOverkill;
				ScrollView.transform.FindChild ("Ranking/TotalOverkill/Next/LabelNextNum").GetComponent<UILabel> ().text = nextTotalOverkill;
			}

			isFinished = true;
		}

	}

	/// <summary>
	/// Saves scroll target 2001 to PlayerPrefs and flushes it before asking SceneLoader to switch
	/// to DungeonSelect. If a load is already running, it only resets sceneLoaderTemp to 0.
	/// </summary>
	public void OnPressToEventDungeon()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK, 0f, false);
		if(!SceneLoader.instance.sceanLoaderStart)
		{
			PlayerPrefs.SetInt("Dungeon.ScrollTarget", 2001);
			PlayerPrefs.Save();
			SceneLoader.instance.SendMessage("SwitchSubScene", "DungeonSelect");	
		}
		else
		{
			SceneLoader.instance.sceneLoaderTemp = 0;
		}
		
		
	}
	/// <summary>
	/// While a scene load is running, only the click sound plays.
	/// </summary>
	public void OnPressToKakusei()
	{
		SoundManager.Instance.PlaySE (SE_NUM.SE_CLICK, 0f, false);
		
		if (!SceneLoader.instance.sceanLoaderStart) {
			SceneLoader.instance.SendMessage ("SwitchSubScene", "KakuseiMenu");
		}
	}
	
	/// <summary>
	/// The layout, sprites and status are set up first. The POST body is an empty Hashtable, and
	/// the reply arrives later through CallBackDekirumonRankingIndex.
	/// </summary>
	void Start ()
	{
		SetHeight ();
		SetUnitSprite ();
		SetUnitStatus ();

		Hashtable postData = new Hashtable();
		StartCoroutine( new WwwUtility().PostRequest("http://api.game.example/public_html/ArcanaFiling/index.php/events/dekirumon_ranking/index", postData, CallBackDekirumonRankingIndex, false, false, false));

	}

	/// <summary>
	/// Waits until the ranking is shown and no scene load is running, then plays the outro of the
	/// SceneLoader object's LoadingCardManager.
	/// </summary>
	void Update ()
	{
		if(this.isFinished && bStart && !SceneLoader.instance.sceanLoaderStart){

			GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();

			bStart = false;
		}

	}

}

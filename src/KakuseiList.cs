/*
 * Rebuilds the scrolling list of awakenable units at Start and whenever Kakusei calls setList. The
 * rarity-1 entries of the awakening master list set how many awakening groups there are. For each
 * group id from 1 up, the player's member units whose master has that kakusei_id are collected. A
 * group with none gets one row built from master data with LabelNotGet shown; otherwise each owned
 * member unit gets its own row. Every row's button targets the Kakusei object and is named with
 * the id that Kakusei.onPressUnit parses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KakuseiList : MonoBehaviour {

	private SUJAtlasCacheManager atlasManager;

	[SerializeField]
	private GameObject kakuseiListPrefab;
	[SerializeField]
	private GameObject ScrollView;

	[SerializeField]
	private GameObject KakuseiObject;
	private Kakusei kakusei;

	void Start () {
		atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
		kakusei = KakuseiObject.GetComponent<Kakusei>();
		setList();
	}

	public void setList(){
		//リスト削除
		foreach (Transform n in ScrollView.transform) {
			Destroy(n.gameObject);
		}
		// 自分の所持ユニット
		Dictionary<int, m_units> ownUnitData = DataManager.Instance.GetMUnitList();
		// 未所持ユニット
		Dictionary<int, m_units> disownUnitData = DataManager.Instance.GetMKakuseiUnitRare1List(0);
		// 覚醒ユニットリスト
		Dictionary<int, m_units> kakuseiData = DataManager.Instance.GetMKakuseiUnitList();
		// 自分のユニット返還後表示用
		Dictionary<int, t_member_units_with_master> kakuseiUnitData = new Dictionary<int, t_member_units_with_master>();
		if (kakuseiData.Count == 0) {
			Debug.Log("覚醒できるユニットはいません");
		} else {
			// rotList keeps the ids of rarity-1 awakening units in dictionary order; its count is
			// the number of groups, and entry i-1 is the unit shown for group i when nothing in
			// that group is owned.
			ArrayList rotList = new ArrayList();
			foreach(m_units param in kakuseiData.Values){
				if(1 == param.rare){
					rotList.Add(param.id);
				}
			}
			int count = rotList.Count;
			Debug.Log("覚醒カウント："+count);
			for(int i = 1; i <= count; i++){
				bool ownFlag = false; // 所持フラグ
				// ownCount is the number of owned master units in this group; a member unit's rare
				// is compared with it below to decide whether MAX is shown.
				int ownCount = 0; // 所持ユニットIDカウント
				foreach (m_units v in ownUnitData.Values){
					if(v.kakusei_id == i){
						ownCount++;
						// 同種ユニットすべて
						foreach (t_member_units_with_master kakuseiUnit in DataManager.Instance.GetTMemberUnitByMid(v.id)){
							// Member units of every master in the group are gathered under their
							// member id, so one group can produce several rows.
							kakuseiUnitData.Add(kakuseiUnit.id, kakuseiUnit);
							ownFlag = true;
						}
					}
				}

				Debug.Log("所持フラグ："+ownFlag);
				if(!ownFlag){
					// 未所持ユニット
					m_skills skillObj = (new MSkill()).getDataById(ownUnitData[((int)rotList[i-1])].m_skill_id);
					Debug.Log("未所持覚醒ユニットマスターID：" + rotList[i-1]);
					Debug.Log("所持覚醒ユニットメンバーID：" + rotList[i-1]);
					
					GameObject kakusei = (GameObject)Instantiate(kakuseiListPrefab, Vector3.zero, Quaternion.identity);
					// The master id becomes the row name, and Kakusei.onPressUnit parses it back
					// as the index.
					kakusei.name = rotList[i-1].ToString();
					kakusei.transform.parent = ScrollView.transform;
					kakusei.transform.localScale = Vector3.one;
					// Every row starts at the same spot, and the UIGrid reposition requested after
					// each group lays the rows out.
					kakusei.transform.localPosition = new Vector3(0, -190, 0);
					kakusei.GetComponent<UIButtonMessage>().target = KakuseiObject.gameObject;
					
					UISprite sprite = kakusei.transform.FindChild("SpriteFaceIcon").transform.GetComponent<UISprite>();
					sprite.atlas = atlasManager.GetUnitFaceAtlas((int)rotList[i-1]);
					sprite.spriteName = SUJAtlasCacheManager.GetUnitFaceSpriteName((int)rotList[i-1]);
					kakusei.gameObject.transform.FindChild("LabelName").GetComponent<UILabel>().text = ownUnitData[((int)rotList[i-1])].name;
					kakusei.gameObject.transform.FindChild("LabelNotGet").gameObject.SetActive(true);
					// The bracketed hex values are NGUI color tags; the label shows default and
					// max values, for example "[241200]120/300".
					kakusei.gameObject.transform.FindChild("SpriteHp/LabelHp").GetComponent<UILabel>().text = 
						string.Format("[241200]{0}/{1}", ownUnitData[((int)rotList[i-1])].hp_default, ownUnitData[((int)rotList[i-1])].hp_max);
					kakusei.gameObject.transform.FindChild("SpriteAtk/LabelAtk").GetComponent<UILabel>().text =  
						string.Format("[241200]{0}/{1}", ownUnitData[((int)rotList[i-1])].atk_default, ownUnitData[((int)rotList[i-1])].atk_max);
					kakusei.gameObject.transform.FindChild("SpriteSkill/LabelSkill").GetComponent<UILabel>().text = 
						string.Format ("{0}(LV1/{1})", skillObj.name, 5);
					this.kakusei.SetUnitRare(kakusei.gameObject.transform.FindChild("Rare").gameObject, 1);
				}else{
					foreach (t_member_units_with_master v in kakuseiUnitData.Values){
						m_skills skillObj = (new MSkill()).getDataById(v.m_skill_id);
						Debug.Log("所持覚醒ユニットメンバーID：" + v.id);
						GameObject kakusei = (GameObject)Instantiate(kakuseiListPrefab, Vector3.zero, Quaternion.identity);
						kakusei.name = v.id.ToString();
						kakusei.transform.parent = ScrollView.transform;
						kakusei.transform.localScale = Vector3.one;
						kakusei.transform.localPosition = new Vector3(0, -190, 0);
						kakusei.GetComponent<UIButtonMessage>().target = KakuseiObject.gameObject;
						
						UISprite sprite = kakusei.transform.FindChild("SpriteFaceIcon").transform.GetComponent<UISprite>();
						sprite.atlas = atlasManager.GetUnitFaceAtlas(v.m_unit_id);
						sprite.spriteName = SUJAtlasCacheManager.GetUnitFaceSpriteName(v.m_unit_id);
						kakusei.gameObject.transform.FindChild("LabelName").GetComponent<UILabel>().text = v.name;
						kakusei.gameObject.transform.FindChild("LabelNotGet").gameObject.SetActive(false);
						// MAX appears only when the unit's rare equals ownCount and hp is full:
						// with ownCount 3, rare 3 and hp 500 of 500, the label reads "500(MAX)",
						// while rare 2 gives "500/500".
						if (v.rare == ownCount && v.hp == v.hp_max) {
							kakusei.gameObject.transform.FindChild("SpriteHp/LabelHp").GetComponent<UILabel>().text = string.Format("[241200]{0}[FF0000](MAX)[-]", v.hp_max);
						} else {
							kakusei.gameObject.transform.FindChild("SpriteHp/LabelHp").GetComponent<UILabel>().text = string.Format("[241200]{0}/{1}", v.hp, v.hp_max);
						}
						if (v.rare == ownCount && v.atk == v.atk_max) {
							kakusei.gameObject.transform.FindChild("SpriteAtk/LabelAtk").GetComponent<UILabel>().text = string.Format("[241200]{0}[FF0000](MAX)[-]", v.atk_max);
						} else {
							kakusei.gameObject.transform.FindChild("SpriteAtk/LabelAtk").GetComponent<UILabel>().text = string.Format("[241200]{0}/{1}", v.atk, v.atk_max);
						}
						kakusei.gameObject.transform.FindChild("SpriteSkill/LabelSkill").GetComponent<UILabel>().text = 
							string.Format("{0}(LV{1}/{2})", skillObj.name, v.skill_lv, 5);
						this.kakusei.SetUnitRare(kakusei.gameObject.transform.FindChild("Rare").gameObject, v.rare);
					}
				}
				ScrollView.GetComponent<UIGrid>().repositionNow = true;
				// Cleared after each group so the next group's rows do not repeat these units.
				kakuseiUnitData.Clear();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

/*
 * Shows the player's owned units and equipment as two sortable, filterable grids of frames, with a
 * fade that switches between them. Start reads the lists from DataManager, restores the saved sort
 * choices with InitSortParam, builds both grids through SortUnitList and SortEquipList, and shows
 * the unit panel. Each sort or filter click changes a sort field, rebuilds the grid from fresh
 * DataManager data, and passes the new choices to UnitUtil. Update runs a small Init, Open, Play
 * state machine: on the second processed frame it starts the loading outro. After that, a tap on a
 * frame stored by SetCurrentButton opens the detail panel for that unit or equipment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class UnitListManager : MonoBehaviour
{
	/**
	 * filelds for this windows.
	 * */
	private const int columnAX = -254;
	private const int columnBX = -100;
	private const int columnCX =  54;
	private const int columnDX =  208;
	private const int row0Y = 154;
	private const int row1Y = 4;
	private const int row2Y = -146;
	private const int rowBehind = -150;
	
	/// <summary>
	/// panels.
	/// </summary>
	[SerializeField] private GameObject mPanelFade;
	/// <summary>
	/// The two list panels. DispPanel activates one and deactivates the other.
	/// </summary>
	[SerializeField] private GameObject mPanelUnitList;
	[SerializeField] private GameObject mPanelEquipList;
	[SerializeField] private GameObject panelLocalUserDetail;
	[SerializeField] private GameObject GUIPanelTop;
	[SerializeField] private GameObject GUIPanelBottom;
	
	/// <summary>
	/// current list status.
	/// </summary>
	public eUnitListType CurrentListType;
	public enum eUnitListType{
		Unit,
		Equip,
	};
	
	/// <summary>
	/// Frame last reported by SetCurrentButton. Update acts on it only while it is non-null, and
	/// OnClickGui clears it so that a filter button press is not taken as a frame tap.
	/// </summary>
	private GameObject CurrentButton;
	/// <summary>
	/// True from the start of a fade until OnFinishTweenBlind. While it is set, Update ignores
	/// taps.
	/// </summary>
	private bool isMovingDisplay;
	/// <summary>
	/// Filled by reference in InputManager.Tap. Nothing else here reads it.
	/// </summary>
	private Vector3 pos = Vector3.zero;
	
	/// <summary>
	/// parties list.
	/// </summary>
	private Dictionary<int, t_member_deck_seconds> AllPartyDataList;
	
	/// <summary>
	/// unit information.
	/// </summary>
	private Dictionary<int, t_member_units_with_master> AllMemberUnitList;
	private Dictionary<int, t_member_equips_with_master> AllMemberEquipList;
	
	/// <summary>
	/// Frames currently in each grid, indexed in display order. A rebuild destroys every entry
	/// before it allocates a new array.
	/// </summary>
	private GameObject[] MemberUnitFrameList;
	private GameObject[] MemberEquipFrameList;
	
	/// <summary>
	/// Current unit sort key. Start overwrites this initial GET value through InitSortParam, which
	/// maps a missing stored value of 0 to ATK.
	/// </summary>
	private eSortType sortType = eSortType.GET;
	private enum eSortType{
		ATK,
		COST,
		GET,
		HP,
		LV,
		RARE,
	};
	
	/// <summary>
	/// Prefabs for frames.
	/// </summary>
	[SerializeField] private GameObject UnitFramePrefab;
	[SerializeField] private GameObject UnitListScrollView;
	[SerializeField] private GameObject EquipFramePrefab;
	[SerializeField] private GameObject EquipListScrollView;
	
	/// <summary>
	/// submit part
	/// </summary>
	[SerializeField] private GameObject mInterfaceMenusUnitSell;
	
	/// <summary>
	/// filters for unit.
	/// </summary>
	private eSortAttribute sortAttribute = eSortAttribute.ALL;
	/// <summary>
	/// HIGH shows the largest keys first by reversing the ascending list. ROW keeps ascending
	/// order.
	/// </summary>
	private eSortHighRow sortHighRow = eSortHighRow.HIGH;
	private enum eSortAttribute{
		ALL,
		FIRE,
		WATER,
		EARTH,
		WIND,
	};
	private enum eSortHighRow{
		HIGH,
		ROW,
	};
	/// <summary>
	/// Frames picked for selling, in pick order and capped at 10 by AddSellSozaiList. Null means
	/// nothing has been picked yet.
	/// </summary>
	private ArrayList SellSozaiList;
	[SerializeField] private GameObject mSpriteUnitHighRow;
	[SerializeField] private GameObject mSpriteUnitSortOption;
	[SerializeField] private GameObject mSpriteUnitAttributeAll;
	[SerializeField] private GameObject mSpriteUnitAttributeFire;
	[SerializeField] private GameObject mSpriteUnitAttributeWater;
	[SerializeField] private GameObject mSpriteUnitAttributeWind;
	[SerializeField] private GameObject mSpriteUnitAttributeEarth;
	
	
	/// <summary>
	/// filters for equip.
	/// </summary>
	[SerializeField] private GameObject mSpriteEquipHighRow;
	[SerializeField] private GameObject mSpriteEquipSortOption;
	[SerializeField] private GameObject mSpriteEquipAttributeAll;
	[SerializeField] private GameObject mSpriteEquipAttributeDef;
	[SerializeField] private GameObject mSpriteEquipAttributeAtk;
	[SerializeField] private GameObject mSpriteEquipAttributeHeal;
	[SerializeField] private GameObject mSpriteEquipAttributeHelp;
	
	/// <summary>
	/// equip filter
	/// </summary>
	private eSortHighRowEquip sortHighRowEquip = eSortHighRowEquip.ROW;
	private eSortAttributeEquip sortAttributeEquip = eSortAttributeEquip.ALL;
	private eSortTypeEquip sortTypeEquip = eSortTypeEquip.COST;
	private enum eSortHighRowEquip{
		HIGH,
		ROW,
	};
	private enum eSortAttributeEquip{
		ALL,
		ATK,
		HEAL,
		DEF,
		HELP,
	};
	private enum eSortTypeEquip{
		COST,
		GET,
		LV,
		RARE,
	};

	/// <summary>
	/// having text
	/// </summary>
	[SerializeField] private GameObject mLabelUnitHavingText;
	[SerializeField] private GameObject mLabelEquipHavingText;
	
	/// <summary>
	/// 自身のステータス
	/// </summary>
	private ManagerStatus myStatus = ManagerStatus.Init;
	private enum ManagerStatus {
		Init,
		Open,
		Play,
	};
	
	/// <summary>
	/// Wait
	/// </summary>
	private int wait = 0;
	
	/// <summary>
	/// 画像Atlasキャッシュ
	/// </summary>
	SUJAtlasCacheManager atlasManager;
	
	public void OnClickPopUpOK() { }
	
	/*
	 * methods
	 * */
	private void InitSelectedSozaiList() {
		// Hides the number badge on every selected frame before dropping the list, so no stale
		// numbers stay on screen.
		if (SellSozaiList != null) {
			// clear all label;
			foreach (GameObject listUnit in SellSozaiList) {
				RemoveSelectedSozaiNumber(listUnit);
			}
			SellSozaiList = null;
		}
	}
	
	/// <summary>
	/// Rebuilds the equipment grid from a list of equipment ids that is already filtered and
	/// ordered. Each id becomes one frame from EquipFramePrefab, placed by its index in a
	/// four-column grid. The param label always shows cost, whatever equipment sort key is chosen.
	/// </summary>
	private void SetListedEquipInfo(ArrayList list) {
		if (this.MemberEquipFrameList != null) {
			// Erase old frame
			foreach (GameObject gameObj in this.MemberEquipFrameList) {
				// Destroy is deferred to the end of the frame. The old frames can therefore still
				// exist briefly beside the new ones.
				UnityEngine.Object.Destroy(gameObj);
			}
		}
		
		// Create new frame
		MemberEquipFrameList = new GameObject[list.Count];
		int memberIndex = 0;
		foreach (int unitId in list) {
			// Create
			GameObject memberFrame = (GameObject)Instantiate(this.EquipFramePrefab);
			// Setting transform.parent keeps the world transform, so the next line resets the
			// local scale that the reparenting altered.
			memberFrame.transform.parent = this.EquipListScrollView.transform;
			memberFrame.transform.localScale = new Vector3(1f,1f,1f);
			
			// Support Scroll View
			int IndexX = memberIndex % 4;
			int IndexY = memberIndex / 4;
			int x = 0;
			int y = 0;
			if (IndexX == 0) {
				x = columnAX;
			} else if (IndexX == 1) {
				x = columnBX;
			} else if (IndexX == 2) {
				x = columnCX;
			} else if (IndexX == 3) {
				x = columnDX;
			}
			if (IndexY == 0) {
				y = row0Y;
			} else if (IndexY == 1) {
				y = row1Y;
			} else if (IndexY == 2) {
				y = row2Y;
			} else {
				y = row2Y + (rowBehind * (IndexY - 2));
			}
			memberFrame.transform.localPosition = new Vector3(x, y, 0);
			
			// Routes clicks on the frame to OnClickTapOrTapAndHoldButton on the sell interface
			// object, not to this class.
			memberFrame.AddComponent<UIButtonMessage>();
			UIButtonMessage msgMemberFrame = memberFrame.GetComponent<UIButtonMessage>();
			
			msgMemberFrame.target = this.mInterfaceMenusUnitSell;
			msgMemberFrame.functionName = "OnClickTapOrTapAndHoldButton";
			
			// item属性のセット
			MemberEquipFrameList[memberIndex] = memberFrame;
			memberIndex++;
			
			// 設定開始
			this.AllMemberEquipList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList();
			t_member_equips_with_master unit = this.AllMemberEquipList[unitId];
			
			// サムネ表示
			SetUnitLv(memberFrame, unit.lv);
			SetUnitRare(memberFrame, unit.rare);
			SetUnitLock(memberFrame, unit.lock_flg);
			SetUnitCost(memberFrame, unit.cost); 
			SetEquipFace(memberFrame, unit.m_equip_id);
			// SetUnitId must run before SetUnitFaceOption, which parses the id back from the label
			// this call writes.
			SetUnitId(memberFrame, unit.id);
			SetUnitFaceOption(memberFrame);
			// Refreshes the sort buttons for whichever list CurrentListType names, not necessarily
			// this equipment grid.
			SetSortOptionSprite();
		}
		
		SpringPanel springPanel = this.EquipListScrollView.GetComponent<SpringPanel>();
		if(springPanel != null){
			// Re-enables the spring, and ResetPosition then moves the scroll view back to its top
			// with the new contents.
			springPanel.enabled = true;
		}
		
		// ScrollViewをトップにリセットする
		UIScrollView scrollView = this.EquipListScrollView.GetComponent<UIScrollView>();
		scrollView.ResetPosition();
	}

	
	/// <summary>
	/// ユニット一覧表示処理
	/// </summary>
	/// <param name='list'>
	/// リストは、フィルタなどをかけた物を使う。
	/// </param>
	/// <remarks>
	/// 2014-3-27 【NEW】班員情報画面
	/// </remarks>
	private void SetListedUnitInfo(ArrayList list)
	{
		// Same grid rebuild as for equipment, but with unit frames. The param label follows
		// sortType: ATK, COST and HP show their value, and GET, LV and RARE blank it.
		if (this.MemberUnitFrameList != null) {
			// Erase old frame
			foreach (GameObject gameObj in this.MemberUnitFrameList) {
				UnityEngine.Object.Destroy(gameObj);
			}
		}
		
		// Create new frame
		MemberUnitFrameList = new GameObject[list.Count];
		int memberIndex = 0;
		foreach (int unitId in list) {
			// Create
			GameObject memberFrame = (GameObject)Instantiate(this.UnitFramePrefab);
			memberFrame.transform.parent = this.UnitListScrollView.transform;
			memberFrame.transform.localScale = new Vector3(1f,1f,1f);
			
			// Support Scroll View
			int IndexX = memberIndex % 4;
			int IndexY = memberIndex / 4;
			int x = 0;
			int y = 0;
			if (IndexX == 0) {
				x = columnAX;
			} else if (IndexX == 1) {
				x = columnBX;
			} else if (IndexX == 2) {
				x = columnCX;
			} else if (IndexX == 3) {
				x = columnDX;
			}
			if (IndexY == 0) {
				y = row0Y;
			} else if (IndexY == 1) {
				y = row1Y;
			} else if (IndexY == 2) {
				y = row2Y;
			} else {
				y = row2Y + (rowBehind * (IndexY - 2));
			}
			memberFrame.transform.localPosition = new Vector3(x, y, 0);
			
			memberFrame.AddComponent<UIButtonMessage>();
			UIButtonMessage msgMemberFrame = memberFrame.GetComponent<UIButtonMessage>();
			
			msgMemberFrame.target = this.mInterfaceMenusUnitSell;
			msgMemberFrame.functionName = "OnClickTapOrTapAndHoldButton";
			
			// item属性のセット
			MemberUnitFrameList[memberIndex] = memberFrame;
			memberIndex++;
			
			// 設定開始
			this.AllMemberUnitList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList();
			t_member_units_with_master unit = this.AllMemberUnitList[unitId];
			
			// サムネ表示
			SetUnitLv(memberFrame, unit.lv);
			SetUnitRare(memberFrame, unit.rare);
			SetUnitLock(memberFrame, unit.lock_flg);
			if (sortType == eSortType.ATK) {
				SetUnitAtk(memberFrame, unit.atk); 
			} else if (sortType == eSortType.COST) {
				SetUnitCost(memberFrame, unit.cost); 
			} else if (sortType == eSortType.GET) {
				// A value of -1 makes SetUnitParam write an empty label.
				SetUnitParam(memberFrame, -1); 
			} else if (sortType == eSortType.HP) {
				SetUnitHp(memberFrame, unit.hp); 
			} else if (sortType == eSortType.LV) {
				SetUnitParam(memberFrame, -1); 
			} else if (sortType == eSortType.RARE) {
				SetUnitParam(memberFrame, -1); 
			}
			SetUnitFace(memberFrame, unit.m_unit_id);
			SetUnitId(memberFrame, unit.id);
			SetUnitFaceOption(memberFrame);
		}
		
		SpringPanel springPanel = this.UnitListScrollView.GetComponent<SpringPanel>();
		if(springPanel != null){
			springPanel.enabled = true;
		}
		
		// ScrollViewをトップにリセットする
		UIScrollView scrollView = this.UnitListScrollView.GetComponent<UIScrollView>();
		scrollView.ResetPosition();
		// Called once after the loop, where the equipment rebuild calls it on each iteration.
		SetSortOptionSprite();
	}
	
	/*
	 * 各機能
	 * */
	private void SetUnitLv(GameObject unit, int lv)
	{
		// Lv 0 leaves the label empty instead of showing "Lv0". Any other value shows, for
		// example, "Lv12".
		GameObject LvLabel = unit.transform.FindChild("LabelLv").gameObject;
		if (lv == 0) {
			LvLabel.GetComponent<UILabel>().text = string.Empty;
		} else {
			LvLabel.GetComponent<UILabel>().text = string.Format("Lv{0}", lv);
		}
		LvLabel.SetActive(true);
	}
	private void SetUnitRare(GameObject unit, int rare)
	{
		// 全部消して、必要な分だけ表示
		for (int index = 1; index < 7; index++) {
			unit.transform.FindChild("SpriteRare" + index).gameObject.SetActive(false);
		}
		if (rare == 0) {
			return;
		}
		for (int index = 1; index < rare + 1; index++) {
			unit.transform.FindChild("SpriteRare" + index).gameObject.SetActive(true);
		}
	}
	public void SetUnitLock(GameObject unit, int lock_flg)
	{
		// Any nonzero flag counts as locked.
		if (lock_flg != 0) {
			unit.transform.FindChild("SpriteLock").gameObject.SetActive(true);
		} else {
			unit.transform.FindChild("SpriteLock").gameObject.SetActive(false);
		}
	}
	private void SetUnitAtk(GameObject unit, int atk)
	{
		unit.transform.FindChild("LabelParam").GetComponent<UILabel>().text = string.Format("ATK:{0}", atk);
	}
	private void SetUnitCost(GameObject unit, int cost)
	{
		unit.transform.FindChild("LabelParam").GetComponent<UILabel>().text = string.Format("Cost:{0}", cost);
	}
	private void SetUnitHp(GameObject unit, int hp)
	{
		unit.transform.FindChild("LabelParam").GetComponent<UILabel>().text = string.Format("Hp:{0}", hp);
	}
	private void SetEquipSkillName(GameObject equip, string name)
	{
		equip.transform.FindChild("Label_SkillName1").GetComponent<UILabel>().text = name;
	}
	private void SetEquipSkillDescription(GameObject equip, string description)
	{
		equip.transform.FindChild("Label_SkillExplain1").GetComponent<UILabel>().text = description;
	}
	private void SetUnitParam(GameObject unit, int param)
	{
		// -1 is the marker for an empty label. Every other value, including 0, is printed as a
		// number.
		if (param == -1) {
			unit.transform.FindChild("LabelParam").GetComponent<UILabel>().text = string.Empty;
		} else {
			unit.transform.FindChild("LabelParam").GetComponent<UILabel>().text = string.Format("{0}", param);
		}
	}
	private void SetUnitId(GameObject unit, int unitId)
	{
		// Id 0 clears the label. CopyObjectListToSell and TapObject then read back 0 from TryParse
		// on the empty text.
		if (unitId == 0) {
			unit.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text = string.Empty;
		} else {
			unit.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text = unitId.ToString();
		}
	}
	private void SetUnitFace(GameObject go, int unitId)
	{
		// Id 0 switches the sprite to the blank image from Resources/Atlases/common. Otherwise the
		// atlas cache loads the face in a coroutine run on this component, so destroying this
		// object stops the load.
		if (unitId == 0) {
			// デフォルト無しのテクスチャーに切り替える
			UISprite sprite = go.GetComponent<UISprite>();
			sprite.atlas = Resources.Load<UIAtlas>("Atlases/common");
			sprite.spriteName = "blank-hd";
		} else {
			if (atlasManager != null) {
				StartCoroutine(atlasManager.SetUnitFaceAtlas(go, unitId));
			}
		}
	}
	private void SetEquipFace(GameObject go, int equipId)
	{
		if (equipId == 0) {
			// デフォルト無しのテクスチャーに切り替える
			UISprite sprite = go.GetComponent<UISprite>();
			sprite.atlas = Resources.Load<UIAtlas>("Atlases/common");
			sprite.spriteName = "blank-hd";
		} else {
			if (atlasManager != null) {
				StartCoroutine(atlasManager.SetEquipListAtlas(go, equipId));
			}
		}
	}
	
	private void DispListPanel()
	{
		// Starts the fade. The panel switch happens only when OnFinishTweenBlind runs.
		DispListWindowBegin();
	}
	
	private void DispListWindowBegin()
	{
		// Replays the fade tween from alpha 0 to 1 and blocks taps until OnFinishTweenBlind clears
		// isMovingDisplay.
		TweenAlpha panelTween = mPanelFade.GetComponent<TweenAlpha>();
		panelTween.from = 0;
		panelTween.to = 1;
		panelTween.ResetToBeginning();
		panelTween.enabled = true;
		mPanelFade.SetActive(true);
		isMovingDisplay = true;
	}
	private void UnDispListWindowBegin()
	{
		TweenAlpha panelTween = mPanelFade.GetComponent<TweenAlpha>();
		panelTween.from = 0;
		panelTween.to = 1;
		panelTween.ResetToBeginning();
		panelTween.enabled = true;
		mPanelFade.SetActive(true);
		isMovingDisplay = true;
	}
	
	public void OnFinishTweenBlind()
	{
		// Flips to the other list type, shows its panel and hides the fade. This ends the tap
		// block that DispListWindowBegin set.
		if (CurrentListType == eUnitListType.Unit) {
			CurrentListType = eUnitListType.Equip;
			DispPanel(eUnitListType.Equip);
			mPanelFade.SetActive(false);
			isMovingDisplay = false;
		} else if (CurrentListType == eUnitListType.Equip) {
			CurrentListType = eUnitListType.Unit;
			DispPanel(eUnitListType.Unit);
			mPanelFade.SetActive(false);
			isMovingDisplay = false;
		}
	}
	
	/// <summary>
	/// In unit mode, true when the id is in any of the seven unit slots of any deck. In equip mode
	/// only slot t_equip_id_1_1 is checked. It relies on AllPartyDataList from Start.
	/// </summary>
	private bool isUsedDeck(int unitId)
	{
		bool isUse = false;
		if (CurrentListType == eUnitListType.Unit) {
			foreach (int tmp in AllPartyDataList.Keys) {
				t_member_deck_seconds partyData = AllPartyDataList[tmp];
				if (unitId == partyData.t_unit_id_1 || 
					unitId == partyData.t_unit_id_2 || 
					unitId == partyData.t_unit_id_3 || 
					unitId == partyData.t_unit_id_4 || 
					unitId == partyData.t_unit_id_5 || 
					unitId == partyData.t_unit_id_6 || 
					unitId == partyData.t_unit_id_7
					) {
					isUse = true;
					break;
				}
			}
		} else {
			foreach (int tmp in AllPartyDataList.Keys) {
				t_member_deck_seconds partyData = AllPartyDataList[tmp];
				if (unitId == partyData.t_equip_id_1_1) {
				    isUse = true;
					break;
				}
			}
		}
		return isUse;
	}
	
	/// <summary>
	/// 売却素材リストに追加
	/// </summary>
	private void AddSellSozaiList()
	{
		// 何もボタンを押していなかったら即座に戻る
		if (CurrentButton == null) {
			return;
		}

		// 売却リストの作成・なかったら作成する
		if (SellSozaiList == null) {
			SellSozaiList = new ArrayList();
		}
		
		if (isUsedDeck(UnitUtil.GetUnitId(CurrentButton))) {
			return;
		}
		
		// At the cap, an unselected frame is ignored. For example, with 10 picked, tapping an 11th
		// changes nothing, while tapping a picked one removes it.
		if (SellSozaiList.Count == 10) {
			if(SellSozaiList.Contains(CurrentButton)) {
				// 削除する
				RemoveSelectedSozaiNumber(CurrentButton);
				SellSozaiList.Remove (CurrentButton);
			}
		} else {
			if (SellSozaiList.Contains(CurrentButton)) {
				// 削除する
				RemoveSelectedSozaiNumber(CurrentButton);
				SellSozaiList.Remove (CurrentButton);
			} else {
				// 追加する
				SellSozaiList.Add (CurrentButton);
			}
		}

		// Renumbers the remaining picks from 1, so removing the second of three turns the third
		// badge into 2.
		SetSelectedSozaiNumber();
	}
	
	private void SetSelectedSozaiNumber()
	{
		for (int index = 0; index < SellSozaiList.Count; index++) {
			GameObject sozai = (GameObject)SellSozaiList[index];
			sozai.transform.FindChild("LabelNumber").gameObject.GetComponent<UILabel>().text = (index + 1).ToString();
			sozai.transform.FindChild("LabelNumber").gameObject.SetActive(true);
			sozai.transform.FindChild("SpriteNumber").gameObject.SetActive(true);
		}
	}

	private void RemoveSelectedSozaiNumber(GameObject obj)
	{
		obj.transform.FindChild("LabelNumber").gameObject.SetActive(false);
		obj.transform.FindChild("SpriteNumber").gameObject.SetActive(false);
	}

	private void SetUnitFaceOption(GameObject unitObj)
	{
		// int.Parse throws FormatException on empty text, so this needs SetUnitId to have written
		// a nonzero id first.
		int unitId = int.Parse(unitObj.transform.FindChild("LabelUnitId").gameObject.GetComponent<UILabel>().text);
		
		// The same id is checked against both unit slots and the equip slot in every deck. The
		// party mark is only switched on here, because a fresh frame starts from the prefab state.
		if (isExistUnitInCurrentParty(unitId)) {
			unitObj.transform.FindChild("SpriteParty").gameObject.SetActive(true);
		}
		
		if (isExistEquipInParty(unitId)) {
			unitObj.transform.FindChild("SpriteParty").gameObject.SetActive(true);
		}
	}
	
	private bool isExistUnitInCurrentParty(int checkUnitId)
	{
		// Reads the decks from DataManager on each call and compares slots 1 to 7 one by one. The
		// first match returns true.
		Dictionary<int, t_member_deck_seconds> AllDeckList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList();
		foreach (int id in AllDeckList.Keys) {
			t_member_deck_seconds deck = AllDeckList[id];
			for (int i = 0; i < 7; ++i) {
				int unitId = 0;
				if (i == 0) {
					unitId = deck.t_unit_id_1;
				} else if (i == 1) {
					unitId = deck.t_unit_id_2;
				} else if (i == 2) {
					unitId = deck.t_unit_id_3;
				} else if (i == 3) {
					unitId = deck.t_unit_id_4;
				} else if (i == 4) {
					unitId = deck.t_unit_id_5;
				} else if (i == 5) {
					unitId = deck.t_unit_id_6;
				} else if (i == 6) {
					unitId = deck.t_unit_id_7;
				}
				if (unitId == checkUnitId) {
					return true;
				}
			}
		}
		return false;
	}
	
	private bool isExistEquipInParty(int checkEquipId)
	{
		foreach(int id in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList().Keys) {
			t_member_deck_seconds deck = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList()[id];
			if (deck.t_equip_id_1_1 == checkEquipId) {
				return true;
			}
		}		
		return false;
	}
	
	/// <summary>
	/// Fills a target frame with the level, id, stars, face and lock of the frame in from. It uses
	/// the unit or equipment record depending on CurrentListType. An empty or unparsable id label
	/// leaves the target untouched.
	/// </summary>
	private void CopyObjectListToSell(GameObject from, GameObject to)
	{
		int unitId;
		int.TryParse(from.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text, out unitId);
		
		if (unitId == 0) {
			return;
		}
		
		if (CurrentListType == eUnitListType.Unit) {
			// Uses the dictionary cached at Start or by the last grid rebuild. An id that is
			// absent there throws KeyNotFoundException.
			t_member_units_with_master unit = AllMemberUnitList[unitId];
			
			SetUnitLv(to, unit.lv);
			to.SetActive(true);
			SetUnitId(to, unitId);
			SetUnitRare(to, unit.rare);
			SetUnitFace(to, unit.m_unit_id);
			SetUnitLock(to, unit.lock_flg);
		} else {
			t_member_equips_with_master equip = AllMemberEquipList[unitId];
			
			SetUnitLv(to, equip.lv);
			to.SetActive(true);
			SetUnitId(to, unitId);
			SetUnitRare(to, equip.rare);
			SetEquipFace(to, equip.m_equip_id);
			SetUnitLock(to, equip.lock_flg);
		}
	}
	
	/*
	 * events handlers.
	 * */
	private void OnClickGui()
	{
		CurrentButton = null;
	}
	/// <summary>
	/// filter event.
	/// </summary>
	public void OnClickAttributeAll()
	{
		// Clears the pending frame tap, reapplies the nature filter, rebuilds the unit grid and
		// stores the choices. The other attribute handlers follow the same pattern.
		OnClickGui();

		sortAttribute = eSortAttribute.ALL;
		SortUnitList();

		// save sart option
		SaveSortOption();
	}
	public void OnClickAttributeFire()
	{
		OnClickGui();

		sortAttribute = eSortAttribute.FIRE;
		SortUnitList();

		// save sart option
		SaveSortOption();
	}
	public void OnClickAttributeEarth()
	{
		OnClickGui();

		sortAttribute = eSortAttribute.EARTH;
		SortUnitList();

		// save sart option
		SaveSortOption();
	}
	public void OnClickAttributeWater()
	{
		OnClickGui();

		sortAttribute = eSortAttribute.WATER;
		SortUnitList();

		// save sart option
		SaveSortOption();
	}
	public void OnClickAttributeWind()
	{
		OnClickGui();

		sortAttribute = eSortAttribute.WIND;
		SortUnitList();

		// save sart option
		SaveSortOption();
	}
	public void OnClickHighRow()
	{
		OnClickGui();

		// Toggles between descending (HIGH) and ascending (ROW) order.
		if (sortHighRow == eSortHighRow.HIGH) {
			sortHighRow = eSortHighRow.ROW;
		} else {
			sortHighRow = eSortHighRow.HIGH;
		}

		SortUnitList();

		// save sart option
		SaveSortOption();
	}
	public void OnClickSortOption()
	{
		OnClickGui();

		// Cycles ATK, COST, GET, HP, LV, RARE and back to ATK. The sprite is updated before the
		// rebuild.
		if (sortType == eSortType.ATK) {
			sortType = eSortType.COST;
		} else if (sortType == eSortType.COST) {
			sortType = eSortType.GET;
		} else if (sortType == eSortType.GET) {
			sortType = eSortType.HP;
		} else if (sortType == eSortType.HP) {
			sortType = eSortType.LV;
		} else if (sortType == eSortType.LV) {
			sortType = eSortType.RARE;
		} else if (sortType == eSortType.RARE) {
			sortType = eSortType.ATK;
		}

		SetSortOptionSprite();
		SortUnitList();

		// save sart option
		SaveSortOption();
	}
	
	private void SetSortOptionSprite()
	{
		// Picks sprite names for the sort-key and direction buttons inside GUIUnitList or
		// GUIEquipList, depending on CurrentListType. The child names are looked up exactly as
		// written.
		string spriteName = string.Empty;
		if (CurrentListType == eUnitListType.Unit) {
			if (this.sortType == eSortType.ATK) {
				spriteName = "selection_atk_btn";
			} else if (this.sortType == eSortType.COST) {
				spriteName = "selection_cost_btn";
			} else if (this.sortType == eSortType.GET) {
				spriteName = "selection_get_btn";
			} else if (this.sortType == eSortType.HP) {
				spriteName = "selection_hp_btn";
			} else if (this.sortType == eSortType.LV) {
				spriteName = "selection_lv_btn";
			} else if (this.sortType == eSortType.RARE) {
				spriteName = "selection_rare_btn";
			}
			this.GUIPanelTop.transform.FindChild("GUIUnitList").FindChild("SpriteSortOprion").GetComponent<UISprite>().spriteName = spriteName;
			if (this.sortHighRow == eSortHighRow.HIGH) {
				spriteName = "selection_up_btn";
			} else {
				spriteName = "selection_down_btn";
			}
			this.GUIPanelTop.transform.FindChild("GUIUnitList").FindChild("SpriteHightRow").GetComponent<UISprite>().spriteName = spriteName;
		} else {
			if (this.sortTypeEquip == eSortTypeEquip.COST) {
				spriteName = "selection_cost_btn";
			} else if (this.sortTypeEquip == eSortTypeEquip.GET) {
				spriteName = "selection_get_btn";
			} else if (this.sortTypeEquip == eSortTypeEquip.LV) {
				spriteName = "selection_lv_btn";
			} else if (sortTypeEquip == eSortTypeEquip.RARE) {
				spriteName = "selection_rare_btn";
			}
			this.GUIPanelTop.transform.FindChild("GUIEquipList").FindChild("SpriteSortOprion").GetComponent<UISprite>().spriteName = spriteName;
			if (this.sortHighRowEquip == eSortHighRowEquip.HIGH) {
				spriteName = "selection_up_btn";
			} else {
				spriteName = "selection_down_btn";
			}
			this.GUIPanelTop.transform.FindChild("GUIEquipList").FindChild("SpriteHightRow").GetComponent<UISprite>().spriteName = spriteName;
		}
	}
	
	/// <summary>
	/// Builds the unit id list for the grid. It filters by nature, orders by a numeric key in a
	/// SortedList, which is always ascending, and reverses for HIGH.
	/// </summary>
	private void SortUnitList()
	{
		SortedList sortedList = new SortedList();
		bool isSet = false;
		foreach (int id in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList().Keys) {
			t_member_units_with_master unit = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList()[id];
			if (sortAttribute == eSortAttribute.ALL) {
				isSet = true;
			} else {
				eSortAttribute attr = eSortAttribute.ALL;
				// nature_type 1 to 4 maps to fire, water, earth and wind. Any other value maps to
				// ALL, which never equals a set filter, so such units appear only under ALL.
				if (unit.nature_type == 1) {
					attr = eSortAttribute.FIRE;
				} else if (unit.nature_type == 2) {
					attr = eSortAttribute.WATER;
				} else if (unit.nature_type == 3) {
					attr = eSortAttribute.EARTH;
				} else if (unit.nature_type == 4) {
					attr = eSortAttribute.WIND;
				}
				if (sortAttribute == attr) {
					isSet = true;
				}
			}
			if (isSet) {
				if (sortType == eSortType.ATK) {
					// Key made of zero-padded fields: atk 1234, m_unit_id 56 and id 789 give
					// "1234" + "0056" + "0000000789", which is 123400560000000789. The unit id
					// ends every key, so keys for distinct ids differ. SortedList.Add throws on a
					// duplicate key. D4 is a minimum width, so a wider value makes the string
					// longer.
					sortedList.Add(long.Parse(String.Format("{0:D4}{1:D4}{2:D10}", unit.atk, unit.m_unit_id, unit.id)), unit.id);
				} else if (sortType == eSortType.COST) {
					sortedList.Add(long.Parse(String.Format("{0:D3}{1:D4}{2:D10}", unit.cost, unit.m_unit_id, unit.id)), unit.id);
				} else if (sortType == eSortType.GET) {
					// GET orders by the id alone.
					sortedList.Add(long.Parse(String.Format("{0}", unit.id)), unit.id);
				} else if (sortType == eSortType.HP) {
					sortedList.Add(long.Parse(String.Format("{0:D4}{1:D4}{2:D10}", unit.hp, unit.m_unit_id, unit.id)), unit.id);
				} else if (sortType == eSortType.LV) {
					sortedList.Add(long.Parse(String.Format("{0:D3}{1:D4}{2:D10}", unit.lv, unit.m_unit_id, unit.id)), unit.id);
				} else if (sortType == eSortType.RARE) {
					sortedList.Add(long.Parse(String.Format("{0:D2}{1:D4}{2:D10}", unit.rare, unit.m_unit_id, unit.id)), unit.id);
				}
			}
			// Reset for the next unit, because isSet is declared outside the loop.
			isSet = false;
		}
		
		
		ArrayList asc = new ArrayList();
		asc.Reverse();
		// Keys enumerate in ascending order, so asc holds ids from the smallest key to the
		// largest.
		foreach (long bid in sortedList.Keys) {
			asc.Add(sortedList[bid]);
		}
		if (sortHighRow == eSortHighRow.HIGH) {
			asc.Reverse();
		}
		
		SetListedUnitInfo(asc);
		SetHavingText(true);
	}

	/// <summary>
	/// Same pipeline as SortUnitList for equipment. It maps type 1 to 4 to ATK, DEF, HEAL and HELP,
	/// and uses keys built from cost, level or rarity, then m_equip_id, then id.
	/// </summary>
	private void SortEquipList()
	{
		SortedList sortedList = new SortedList();
		bool isSet = false;
		foreach (int id in SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList().Keys) {
			t_member_equips_with_master unit = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList()[id];
			if (sortAttributeEquip == eSortAttributeEquip.ALL) {
				isSet = true;
			} else {
				eSortAttributeEquip attr = eSortAttributeEquip.ALL;
				if (unit.type == 1) {
					attr = eSortAttributeEquip.ATK;
				} else if (unit.type == 2) {
					attr = eSortAttributeEquip.DEF;
				} else if (unit.type == 3) {
					attr = eSortAttributeEquip.HEAL;
				} else if (unit.type == 4) {
					attr = eSortAttributeEquip.HELP;
				}
				if (sortAttributeEquip == attr) {
					isSet = true;
				}
			}
			if (isSet) {
				if (sortTypeEquip == eSortTypeEquip.COST) {
					sortedList.Add(long.Parse(String.Format("{0:D3}{1:D4}{2:D10}", unit.cost, unit.m_equip_id, unit.id)), unit.id);
				} else if (sortTypeEquip == eSortTypeEquip.GET) {
					// Only the first argument is used by the format, so GET orders by the
					// equipment id alone.
					sortedList.Add(long.Parse(String.Format("{0}", unit.id, unit.m_equip_id, unit.id)), unit.id);
				} else if (sortTypeEquip == eSortTypeEquip.LV) {
					sortedList.Add(long.Parse(String.Format("{0:D3}{1:D4}{2:D10}", unit.lv, unit.m_equip_id, unit.id)), unit.id);
				} else if (sortTypeEquip == eSortTypeEquip.RARE) {
					sortedList.Add(long.Parse(String.Format("{0:D2}{1:D4}{2:D10}", unit.rare, unit.m_equip_id, unit.id)), unit.id);
				}
			}
			isSet = false;
		}
		
		
		ArrayList asc = new ArrayList();
		asc.Reverse();
		foreach (long bid in sortedList.Keys) {
			asc.Add(sortedList[bid]);
		}
		if (sortHighRowEquip == eSortHighRowEquip.HIGH) {
			asc.Reverse();
		}
		
		SetListedEquipInfo(asc);
		SetHavingText(false);
	}

	/// <summary>
	/// Shows owned count over the member's limit, for example 45 of unit_max 100 as "45/100", read
	/// fresh from DataManager.
	/// </summary>
	private void SetHavingText(bool isUnit)
	{
		if (isUnit) {
			int maxUnit = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().unit_max;
			int havingUnit = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList().Count;
			this.mLabelUnitHavingText.GetComponent<UILabel>().text = string.Format("{0}/{1}", havingUnit, maxUnit);
		} else {
			int maxEquip = SingletonMonoBehaviour<DataManager>.Instance.GetTMember().equip_max;
			int havingEquip = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList().Count;
			this.mLabelEquipHavingText.GetComponent<UILabel>().text = string.Format("{0}/{1}", havingEquip, maxEquip);
		}
	}
	public void OnClickHighRowEquip()
	{
		OnClickGui();

		if (sortHighRowEquip == eSortHighRowEquip.HIGH) {
			sortHighRowEquip = eSortHighRowEquip.ROW;
		} else {
			sortHighRowEquip = eSortHighRowEquip.HIGH;
		}

		SortEquipList();

		// save sart option
		SaveSortOption();
	}
	public void OnClickSortOptionEquip()
	{
		OnClickGui();

		// Cycles GET, LV, RARE, COST and back to GET.
		if (sortTypeEquip == eSortTypeEquip.GET) {
			this.sortTypeEquip = eSortTypeEquip.LV;
		} else if (sortTypeEquip == eSortTypeEquip.LV) {
			this.sortTypeEquip = eSortTypeEquip.RARE;
		} else if (sortTypeEquip == eSortTypeEquip.RARE) {
			this.sortTypeEquip = eSortTypeEquip.COST;
		} else if (sortTypeEquip == eSortTypeEquip.COST) {
			this.sortTypeEquip = eSortTypeEquip.GET;
		}

		SetSortOptionSprite();
		SortEquipList();

		// save sart option
		SaveSortOption();
	}
	public void OnClickSkillAll()
	{
		OnClickGui();

		sortAttributeEquip = eSortAttributeEquip.ALL;
		SortEquipList();

		// save sart option
		SaveSortOption();
	}
	public void OnClickSkillDef()
	{
		OnClickGui();

		sortAttributeEquip = eSortAttributeEquip.DEF;
		SortEquipList();

		// save sart option
		SaveSortOption();
	}
	public void OnClickSkillAtk()
	{
		OnClickGui();

		sortAttributeEquip = eSortAttributeEquip.ATK;
		SortEquipList();

		// save sart option
		SaveSortOption();
	}
	public void OnClickSkillHeal()
	{
		OnClickGui();

		sortAttributeEquip = eSortAttributeEquip.HEAL;
		SortEquipList();

		// save sart option
		SaveSortOption();
	}
	public void OnClickSkillHelp()
	{
		OnClickGui();

		sortAttributeEquip = eSortAttributeEquip.HELP;
		SortEquipList();

		// save sart option
		SaveSortOption();
	}
	
	/// <summary>
	/// Passes the current list's three sort choices to UnitUtil as GetHashCode values of the enums.
	/// </summary>
	private void SaveSortOption()
	{
		// Gets the component of this same type on this object and reads its fields.
		UnitListManager manager = this.gameObject.GetComponent<UnitListManager>();
		
		if (manager.CurrentListType == eUnitListType.Unit) {
			UnitUtil.SaveUnitSort(manager.sortAttribute.GetHashCode(), manager.sortType.GetHashCode(), manager.sortHighRow.GetHashCode());
		} else {
			UnitUtil.SaveEquipSort(manager.sortAttributeEquip.GetHashCode(), manager.sortTypeEquip.GetHashCode(), manager.sortHighRowEquip.GetHashCode());
		}
	}
	
	private void InitSortParam()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key. A first run therefore gets unit ALL, ATK
		// and HIGH, and equip ALL, COST and HIGH. The numbers follow the enums' declaration order.
		int unitSortAttribute = PlayerPrefs.GetInt("UnitEdit.UnitSortAttribute");
		int unitSortType = PlayerPrefs.GetInt("UnitEdit.UnitSortType");
		int unitSortHighRow = PlayerPrefs.GetInt("UnitEdit.UnitSortHighRow");
		
		// Values outside the listed numbers leave the field and the sprites unchanged.
		if (unitSortAttribute == 0) {
			sortAttribute = eSortAttribute.ALL;
			// Only the sprite for the restored choice is switched to its selected image. The other
			// filter sprites keep their scene state.
			this.mSpriteUnitAttributeAll.GetComponent<UISprite>().spriteName = "atr_06_btn02-hd";
		} else if (unitSortAttribute == 1) {
			sortAttribute = eSortAttribute.FIRE;
			this.mSpriteUnitAttributeFire.GetComponent<UISprite>().spriteName = "atr_01_btn02-hd";
		} else if (unitSortAttribute == 2) {
			sortAttribute = eSortAttribute.WATER;
			this.mSpriteUnitAttributeWater.GetComponent<UISprite>().spriteName = "atr_02_btn02-hd";
		} else if (unitSortAttribute == 3) {
			sortAttribute = eSortAttribute.EARTH;
			this.mSpriteUnitAttributeEarth.GetComponent<UISprite>().spriteName = "atr_03_btn02-hd";
		} else if (unitSortAttribute == 4) {
			sortAttribute = eSortAttribute.WIND;
			this.mSpriteUnitAttributeWind.GetComponent<UISprite>().spriteName = "atr_04_btn02-hd";
		}
		
		if (unitSortType == 0) {
			sortType = eSortType.ATK;
			this.mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_atk_btn";
		} else if (unitSortType == 1) {
			sortType = eSortType.COST;
			this.mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_cost_btn";
		} else if (unitSortType == 2) {
			sortType = eSortType.GET;
			this.mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_get_btn";
		} else if (unitSortType == 3) {
			sortType = eSortType.HP;
			this.mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_hp_btn";
		} else if (unitSortType == 4) {
			sortType = eSortType.LV;
			this.mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_lv_btn";
		} else if (unitSortType == 5) {
			sortType = eSortType.RARE;
			this.mSpriteUnitSortOption.GetComponent<UISprite>().spriteName = "selection_rare_btn";
		}
		
		if (unitSortHighRow == 0) {
			sortHighRow = eSortHighRow.HIGH;
			this.mSpriteUnitHighRow.GetComponent<UISprite>().spriteName = "selection_up_btn";
		} else if (unitSortHighRow == 1) {
			sortHighRow = eSortHighRow.ROW;
			this.mSpriteUnitHighRow.GetComponent<UISprite>().spriteName = "selection_down_btn";
		}
		
		
		int equipSortAttribute = PlayerPrefs.GetInt("UnitEdit.EquipSortAttribute");
		int equipSortType = PlayerPrefs.GetInt("UnitEdit.EquipSortType");
		int equipSortHighRow = PlayerPrefs.GetInt("UnitEdit.EquipSortHighRow");
		
		if (equipSortAttribute == 0) {
			this.sortAttributeEquip = eSortAttributeEquip.ALL;
			this.mSpriteEquipAttributeAll.GetComponent<UISprite>().spriteName = "atr_06_btn02-hd";
		} else if (equipSortAttribute == 1) {
			// Stored equip numbers 1 to 4 mean ATK, HEAL, DEF and HELP, the declaration order of
			// eSortAttributeEquip. This differs from the type order used by SortEquipList.
			this.sortAttributeEquip = eSortAttributeEquip.ATK;
			this.mSpriteEquipAttributeAtk.GetComponent<UISprite>().spriteName = "attack_btn02";
		} else if (equipSortAttribute == 2) {
			this.sortAttributeEquip = eSortAttributeEquip.HEAL;
			this.mSpriteEquipAttributeHeal.GetComponent<UISprite>().spriteName = "recovery_btn02";
		} else if (equipSortAttribute == 3) {
			this.sortAttributeEquip = eSortAttributeEquip.DEF;
			this.mSpriteEquipAttributeDef.GetComponent<UISprite>().spriteName = "defense_btn02";
		} else if (equipSortAttribute == 4) {
			this.sortAttributeEquip = eSortAttributeEquip.HELP;
			this.mSpriteEquipAttributeHelp.GetComponent<UISprite>().spriteName = "support_btn02";
		}
		
		if (equipSortType == 0) {
			this.sortTypeEquip = eSortTypeEquip.COST;
			this.mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_cost_btn";
		} else if (equipSortType == 1) {
			this.sortTypeEquip = eSortTypeEquip.GET;
			this.mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_get_btn";
		} else if (equipSortType == 2) {
			this.sortTypeEquip = eSortTypeEquip.LV;
			this.mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_lv_btn";
		} else if (equipSortType == 3) {
			this.sortTypeEquip = eSortTypeEquip.RARE;
			this.mSpriteEquipSortOption.GetComponent<UISprite>().spriteName = "selection_rare_btn";
		}
		
		if (equipSortHighRow == 0) {
			this.sortHighRowEquip = eSortHighRowEquip.HIGH;
			this.mSpriteEquipHighRow.GetComponent<UISprite>().spriteName = "selection_up_btn";
		} else if (equipSortHighRow == 1) {
			this.sortHighRowEquip = eSortHighRowEquip.ROW;
			this.mSpriteEquipHighRow.GetComponent<UISprite>().spriteName = "selection_down_btn";
		}
	}
	
	/// <summary>
	/// フレームをタップ
	/// </summary>
	public void SetCurrentButton(GameObject obj)
	{
		// Stores the tapped frame for the next Update tap check. It is used for both detail taps
		// and sell selection.
		this.CurrentButton = obj;
	}

	/// <summary>
	/// Opens the detail panel for the current frame when its name starts with
	/// "Training_ListedUnitInfo" and its id label is nonzero. It calls UnitLocalDetail or
	/// EquipLocalDetail according to CurrentListType. CurrentButton is cleared only when a panel
	/// opens.
	/// </summary>
	private void TapObject()
	{
	    if (this.CurrentButton == null) {
			return;
		}
		
		int unitId = 0;
		if (CurrentListType == eUnitListType.Unit && 
			this.CurrentButton.name.StartsWith("Training_ListedUnitInfo")) {
			string unitIdStr = this.CurrentButton.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text;
			int.TryParse(unitIdStr, out unitId);
			if(unitId != 0){
				int myUnitId = int.Parse(this.CurrentButton.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text);
				
				// Needs an active object named PanelDetail with a Detail component.
				// GameObject.Find returns null otherwise.
				Detail detailComponent = GameObject.Find("PanelDetail").GetComponent<Detail>();
				detailComponent.UnitLocalDetail(myUnitId, true, this.CurrentButton, "UnitList");
				this.CurrentButton = null;
			}
		} else if (CurrentListType == eUnitListType.Equip && 
			this.CurrentButton.name.StartsWith("Training_ListedUnitInfo")) {
			string unitIdStr = this.CurrentButton.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text;
			int.TryParse(unitIdStr, out unitId);
			if(unitId != 0){
				int myEquipId = int.Parse(this.CurrentButton.transform.FindChild("LabelUnitId").GetComponent<UILabel>().text);
			
				Detail detailComponent = GameObject.Find("PanelDetail").GetComponent<Detail>();
				detailComponent.EquipLocalDetail(myEquipId, true, this.CurrentButton, "UnitList");
				this.CurrentButton = null;
			}
		}
	}

	public void DispPanel(eUnitListType status)
	{
		// Hides both GUI groups in both bars and both list panels, then enables the three objects
		// that belong to status.
		GUIPanelTop.transform.FindChild("GUIEquipList").gameObject.SetActive(false);
		GUIPanelTop.transform.FindChild("GUIUnitList").gameObject.SetActive(false);
		GUIPanelBottom.transform.FindChild("GUIEquipList").gameObject.SetActive(false);
		GUIPanelBottom.transform.FindChild("GUIUnitList").gameObject.SetActive(false);

		this.mPanelEquipList.SetActive(false);
		this.mPanelUnitList.SetActive(false);
		
		switch (status) {
			case eUnitListType.Equip:
				this.mPanelEquipList.SetActive(true);

				GUIPanelTop.transform.FindChild("GUIEquipList").gameObject.SetActive(true);
				GUIPanelBottom.transform.FindChild("GUIEquipList").gameObject.SetActive(true);
				break;
			case eUnitListType.Unit:
				this.mPanelUnitList.SetActive(true);

				GUIPanelTop.transform.FindChild("GUIUnitList").gameObject.SetActive(true);
				GUIPanelBottom.transform.FindChild("GUIUnitList").gameObject.SetActive(true);
				break;
		}
	}
	
    /// <summary>
	/// Updateループ
	/// </summary>
	/// <returns>
	/// The update.
	/// </returns>
	void Update () {
		
		// Wait毎フレーム-1する
		if(wait > 0){
			// Spends one frame of the delay and skips this frame's state work.
			wait--;
			return;
		}
		if(this.myStatus == ManagerStatus.Init) {
			this.myStatus = ManagerStatus.Open;
		}else if(this.myStatus == ManagerStatus.Open) {
			this.myStatus = ManagerStatus.Play;
			
			// Runs once, on the second processed frame, because Open moves straight to Play.
			GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();
			
		}else if(this.myStatus == ManagerStatus.Play) {
			// Taps are ignored during a fade. They are acted on only when InputManager reports a
			// tap while a frame is stored.
			if (isMovingDisplay) {
				return;
			}
			if (InputManager.Instance != null &&
				this.CurrentButton != null &&
				InputManager.Instance.Tap(ref pos)) {
				TapObject();
			}
		}
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// Falls back to this object when no "UI Root" exists, and then needs a UIRoot on this
		// object instead.
		GameObject uiRoot = GameObject.Find("UI Root") ?? this.gameObject;
		
		int manualHeight = uiRoot.transform.GetComponent<UIRoot>().manualHeight;
		// Centres the bars for screen heights other than 960. For example, with manualHeight 1136,
		// (1136 - 960) / 2 = 88 moves the top bar up 88 and the bottom bar down 88. Integer
		// division drops a half unit.
		GUIPanelTop.transform.localPosition += new Vector3(0, (manualHeight - 960) / 2);
		GUIPanelBottom.transform.localPosition -= new Vector3(0, (manualHeight - 960) / 2);
		
		Utility.SetLabelText(GUIPanelTop, "Titlebar/Label", "一覧");
		
		// 画像アトラスキャッシュ用オブジェクトがシーン上にあったら
        // 取得する
        if (GameObject.Find("SUJAtlasCacheManager") != null) {
            atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
        }
		
		
		// parties information.
		this.AllPartyDataList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDecksList();
		// These caches must exist before the grids are built, because CopyObjectListToSell and
		// isUsedDeck read them.
		this.AllMemberUnitList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList();
		this.AllMemberEquipList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberEquipList();
		
		// InitSortParam sets the sort fields before the first build, so the first grids use the
		// saved order.
		InitSortParam();
		SortUnitList();
		SortEquipList();
		
		// Starts on the unit grid. CurrentListType keeps its default, which is Unit.
		DispPanel(eUnitListType.Unit);
		
		wait = 0;
	}
}

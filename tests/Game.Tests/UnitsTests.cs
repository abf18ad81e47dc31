// Tests of the unit screens as the start joins them: the unit menu and its tutorial, the party
// edit (UnitEdit), the unit and equipment lists (UnitList, OtherList) with the detail and the
// lock, through StartWorld (the scenes of Scenes.Register, the server stand-in, Program.Touch).
using System.Collections.Generic;
using UnityEngine;

public class UnitsTests : StartWorld
{
	const string UnitTab = "UI Root/GUIPanel/Footer/Panel/ButtonUnit";
	const string HomeTab = "UI Root/GUIPanel/Footer/Panel/ButtonHome";
	const string Edit = "UnitEdit/Contents/";
	const string EditList = Edit + "PanelUnitList/UnitListScrollView/";
	const string Detail = "/Contents/PanelDetail/PanelLocalUserDetail(Clone)/";

	// A player at home, past the unit tutorial, who holds besides the leader, the starter units and
	// the starter's sword the units that the server stand-in gives before the leader is confirmed
	// (the leader's answers carry them into the local tables, as they carry the leader):
	//   1 ウンディーネ (water, rare 2, cost 4, ATK 60, locked)   2 ゴブリン (fire, rare 1, cost 2, ATK 30)
	//   3 ハヤテ (wind, rare 3, cost 6, ATK 120)   4 ココ (earth, rare 3, cost 8, ATK 100)
	//   5 ホムラ, the leader (fire, rare 3, cost 6, HP 220, ATK 110), in party 1 with the starter units
	//   6 and 8 プチスライム (earth, rare 1, cost 2, ATK 25), 7 ゴブリン, 9 ウンディーネ; cost_max 30
	//   (level 3, after the first battle).
	void PlayerWithUnits()
	{
		PlayerAtHome(() => {
			ServerStandIn.GameServer.Player.GiveUnit(3)["lock_flg"] = 1L;
			foreach (long id in new long[] { 2, 178, 96 }) {
				ServerStandIn.GameServer.Player.GiveUnit(id);
			}
		});
		Execute("INSERT INTO t_tutorials (id, type, step) VALUES (3, 3, 1)");
	}

	void ToUnitEdit()
	{
		PlayerWithUnits();
		Tap(UnitTab);
		SubScreenOpened("UnitMenu");
		Tap("UnitMenu/Contents/ButtonList/ButtonEdit");
		SubScreenOpened("UnitEdit");
	}

	// A touch in one of Program.Touch's forms, then a second of frames.
	static void Touch(string line)
	{
		Program.Touch(line);
		Host.Step(30);
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	static bool Shown(string path)
	{
		return GameObject.Find(path) != null;
	}

	// The ids on the frames under the scroll view, in list order.
	static string[] Ids(string scroll)
	{
		Transform t = GameObject.Find(scroll).transform;
		List<string> ids = new List<string>();
		for (int i = 0; i < t.childCount; i++) {
			ids.Add(t.GetChild(i).Find("LabelUnitId").GetComponent<UILabel>().text);
		}
		return ids.ToArray();
	}

	static int Stars(GameObject frame)
	{
		int count = 0;
		for (int i = 1; i <= 6; i++) {
			if (frame.transform.Find("SpriteRare" + i).gameObject.activeSelf) count++;
		}
		return count;
	}

	// A slot of the shown party tapped: its list opens once the fade is over.
	static void OpenList(string slot)
	{
		Tap(slot);
		StepUntil(() => (Shown(Edit + "PanelUnitList") || Shown(Edit + "PanelEquipList")) && !Shown(Edit + "SpriteFade"), 60);
	}

	// A frame of the list tapped (or the remove button): the party is posted and, once the fade is
	// over, shown again.
	static void Pick(string frame)
	{
		Tap(frame);
		StepUntil(() => Shown(Edit + "PanelEditMain") && !Shown(Edit + "SpriteFade"), 60);
	}

	// ---- the unit menu ---------------------------------------------------------------------------

	[Fact]
	public void UnitTutorialShowsOnceAndItsEndIsStored()
	{
		PlayerAtHome();
		List<string> balloon = new List<string>();
		Host.Log = line => {
			if (line.StartsWith("[balloon] ")) balloon.Add(line);
		};
		Tap(UnitTab);
		SubScreenOpened("UnitMenu");
		Assert.True(Shown("UnitMenu/Contents/Tutorial"));
		Assert.False(Shown("UnitMenu/Contents/ButtonList"));
		Assert.False(Shown("/UI Root/GUIPanel/Footer"));

		// Each tap shows the next line of Resources/Tutorial/UnitMenu (five lines a step); the tap
		// on the last one fades the panel out, and its end stores the row and reports the mission.
		Assert.StartsWith("ここはユニットメニューです。\n", Text("UnitMenu/Contents/Tutorial/Hukidashi/Label_Serif"));
		Tap("UnitMenu/Contents/Tutorial/BG");
		Tap("UnitMenu/Contents/Tutorial/BG");
		Assert.Equal(new string[] { "[balloon] ここはユニットメニューです。 / パーティの編成や強化が / できますよ。",
			"[balloon] 強化って、どうするの？", "[balloon] 「強化」でユニットを選んで / 素材のユニットを合成すると / 経験値が入ります！" }, balloon);
		Assert.Equal(0L, Count("SELECT COUNT(*) FROM t_tutorials WHERE type = 3"));
		Tap("UnitMenu/Contents/Tutorial/BG");
		StepUntil(() => !Shown("UnitMenu/Contents/Tutorial"), 90);
		Assert.Equal(1L, Count("SELECT step FROM t_tutorials WHERE type = 3"));
		Assert.Equal(1L, Count("SELECT COUNT(*) FROM t_member_missions WHERE m_mission_id = 1"));
		Assert.True(Shown("UnitMenu/Contents/ButtonList/ButtonEdit"));
		Assert.True(Shown("/UI Root/GUIPanel/Footer"));

		// Home and back: no tutorial.
		Tap("UnitMenu/Contents/ButtonList/ButtonBack");
		SubScreenOpened("HomeMenu");
		Tap(UnitTab);
		SubScreenOpened("UnitMenu");
		Assert.False(Shown("UnitMenu/Contents/Tutorial"));
		Assert.True(Shown("UnitMenu/Contents/ButtonList/ButtonList"));
	}

	// ---- the party edit --------------------------------------------------------------------------

	[Fact]
	public void UnitEditListShowsEachUnitsIdAndParametersOnItsFrame()
	{
		ToUnitEdit();

		// The party's slots carry its units' ids, summed in the party status (cost "total/max").
		Assert.Equal(5, UnitUtil.GetUnitId(GameObject.Find(Edit + "PanelEditMain/Party1/UnitEdit_UnitInfo1")));
		Assert.Equal(6, UnitUtil.GetUnitId(GameObject.Find(Edit + "PanelEditMain/Party1/UnitEdit_UnitInfo2")));
		Assert.Equal(0, UnitUtil.GetUnitId(GameObject.Find(Edit + "PanelEditMain/Party1/UnitEdit_UnitInfo6")));
		Assert.Equal("16/30", Text(Edit + "PartyStatus/LabelCost"));
		Assert.Equal("570", Text(Edit + "PartyStatus/LabelHp"));
		Assert.Equal("8", Text(Edit + "PartyStatus/LabelRare"));
		Assert.Equal("140", Text(Edit + "PartyStatus/LabelAtkFire"));
		Assert.Equal("60", Text(Edit + "PartyStatus/LabelAtkWater"));

		// The unit list: every owned unit, ATK high first (equal ones the later first), each frame
		// with its id, level, stars, lock and attack; the party's own units dimmed.
		OpenList(Edit + "PanelEditMain/Party1/UnitEdit_UnitInfo2");
		Assert.Equal(new[] { "3", "5", "4", "9", "1", "7", "2", "8", "6" }, Ids(EditList));
		Transform list = GameObject.Find(EditList).transform;
		GameObject water = list.GetChild(4).gameObject;
		Assert.Equal("Lv1", water.transform.Find("LabelLv").GetComponent<UILabel>().text);
		Assert.Equal(2, Stars(water));
		Assert.True(water.transform.Find("SpriteLock").gameObject.activeSelf);
		Assert.Equal("ATK:60", water.transform.Find("LabelParam").GetComponent<UILabel>().text);
		Assert.Equal(1, Stars(list.GetChild(6).gameObject));
		Assert.False(list.GetChild(6).Find("SpriteLock").gameObject.activeSelf);
		Assert.Equal(0.25f, list.GetChild(1).GetComponent<UIWidget>().color.r, 3);
		Assert.Equal(1f, list.GetChild(0).GetComponent<UIWidget>().color.r, 3);

		// Filtering fire rebuilds the list and saves the sort for every unit screen.
		Tap(Edit + "GUIPanelBottom/GUIUnitList/SpriteAttribute_fire");
		Assert.Equal(new[] { "5", "7", "2" }, Ids(EditList));
		Assert.Equal(1, PlayerPrefs.GetInt("UnitEdit.UnitSortAttribute"));
		Assert.Equal(0, PlayerPrefs.GetInt("UnitEdit.UnitSortType"));

		// A long press on a frame opens its detail, without the lock.
		Touch(EditList + "UnitEdit_ListedUnitInfo(Clone)!");
		Assert.Equal("ホムラ", Text("UnitEdit" + Detail + "Header/NameRare/LabelUnitName"));
		Assert.Equal("1/30", Text("UnitEdit" + Detail + "Footer/Unit/LabelLevel"));
		Assert.False(Shown("UnitEdit" + Detail + "Header/SpriteUnLock"));
	}

	[Fact]
	public void SwipeOnThePartyEditPagesToTheNextParty()
	{
		ToUnitEdit();
		string party = Edit + "PageScroll/LabelPartyNum";
		Assert.Equal("Party 1(設定中)", Text(party));

		// A press and release in place is a tap, not a page change.
		Touch(Edit + "PanelEditMain>2,1");
		Assert.Equal("Party 1(設定中)", Text(party));

		// A stroke to the left shows the next party and its totals.
		Touch(Edit + "PanelEditMain>-300,-10");
		Assert.Equal("Party 2", Text(party));
		Assert.Equal("unitmake_pageposion_2", GameObject.Find(Edit + "PageScroll/SpriteDot2").GetComponent<UISprite>().spriteName);
		Assert.Equal("unitmake_pageposion_1", GameObject.Find(Edit + "PageScroll/SpriteDot1").GetComponent<UISprite>().spriteName);
		Assert.Equal("0/30", Text(Edit + "PartyStatus/LabelCost"));
		Assert.Equal(InputManager.eState.None, InputManager.Instance.state);

		// Once the page has slid in, a stroke to the right goes back; a mostly vertical one is none.
		Touch(Edit + "PanelEditMain>300,20");
		Assert.Equal("Party 1(設定中)", Text(party));
		Touch(Edit + "PanelEditMain>60,500");
		Assert.Equal("Party 1(設定中)", Text(party));
	}

	[Fact]
	public void APartyChangedIsPostedAndDecidedAsTheMainDeck()
	{
		ToUnitEdit();

		// Party 2, empty: its leader slot gets the first unit of the list, ハヤテ (3); closing the
		// list posts the party, which the server stores and answers, and it becomes the main deck.
		Touch(Edit + "PanelEditMain>-300,0");
		OpenList(Edit + "PanelEditMain/Party2/UnitEdit_UnitInfo1");
		Pick(EditList + "UnitEdit_ListedUnitInfo(Clone)");
		Assert.Equal(3L, Count("SELECT t_unit_id_1 FROM t_member_deck_seconds WHERE id = 2"));
		Assert.Equal(2L, Count("SELECT main_t_member_deck_second_id FROM t_members"));
		Assert.Equal("Party 2(設定中)", Text(Edit + "PageScroll/LabelPartyNum"));

		// The leader's equipment: the sword, posted with the party.
		OpenList(Edit + "PanelEditMain/Party2/UnitEdit_EquipX/SpriteEquipBg1");
		Pick(Edit + "PanelEquipList/EquipListScrollView/UnitEdit_ListedEquipInfo");
		Assert.Equal(1L, Count("SELECT t_equip_id_1_1 FROM t_member_deck_seconds WHERE id = 2"));

		// A second unit picked through the water filter (the first ウンディーネ), then removed.
		OpenList(Edit + "PanelEditMain/Party2/UnitEdit_UnitInfo2");
		Tap(Edit + "GUIPanelBottom/GUIUnitList/SpriteAttribute_water");
		Pick(EditList + "UnitEdit_ListedUnitInfo(Clone)");
		Assert.Equal(9L, Count("SELECT t_unit_id_2 FROM t_member_deck_seconds WHERE id = 2"));
		Assert.Equal("12/30", Text(Edit + "PartyStatus/LabelCost"));
		OpenList(Edit + "PanelEditMain/Party2/UnitEdit_UnitInfo2");
		Pick(Edit + "GUIPanelBottom/GUIUnitList/ButtonRemove");
		Assert.Equal(0L, Count("SELECT t_unit_id_2 FROM t_member_deck_seconds WHERE id = 2"));

		// Back on party 1, the decide button makes it the main deck again.
		Touch(Edit + "PanelEditMain>300,0");
		Tap(Edit + "GUIPanelBottom/ButtonDecide");
		Assert.Equal(1L, Count("SELECT main_t_member_deck_second_id FROM t_members"));
		Assert.Equal("Party 1(設定中)", Text(Edit + "PageScroll/LabelPartyNum"));
	}

	[Fact]
	public void APartyOverTheCostLimitIsRefusedAndLeavingThenAsksFirst()
	{
		ToUnitEdit();
		string[] picks = { "earth", "wind" };
		for (int i = 0; i < picks.Length; i++) {
			OpenList(Edit + "PanelEditMain/Party1/UnitEdit_UnitInfo" + (i + 6));
			Tap(Edit + "GUIPanelBottom/GUIUnitList/SpriteAttribute_" + picks[i]);
			Pick(EditList + "UnitEdit_ListedUnitInfo(Clone)");
		}
		Assert.Equal("30/30", Text(Edit + "PartyStatus/LabelCost"));

		// ウンディーネ (cost 4) for the slime (cost 2) would make 32: refused, the list stays and
		// nothing is posted.
		OpenList(Edit + "PanelEditMain/Party1/UnitEdit_UnitInfo4");
		Tap(Edit + "GUIPanelBottom/GUIUnitList/SpriteAttribute_water");
		Tap(EditList + "UnitEdit_ListedUnitInfo(Clone)");
		Assert.True(Shown(Edit + "PanelUnitList"));
		Assert.Equal(8L, Count("SELECT t_unit_id_4 FROM t_member_deck_seconds WHERE id = 1"));
		Assert.Equal(4L, Count("SELECT t_unit_id_6 FROM t_member_deck_seconds WHERE id = 1"));

		// The change not posted: leaving asks first; no stays, yes lets go of it.
		Tap(HomeTab);
		Assert.True(Shown(Edit + "Popup/PanelDecide"));
		Tap(Edit + "Popup/PanelDecide/ButtonNo");
		Assert.False(Shown(Edit + "Popup/PanelDecide"));
		Assert.Equal("UnitEdit", SceneLoader.instance.mNowSceneName);
		Tap(HomeTab);
		Tap(Edit + "Popup/PanelDecide/ButtonYes");
		Assert.Equal(0, PlayerPrefs.GetInt("UnitEdit.PartyDecide"));
		Tap(HomeTab);
		SubScreenOpened("HomeMenu");
	}

	// ---- the lists -------------------------------------------------------------------------------

	[Fact]
	public void UnitListSortsByTheKeyItsButtonSaysAndFiltersByAttribute()
	{
		PlayerWithUnits();
		Tap(UnitTab);
		SubScreenOpened("UnitMenu");
		Tap("UnitMenu/Contents/ButtonList/ButtonList");
		SubScreenOpened("UnitList");
		string scroll = "UnitList/Contents/PanelUnitList/ScrollView";
		Assert.Equal(new[] { "3", "5", "4", "9", "1", "7", "2", "8", "6" }, Ids(scroll));
		Assert.True(GameObject.Find(scroll).transform.GetChild(1).Find("SpriteParty").gameObject.activeSelf);

		// The sort button: by cost, high first (equal costs by master id, high first).
		Tap("UnitList/Contents/GUIPanelTop/GUIUnitList/SpriteSortOprion");
		Assert.Equal(new[] { "4", "3", "5", "9", "1", "7", "2", "8", "6" }, Ids(scroll));
		Assert.Equal("Cost:8", GameObject.Find(scroll).transform.GetChild(0).Find("LabelParam").GetComponent<UILabel>().text);
		Tap("UnitList/Contents/GUIPanelBottom/GUIUnitList/SpriteAttribute_fire");
		Assert.Equal(new[] { "5", "7", "2" }, Ids(scroll));
	}

	[Fact]
	public void ALockIsPostedFromTheOtherMenusListsAndShown()
	{
		PlayerWithUnits();
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonOther");
		Tap("UI Root/MenuPopUP/ButtonUnitList");
		SubScreenOpened("OtherList");
		Assert.False(Shown("OtherList/Contents/GroupEquipList"));

		// The group's water button filters the list (the starter's ウンディーネ first); the unit's
		// detail posts its lock.
		Tap("OtherList/Contents/GroupUnitList/property_water");
		string frame = "OtherList/Contents/PanelUnitList/ScrollView/Training_ListedUnitInfo(Clone)";
		Assert.Equal(new[] { "9", "1" }, Ids("OtherList/Contents/PanelUnitList/ScrollView"));
		Tap(frame);
		Assert.Equal("ウンディーネ", Text("OtherList" + Detail + "Header/NameRare/LabelUnitName"));
		Tap("OtherList" + Detail + "Header/SpriteUnLock");
		Assert.Equal(1L, Count("SELECT lock_flg FROM t_member_units WHERE id = 9"));
		Assert.True(Shown(frame + "/SpriteLock"));
		Tap("OtherList" + Detail + "Header/SpriteLock");
		Assert.True(Shown("OtherList" + Detail + "Header/SpriteUnLock"));
		Assert.True(Shown("OtherList" + Detail + "Header/LabelUnLock"));
		Assert.Equal(0L, Count("SELECT lock_flg FROM t_member_units WHERE id = 9"));
		Assert.False(Shown(frame + "/SpriteLock"));

		// The equipment list, from home: the sword's lock.
		Tap(HomeTab);
		SubScreenOpened("HomeMenu");
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonOther");
		Tap("UI Root/MenuPopUP/ButtonEquipList");
		SubScreenOpened("OtherList");
		Assert.True(Shown("OtherList/Contents/PanelEquipList"));
		Tap("OtherList/Contents/PanelEquipList/ScrollView/Training_ListedUnitInfo(Clone)");
		Assert.Equal("ブロンズソード", Text("OtherList" + Detail + "Header/NameRare/LabelUnitName"));
		Tap("OtherList" + Detail + "Header/SpriteUnLock");
		Assert.Equal(1L, Count("SELECT lock_flg FROM t_member_equips WHERE id = 1"));
		Assert.True(Shown("OtherList" + Detail + "Header/SpriteLock"));

		// Its training button goes to the training with the sword as the base.
		Tap("OtherList" + Detail + "Header/SpriteToTraining");
		SubScreenOpened("UnitTraining");
		Assert.Equal("ブロンズソード", Text("UnitTraining/Contents/PanelTraining/LabelTargetParams/LabelUnitName"));
	}
}

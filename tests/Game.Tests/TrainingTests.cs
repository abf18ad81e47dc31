// Tests of the training, limit break and sale as the start joins them (UnitTraining,
// UnitLimitBreak, UnitSell from the unit menu), through StartWorld: the scenes of Scenes.Register,
// the server stand-in and Program.Touch.
using System.Collections.Generic;
using UnityEngine;

public class TrainingTests : StartWorld
{
	const string Training = "UnitTraining/Contents/";
	const string LimitBreak = "UnitLimitBreak/Contents/";
	const string Sell = "UnitSell/Contents/";
	const string Money = "UI Root/GUIPanel/Header/LabelMoney";

	// A player at home with 3000 G at level 3, past the unit tutorial, who holds besides the party 1
	// (the leader ホムラ, fire, rare 3, ATK 110, id 6, and the starters 7 to 10: プチスライム, ゴブリン,
	// プチスライム, ウンディーネ) and the starter's sword what the server gives before the leader is
	// confirmed (the leader's answers carry it into the local tables): 1 ゴブリン (fire, rare 1,
	// ATK 30), 2 プチスライム (earth, rare 1), 3 ウンディーネ
	// (water, rare 2, ATK 60, locked), 4 ココ (earth, rare 3, cost 8, ATK 100), 5 火の精霊石 (the
	// fire material of a rare 1 or 2 unit's limit break); equipment 1 and 2 鍛冶の鉄塊 (cost 1, the
	// material of a rare 1 equipment's), 3 the sword (cost 2).
	void PlayerWithUnits(string screen)
	{
		PlayerAtHome(() => {
			ServerStandIn.Player player = ServerStandIn.GameServer.Player;
			foreach (long id in new long[] { 2, 1, 3, 96, 9001 }) {
				player.GiveUnit(id);
			}
			player.Units.Get(3)["lock_flg"] = 1L;
			player.GiveEquip(9001);
			player.GiveEquip(9001);
		});
		Execute("INSERT INTO t_tutorials (id, type, step) VALUES (3, 3, 1)");
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonUnit");
		SubScreenOpened("UnitMenu");
		Tap("UnitMenu/Contents/ButtonList/Button" + screen);
		SubScreenOpened("Unit" + screen);
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	static bool Shown(string path)
	{
		return GameObject.Find(path) != null;
	}

	// A tap that fades to a list or back: the fade is over.
	static void Fade(string path, string screen)
	{
		Tap(path);
		StepUntil(() => !Shown(screen + "PanelFade"), 60);
	}

	// ---- training --------------------------------------------------------------------------------

	[Fact]
	public void TrainingGivesTheBaseTheMaterialsExpAndSkillUpForTheCostAndChanceShown()
	{
		PlayerWithUnits("Training");
		string list = Training + "PanelUnitList/ScrollView/Training_ListedUnitInfo(Clone)";
		string filters = "UnitTraining/ContentsLeft/GUIPanel/Bottom/GUIUnitList/";

		// The base: the list's first frame, ATK high first, the leader.
		Fade(Training + "PanelTraining/Units/DungeonSelect_UnitInfo00", Training);
		Fade(list, Training);
		Assert.Equal("ホムラ", Text(Training + "PanelTraining/LabelTargetParams/LabelUnitName"));
		Assert.Equal("0/100", Text(Training + "PanelTraining/LabelTargetParams/LabelUnitExp"));

		// A material: the locked ウンディーネ (the water units, ATK low first) is not picked, ココ
		// (the earth units, ATK high first) is, numbered 1; its cost and exp.
		string order = "UnitTraining/ContentsLeft/GUIPanel/Top/GUIUnitList/SpriteHightRow";
		Fade(Training + "PanelTraining/Units/DungeonSelect_UnitInfo01", Training);
		Tap(order);
		Tap(filters + "SpriteAttribute_water");
		Tap(list);
		Assert.False(Shown(list + "/LabelNumber"));
		Tap(order);
		Tap(filters + "SpriteAttribute_earth");
		Tap(list);
		Assert.Equal("1", Text(list + "/LabelNumber"));
		Assert.Equal("100", Text(filters + "LabelCost"));
		Fade(filters + "SpriteButtonOK", Training);
		Assert.Equal("585", Text(Training + "PanelTraining/LabelPreResultParams/LabelTrainingExp"));
		Assert.Equal("100 G", Text(Training + "PanelTraining/LabelPreResultParams/LabelTrainingMoney"));
		Assert.Equal("36% (1→2)", Text(Training + "PanelTraining/LabelPreResultParams/LabelTrainingSkillUp"));

		// The training: the server takes the material and the money, the base has the exp and the
		// levels it makes, and its skill level one up (the server's first roll, 24, is within the
		// chance shown); the effect plays out to the result.
		Tap(Training + "PanelTraining/SpriteButtonTraining");
		StepUntil(() => Count("SELECT COUNT(*) FROM t_member_units WHERE id = 4") == 0, 120);
		Assert.Equal(585L, Count("SELECT exp FROM t_member_units WHERE id = 6"));
		Assert.Equal(4L, Count("SELECT lv FROM t_member_units WHERE id = 6"));
		Assert.Equal(2L, Count("SELECT skill_lv FROM t_member_units WHERE id = 6"));
		Assert.Equal(2900L, Count("SELECT money FROM t_members"));
		StepUntil(() => Shown(Training + "PanelResult"), 900);
		Assert.Equal("2,900", Text(Money));
		Assert.Equal("1", Text(Training + "PanelResult/Footer/LabelLevel"));
		Assert.Equal("4", Text(Training + "PanelResult/Footer/LabelLevelPost"));
		Assert.Equal("135/250", Text(Training + "PanelResult/Footer/LabelExp"));
		Assert.Equal(96, GameObject.Find(Training + "PanelResult/Footer/SpriteUnitExpGage2").GetComponent<UIWidget>().width);
		Assert.Equal("フレイムバースト  2/5", Text(Training + "PanelResult/Footer/LabelSkillName"));
		Tap(Training + "PanelResult/ButtonOK");
		Assert.Equal("4/30", Text(Training + "PanelTraining/LabelTargetParams/LabelUnitLevel"));
	}

	[Fact]
	public void AFrameHeldInTheTrainingsOrTheLimitBreaksListOpensItsDetail()
	{
		PlayerWithUnits("Training");
		HeldFrameOpensItsDetail(Training, "PanelTraining");
		Fade("UnitTraining/ContentsLeft/GUIPanel/Top/Titlebar", Training);
		Tap("UnitTraining/ContentsLeft/GUIPanel/Top/Titlebar");
		SubScreenOpened("UnitMenu");
		Tap("UnitMenu/Contents/ButtonList/ButtonLimitBreak");
		SubScreenOpened("UnitLimitBreak");
		HeldFrameOpensItsDetail(LimitBreak, "PanelLimitBreak");
	}

	// The base's list, its first frame held (ATK high first: the leader, found under the touch),
	// its detail closed; the frame is not picked.
	static void HeldFrameOpensItsDetail(string screen, string page)
	{
		string detail = screen + "PanelDetail/PanelLocalUserDetail(Clone)/";
		Fade(screen + page + "/Units/DungeonSelect_UnitInfo00", screen);
		Play(screen + "PanelUnitList/ScrollView/Training_ListedUnitInfo(Clone)!");
		Assert.Equal("ホムラ", Text(detail + "Header/NameRare/LabelUnitName"));
		Play(detail + "Header/ButtonBack");
		Assert.Null(GameObject.Find(detail));
		Assert.True(Shown(screen + "PanelUnitList"));
	}

	// ---- limit break -----------------------------------------------------------------------------

	[Fact]
	public void LimitBreakTakesTheMaterialOfTheBasesKindAndRaisesItsCap()
	{
		PlayerWithUnits("LimitBreak");
		string list = LimitBreak + "PanelUnitList/ScrollView/Training_ListedUnitInfo(Clone)";
		string bars = "UnitLimitBreak/ContentsLeft/GUIPanel/";

		// プチスライム (earth) finds no earth material: refused, nothing posted.
		Fade(LimitBreak + "PanelLimitBreak/Units/DungeonSelect_UnitInfo00", LimitBreak);
		Tap(bars + "Bottom/GUIUnitList/SpriteAttribute_earth");
		Tap(bars + "Top/GUIUnitList/SpriteHightRow");
		Fade(list, LimitBreak);
		Assert.Equal("プチスライム", Text(LimitBreak + "PanelLimitBreak/LabelTargetParams/LabelUnitName"));
		Tap(LimitBreak + "PanelLimitBreak/SpriteButtonTraining");
		Assert.True(Shown(LimitBreak + "AlertNoMaterial"));
		Tap(LimitBreak + "AlertNoMaterial/ButtonNo");

		// ゴブリン (fire, rare 1, the first of the fire units, ATK low first) takes the fire
		// material, one for its rarity: the cap and the count go up, the material and 2500 G go.
		Fade(LimitBreak + "PanelLimitBreak/Units/DungeonSelect_UnitInfo00", LimitBreak);
		Tap(bars + "Bottom/GUIUnitList/SpriteAttribute_fire");
		Fade(list, LimitBreak);
		Assert.Equal(5, UnitUtil.GetUnitId(GameObject.Find(LimitBreak + "PanelLimitBreak/Units/DungeonSelect_UnitInfo01")));
		Assert.Equal("0/3 → 1/3", Text(LimitBreak + "PanelLimitBreak/LabelPreResultParams/LabelLimitCount"));
		Assert.Equal("2500 G", Text(LimitBreak + "PanelLimitBreak/LabelPreResultParams/LabelTrainingMoney"));
		Tap(LimitBreak + "PanelLimitBreak/SpriteButtonTraining");
		StepUntil(() => Count("SELECT COUNT(*) FROM t_member_units WHERE id = 5") == 0, 120);
		Assert.Equal(1L, Count("SELECT limit_count FROM t_member_units WHERE id = 1"));
		Assert.Equal(13L, Count("SELECT max_lv FROM t_member_units WHERE id = 1"));
		Assert.Equal(500L, Count("SELECT money FROM t_members"));
		// The effect's gauge fills, from the base's exp before (none) up to its exp after.
		string gauge = LimitBreak + "PanelEffect/Gage/GageBar";
		List<int> widths = new List<int>();
		StepUntil(() => {
			if (Shown(gauge)) widths.Add(GameObject.Find(gauge).GetComponent<UIWidget>().width);
			return Shown(LimitBreak + "PanelResult");
		}, 900);
		Assert.Equal(0, widths[0]);
		Assert.True(widths[widths.Count - 1] > 200);
		Assert.Equal("10", Text(LimitBreak + "PanelResult/Footer/LabelLevel"));
		Assert.Equal("13", Text(LimitBreak + "PanelResult/Footer/LabelLevelPost"));
		Assert.Equal("500", Text(Money));
	}

	// ---- sale ------------------------------------------------------------------------------------

	[Fact]
	public void SaleRemovesTheRowsAndAddsTheMoneyShown()
	{
		PlayerWithUnits("Sell");
		string list = Sell + "PanelUnitList/ScrollView/Training_ListedUnitInfo(Clone)";
		string bottom = "UnitSell/ContentsLeft/GUIPanel/Bottom/GUIUnitList/";

		// The leader, in the party, can't be picked; ゴブリン (the fire units, ATK low first) can:
		// 60 + rare 1 * lv 1 * 100 G.
		Fade(Sell + "PanelSell/Units/DungeonSelect_UnitInfo01", Sell);
		Tap(list);
		Assert.False(Shown(list + "/LabelNumber"));
		Tap("UnitSell/ContentsLeft/GUIPanel/Top/GUIUnitList/SpriteHightRow");
		Tap(bottom + "SpriteAttribute_fire");
		Tap(list);
		Assert.Equal("1", Text(list + "/LabelNumber"));
		Assert.Equal("160", Text(bottom + "LabelCost"));
		Fade(bottom + "SpriteButtonOK", Sell);
		Assert.Equal("160", Text(Sell + "PanelSell/PageText/Result/LabelSellGold"));

		// The sale: the row goes, the money comes, the list is read again (the party's ゴブリン first).
		Tap(Sell + "PanelSell/SpriteButtonSell");
		StepUntil(() => Shown(Sell + "PanelSell/PopUp"), 120);
		Assert.Equal("160Gで売却しました", Text(Sell + "PanelSell/PopUp/LabelText2"));
		Assert.Equal(0L, Count("SELECT COUNT(*) FROM t_member_units WHERE id = 1"));
		Assert.Equal(3160L, Count("SELECT money FROM t_members"));
		Assert.Equal("3,160", Text(Money));
		Tap(Sell + "PanelSell/PopUp/ButtonOK");
		Fade(Sell + "PanelSell/Units/DungeonSelect_UnitInfo01", Sell);
		Assert.Equal(8, UnitUtil.GetUnitId(GameObject.Find(list)));
		Assert.Equal("9/100", Text(bottom + "LabelUnitCountText"));
	}

	[Fact]
	public void TwoUnitsPickedByTheirPlacesInTheListAreSoldTogether()
	{
		PlayerWithUnits("Sell");
		string list = Sell + "PanelUnitList/ScrollView/Training_ListedUnitInfo(Clone)";
		string bottom = "UnitSell/ContentsLeft/GUIPanel/Bottom/GUIUnitList/";

		// The frames, ATK high first, share one name: #N names the Nth, ココ the second and ゴブリン
		// the seventh, both picked with no sort between (a sort drops the picks): 600 + 160 G.
		Fade(Sell + "PanelSell/Units/DungeonSelect_UnitInfo01", Sell);
		Tap(list + "#2");
		Tap(list + "#7");
		Assert.Equal("760", Text(bottom + "LabelCost"));
		Fade(bottom + "SpriteButtonOK", Sell);
		Tap(Sell + "PanelSell/SpriteButtonSell");
		StepUntil(() => Shown(Sell + "PanelSell/PopUp"), 120);
		Assert.Equal(0L, Count("SELECT COUNT(*) FROM t_member_units WHERE id IN (1, 4)"));
		Assert.Equal(3760L, Count("SELECT money FROM t_members"));
	}

	// ---- equipment -------------------------------------------------------------------------------

	// The same three through the pages' equipment buttons: the sword trained with an iron, then
	// limit-broken with the other, then sold.
	[Fact]
	public void EquipmentIsTrainedLimitBrokenAndSoldThroughTheEquipmentButtons()
	{
		PlayerWithUnits("Training");
		string list = "PanelEquipList/ScrollView/Training_ListedUnitInfo(Clone)";
		string order = "ContentsLeft/GUIPanel/Top/GUIEquipList/SpriteHightRow";

		// The sword (cost high first) as the base, an iron (cost low first) as the material.
		Tap(Training + "PanelTraining/Background/SpriteButtonEquip");
		Fade(Training + "PanelTraining/Units/DungeonSelect_UnitInfo00", Training);
		Fade(Training + list, Training);
		Fade(Training + "PanelTraining/Units/DungeonSelect_UnitInfo01", Training);
		Tap("UnitTraining/" + order);
		Tap(Training + list);
		Fade("UnitTraining/ContentsLeft/GUIPanel/Bottom/GUIEquipList/SpriteButtonOK", Training);
		Assert.Equal("165", Text(Training + "PanelTraining/LabelPreResultParams/LabelTrainingExp"));
		Tap(Training + "PanelTraining/SpriteButtonTraining");
		StepUntil(() => Count("SELECT COUNT(*) FROM t_member_equips WHERE id = 1") == 0, 120);
		Assert.Equal(165L, Count("SELECT exp FROM t_member_equips WHERE id = 3"));
		Assert.Equal(2L, Count("SELECT lv FROM t_member_equips WHERE id = 3"));
		StepUntil(() => Shown(Training + "PanelResult"), 900);
		Tap(Training + "PanelResult/ButtonOK");
		Tap("UnitTraining/ContentsLeft/GUIPanel/Top/Titlebar");
		SubScreenOpened("UnitMenu");

		// The limit break takes the other iron, and its exp: level 3.
		Tap("UnitMenu/Contents/ButtonList/ButtonLimitBreak");
		SubScreenOpened("UnitLimitBreak");
		Tap(LimitBreak + "PanelLimitBreak/Background/SpriteButtonEquip");
		Fade(LimitBreak + "PanelLimitBreak/Units/DungeonSelect_UnitInfo00", LimitBreak);
		Tap("UnitLimitBreak/" + order);
		Fade(LimitBreak + list, LimitBreak);
		Tap(LimitBreak + "PanelLimitBreak/SpriteButtonTraining");
		StepUntil(() => Count("SELECT COUNT(*) FROM t_member_equips WHERE id = 2") == 0, 120);
		Assert.Equal(1L, Count("SELECT limit_count FROM t_member_equips WHERE id = 3"));
		Assert.Equal(3L, Count("SELECT lv FROM t_member_equips WHERE id = 3"));
		Assert.Equal(400L, Count("SELECT money FROM t_members"));
		StepUntil(() => Shown(LimitBreak + "PanelResult"), 900);
		Tap(LimitBreak + "PanelResult/ButtonOK");
		Tap("UnitLimitBreak/ContentsLeft/GUIPanel/Top/Titlebar");
		SubScreenOpened("UnitMenu");

		// The sale: 30 + rare 1 * lv 3 * 100 G.
		Tap("UnitMenu/Contents/ButtonList/ButtonSell");
		SubScreenOpened("UnitSell");
		Tap("UnitSell/ContentsLeft/GUIPanel/Top/GUISell/SpriteButtonEquip");
		Fade(Sell + "PanelSell/Units/DungeonSelect_UnitInfo01", Sell);
		Tap(Sell + list);
		Fade("UnitSell/ContentsLeft/GUIPanel/Bottom/GUIEquipList/SpriteButtonOK", Sell);
		Tap(Sell + "PanelSell/SpriteButtonSell");
		StepUntil(() => Shown(Sell + "PanelSell/PopUp"), 120);
		Assert.Equal("1個の装備を", Text(Sell + "PanelSell/PopUp/LabelText1"));
		Assert.Equal(0L, Count("SELECT COUNT(*) FROM t_member_equips"));
		Assert.Equal(730L, Count("SELECT money FROM t_members"));
	}
}

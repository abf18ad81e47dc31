// Tests of the gacha and the shop as the start joins them: reached by MainMenu's footer tabs, through
// StartWorld (the scenes of Scenes.Register, the server stand-in in this process, touches given as
// Program.Touch gives them). The billing stand-in answers unpaid unless a test approves a purchase.
using UnityEngine;

public class GachaShopTests : StartWorld
{
	const string Gacha = "GachaMenu/Contents/";
	const string Window = "ShopMenu/PanelWindow/ShopWindow/";

	// A player at home opens the gacha tab; past its tutorial unless told otherwise.
	void ToGacha(bool tutorialDone = true)
	{
		PlayerAtHome();
		if (tutorialDone) {
			Execute("INSERT INTO t_tutorials (id, type, step) VALUES (2, 2, 1)");
		}
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonGacha");
		SubScreenOpened("GachaMenu");
	}

	// A player at home opens the shop's crystal window and gives the age band of the button.
	void ToCrystalWindow(string age)
	{
		PlayerAtHome();
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonShop");
		SubScreenOpened("ShopMenu");
		Tap("ShopMenu/GUIPanel/PanelShop/ButtonCrystal");
		// The panel scales in, its buttons' colliders off until it has.
		string band = Window + "AGE/PanelAgeVerify/" + age;
		StepUntil(() => GameObject.Find(band) != null && GameObject.Find(band).GetComponent<BoxCollider>().enabled, 300);
		Tap(band);
		if (age != "ButtonAge3") {
			Tap(Window + "AGE/PanelUnder20/ButtonYes");
		}
		StepUntil(() => GameObject.Find(Window + "AGE") == null, 120);
	}

	static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	long Crystals()
	{
		return Count("SELECT num FROM t_member_crystals");
	}

	// ---- the gacha ---------------------------------------------------------------------------

	[Fact]
	public void PremiumDrawAddsTheDrawnUnitAndTakesItsCrystals()
	{
		ToGacha();
		Assert.Equal(5L, Crystals());
		long units = Count("SELECT COUNT(*) FROM t_member_units");
		Tap(Gacha + "PanelGacha/StaticView/ButtonGachaPremium");
		Assert.Equal("クリスタルを5消費して\nプレミアムガチャを1回\nまわしますか？", Text(Gacha + "PopUpConfirm/LabelText"));
		Tap(Gacha + "PopUpConfirm/ButtonYes");

		// The clip shows the unit's card; Next ends it on the result.
		string next = Gacha + "PanelEffect/UnitGacha_Step2_GachaMain_Step2(Clone)/UnitGacha_Step2_GachaMain_Step2_08";
		StepUntil(() => GameObject.Find(next) != null, 300);
		Assert.Null(GameObject.Find("UI Root/GUIPanel/Footer"));
		Tap(next);
		StepUntil(() => GameObject.Find(Gacha + "PanelResult") != null, 60);
		Assert.Equal(0L, Crystals());
		Assert.Equal(units + 1, Count("SELECT COUNT(*) FROM t_member_units"));
		long drawn = Count("SELECT m_unit_id FROM t_member_units ORDER BY id DESC LIMIT 1");
		Assert.Equal(1L, Count("SELECT COUNT(*) FROM m_units WHERE id = " + drawn + " AND name = '" + Text(Gacha + "PanelResult/Header/LabelUnitName") + "'"));
		Assert.NotNull(GameObject.Find("UI Root/GUIPanel/Footer"));
		Tap(Gacha + "PanelResult/ButtonOK");
		Assert.NotNull(GameObject.Find(Gacha + "PanelGacha"));
	}

	[Fact]
	public void DrawWithTooFewPointsShowsTheAlertAndDrawsNothing()
	{
		ToGacha();
		long units = Count("SELECT COUNT(*) FROM t_member_units");
		Execute("UPDATE t_members SET gacha_point = 50");
		Tap(Gacha + "PanelGacha/StaticView/ButtonGachaNormal");
		Assert.NotNull(GameObject.Find(Gacha + "PopUpAlert"));
		Assert.Null(GameObject.Find(Gacha + "PopUpConfirm"));
		Tap(Gacha + "PopUpAlert/ButtonClose");
		Assert.Null(GameObject.Find(Gacha + "PopUpAlert"));
		Assert.Equal(units, Count("SELECT COUNT(*) FROM t_member_units"));
	}

	[Fact]
	public void GachaTutorialShowsOnceAndIsStoredAtItsEnd()
	{
		ToGacha(false);
		Assert.NotNull(GameObject.Find(Gacha + "PanelTutorial/Tutorial"));
		Assert.Null(GameObject.Find(Gacha + "PanelGacha"));
		Assert.Null(GameObject.Find("UI Root/GUIPanel/Footer"));
		for (int line = 0; line < 3; line++) {
			Tap(Gacha + "PanelTutorial/Tutorial/BG");
		}
		// The last line fades the panel out; its end stores the tutorial and shows the gacha.
		StepUntil(() => GameObject.Find(Gacha + "PanelGacha") != null, 120);
		Assert.Equal(1L, Count("SELECT COUNT(*) FROM t_tutorials WHERE type = 2"));
		Assert.NotNull(GameObject.Find("UI Root/GUIPanel/Footer"));

		Tap("UI Root/GUIPanel/Footer/Panel/ButtonHome");
		SubScreenOpened("HomeMenu");
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonGacha");
		SubScreenOpened("GachaMenu");
		Assert.Null(GameObject.Find(Gacha + "PanelTutorial"));
		Assert.NotNull(GameObject.Find(Gacha + "PanelGacha"));
	}

	// ScrollManager moves the gacha panel by the drags that
	// InputManagerUpDown reads from the pointer.
	[Fact]
	public void GachaPanelFollowsAnUpAndDownDragReadByInputManagerUpDown()
	{
		ToGacha();
		GameObject panel = GameObject.Find(Gacha + "PanelGacha");

		// Held 100 up from the press, then 150: the panel follows the finger.
		Input.SetMouse(new Vector3(300f, 300f, 0f), true);
		Host.Step();
		Input.SetMouse(new Vector3(305f, 400f, 0f), true);
		Host.Step(2);
		Assert.Equal(100f, panel.transform.localPosition.y, 3);
		Input.SetMouse(new Vector3(305f, 450f, 0f), true);
		Host.Step(2);
		Assert.Equal(150f, panel.transform.localPosition.y, 3);
		Input.SetMouse(new Vector3(305f, 450f, 0f), false);
		Host.Step(2);

		// A new drag down by 100 brings it down by 100; a small move is no swipe.
		Input.SetMouse(new Vector3(300f, 600f, 0f), true);
		Host.Step();
		Input.SetMouse(new Vector3(300f, 590f, 0f), true);
		Host.Step(2);
		Assert.Equal(150f, panel.transform.localPosition.y, 3);
		Input.SetMouse(new Vector3(300f, 500f, 0f), true);
		Host.Step(2);
		Assert.Equal(50f, panel.transform.localPosition.y, 3);
		Input.SetMouse(new Vector3(300f, 500f, 0f), false);
		Host.Step(2);

		// Up no further than 460.
		Input.SetMouse(new Vector3(300f, 100f, 0f), true);
		Host.Step();
		Input.SetMouse(new Vector3(300f, 900f, 0f), true);
		Host.Step(2);
		Assert.Equal(460f, panel.transform.localPosition.y, 3);
	}

	// ---- crystals: the age check and the billing ----------------------------------------------

	void Buy(string product)
	{
		Tap(Window + "Window/Mid/ScrollView/" + product + "/ButtonBuy");
		StepUntil(() => GameObject.Find(Window + "Message") != null, 120);
	}

	[Fact]
	public void CrystalPurchaseIsRefusedByTheUnpaidBilling()
	{
		ToCrystalWindow("ButtonAge3");
		Assert.Equal(3, PlayerPrefs.GetInt("Shop.AgeAgreement"));
		Buy("crystal003");
		Assert.Equal("クリスタルの購入に失敗しました\nERROR : 3", Text(Window + "Message/LabelMessage"));
		Assert.Equal(5L, Crystals());
	}

	[Fact]
	public void PurchaseApprovedByTheTestsOwnCallAddsTheCrystals()
	{
		ToCrystalWindow("ButtonAge3");
		GoogleIAB.ApproveNextPurchaseForTest();
		Buy("crystal003");
		Assert.Equal("【所持クリスタル】\n5 → [E8FF00]20", Text(Window + "Message/LabelMessage"));
		Assert.Equal(20L, Crystals());
	}

	[Fact]
	public void PurchaseOverTheAgeBandsMonthlyLimitIsRefused()
	{
		// Under 16: up to 5,000 yen a month; the 100-crystal pack costs 10,000.
		ToCrystalWindow("ButtonAge1");
		Buy("crystal006");
		Assert.Equal("今月の購入制限を超えましたので、\nこれ以上、購入することはできません。", Text(Window + "Message/LabelMessage"));
		Assert.Equal(5L, Crystals());
	}

	// ---- items -------------------------------------------------------------------------------

	[Fact]
	public void ItemIsBoughtWithCrystalsAndRefusedWithoutThem()
	{
		PlayerAtHome();
		Tap("UI Root/GUIPanel/Footer/Panel/ButtonShop");
		SubScreenOpened("ShopMenu");
		Tap("ShopMenu/GUIPanel/PanelShop/ButtonExtension");
		Tap("ShopMenu/PanelExtension/ButtonYes");
		StepUntil(() => GameObject.Find("ShopMenu/PanelExtension/LabelMsg3") != null, 120);
		Assert.Equal("所持枠を拡張しました", Text("ShopMenu/PanelExtension/LabelMsg3"));
		Assert.Equal(105L, Count("SELECT unit_max FROM t_members"));
		Assert.Equal(4L, Crystals());
		Tap("ShopMenu/PanelExtension/ButtonOK");

		Execute("UPDATE t_member_crystals SET num = 0");
		Tap("ShopMenu/GUIPanel/PanelShop/ButtonGold");
		Assert.Null(GameObject.Find("ShopMenu/PanelGold"));
		Assert.Equal("クリスタル不足", Text(Window + "Message/LabelTitle"));
	}
}

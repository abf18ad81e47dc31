// The gacha and the shop, sub-screens of MainMenu reached by the footer's gacha and shop tabs.
// GachaMenu: the gacha panel (its draw buttons, point gauge and event banners), the draw's clips
// (GachaEffectManager's prefabs), the result panels, the popups and the gacha tutorial.
// ShopMenu: the shop's buttons and dialogs, the crystal window (ShopWindow, a prefab with its
// items, its help windows and the age window). The persistent "/GoogleIABEventListener" is not
// built here: ShopWindow makes it itself on its first start.
using UnityEngine;

public static partial class Scenes
{
	// ---- GachaMenu: MenusGachaManager, InterfaceMenusGacha, GachaEffectManager ----------------

	static void GachaMenu()
	{
		GameObject root = Obj("GachaMenu");
		root.AddComponent<SceneRoot>();
		root.AddComponent<UIRoot>().manualHeight = 960;
		GameObject contents = Obj("Contents", root);
		// ScrollManager reads the vertical drags of the gacha panel through it.
		Obj("InputManagerUpDown", root).AddComponent<InputManagerUpDown>();

		GameObject faceObject = Obj("InterfaceMenusGacha", contents);
		InterfaceMenusGacha face = faceObject.AddComponent<InterfaceMenusGacha>();
		GameObject managerObject = Obj("MenusGachaManager", contents);
		MenusGachaManager manager = managerObject.AddComponent<MenusGachaManager>();
		GameObject effectObject = Obj("EffectManager", contents);
		GachaEffectManager effect = effectObject.AddComponent<GachaEffectManager>();
		GameObject barObject = Obj("GachaPointBarManager", contents);
		GachaPointBarManager bar = barObject.AddComponent<GachaPointBarManager>();
		Set(face, "mGachaManager", managerObject);

		// The gacha panel: the draw buttons and the point gauge in its static view, the event
		// banners in a scroll view that a drag up or down moves with the panel.
		GameObject panelGacha = Obj("PanelGacha", contents);
		GameObject staticView = Obj("StaticView", panelGacha);
		string[,] draws = {
			{ "ButtonGachaNormal", "OnClickButtonGachaNormal" }, { "ButtonGachaNormal10", "OnClickButtonGachaNormal10" },
			{ "ButtonGachaMoney10", "OnClickButtonGachaNormaMoneyl10" }, { "ButtonGachaCrystal10", "OnClickButtonGachaNormalCrystal10" },
			{ "ButtonGachaPremium", "OnClickButtonGachaPremium" }, { "ButtonGachaPremium10", "OnClickButtonGachaPremium10" },
			{ "ButtonPointCharge", "OnClickButtonPointCharge" }, { "ButtonItemList", "OnClickGachaItemList" } };
		for (int i = 0; i < draws.GetLength(0); i++) {
			Button(draws[i, 0], staticView, faceObject, draws[i, 1]);
		}
		GameObject invite = Button("SpriteFriendInvite", staticView, faceObject, "onPressInvite");
		for (int n = 1; n <= 5; n++) {
			Set(bar, "mCardBar" + n, Sprite("CardBar" + n, staticView));
		}
		Set(bar, "mGachaPoint", Label("LabelGachaPoint", staticView));
		Set(bar, "mChargeTime", Label("LabelChargeTime", staticView));
		Set(bar, "mChargePoint", Label("LabelChargePoint", staticView));
		Set(bar, "mPrefabGachaPointChargeButton", Prefab(Obj("MaxButtonEffect")));
		Set(bar, "mPrefabChargeEffect", Prefab(Obj("ChargeEffect")));

		GameObject scroll = Obj("ScrollView", panelGacha);
		scroll.AddComponent<UIPanel>();
		scroll.AddComponent<UIScrollView>();
		// The banners' spring, which ScrollManager retargets.
		scroll.AddComponent<SpringPanel>().enabled = false;
		// Its Start makes the banners before BannerView's centres on one.
		ScrollManager banners = scroll.AddComponent<ScrollManager>();
		Obj("BannerView", scroll).AddComponent<UICenterOnChild>();
		GameObject banner = Sprite("Banner", null);
		Inactive("Indicator", banner);
		banner.AddComponent<UIButtonMessage>().functionName = "OnClickBanner";
		Set(banners, "target", faceObject);
		Set(banners, "mPrefabBanner", Prefab(banner));

		// The draw's clips: the first (a tween of a second) ends in endGachaStep1Animation, the card
		// of each unit waits for Next (or Back, which skips to the result).
		GameObject panelEffect = Obj("PanelEffect", contents);
		GameObject step1 = Obj("UnitGacha_Step1_GachaMain_Step1");
		Label("LabelComment", Sprite("UnitGacha_Step1_GachaMain_Step1_05", step1));
		step1.AddComponent<TweenAlpha>().onFinished.Add(new EventDelegate(effect, "endGachaStep1Animation"));
		GameObject step2 = Obj("UnitGacha_Step2_GachaMain_Step2");
		Sprite("UnitGacha_Step2_GachaMain_Step2_04", step2);
		Button("Back", step2, null, "Skip");
		Button("UnitGacha_Step2_GachaMain_Step2_08", step2, null, "OnClickNext");
		GameObject nameRare = Obj("UnitGacha_Step2_GachaMain_Step2_06", step2);
		Sprite("SpriteAttribute", nameRare);
		Label("LabelUnitName", nameRare);
		Stars(nameRare);
		Labels(Obj("UnitGacha_Step2_GachaMain_Step2_07", step2), "LabelLevel", "LabelCost", "LabelHp", "LabelLimitBreak", "LabelAtk", "LabelSkillName", "LabelSkillTurn", "LabelSkillExplain");
		Set(effect, "mPanelEffect", panelEffect);
		Set(effect, "mPrefabGachaStep1", Prefab(step1));
		Set(effect, "mPrefabGachaStep2", Prefab(step2));
		Set(effect, "mObjectGachaManager", managerObject);
		for (int rare = 3; rare <= 5; rare++) {
			Set(effect, "mPrefabRareText" + rare, Prefab(Obj("RareText" + rare)));
		}

		// One unit's result, and the list of a draw of several.
		GameObject result = Obj("PanelResult", contents);
		GameObject header = Obj("Header", result);
		Stars(header);
		Label("LabelUnitName", header);
		Sprite("SpriteAttribute", header);
		Labels(Obj("Footer", result), "LabelHp", "LabelCost", "LabelAtk", "LabelLevel", "LabelLimitBreak", "LabelSkillName", "LabelSkillTurn", "LabelSkillExplain");
		Sprite("UnitEdit_DetailUnit", result);
		Button("ButtonOK", result, faceObject, "OnClickResultOK");
		Button("ButtonTraining", result, faceObject, "OnClickResultTraining");
		GameObject resultList = Obj("PanelResultList", contents);
		GameObject resultScroll = Obj("ScrollView", resultList);
		resultScroll.AddComponent<UIPanel>();
		resultScroll.AddComponent<UIScrollView>();
		Button("ButtonBack", resultList, managerObject, "OnClickBack");
		Button("ButtonEdit", resultList, managerObject, "OnClickToEdit");
		Button("ButtonTraining", resultList, managerObject, "OnClickToTraining");
		GameObject frame = Obj("ResultUnit");
		Labels(frame, "LabelUnitName", "LabelUnitHP", "LabelUnitCost", "LabelUnitATK", "LabelUnitId");
		Stars(frame);
		Sprite("SpriteNEW", frame);
		Sprite("SpriteUnitFace", frame);
		Button("SpriteUnitInfoBg", frame, null, "OnClickResultUnit");

		// The popups: too few points or crystals, the confirmation, a full unit box.
		GameObject alert = Obj("PopUpAlert", contents);
		Button("ButtonClose", alert, faceObject, "OnClickPopUpAlertClose");
		GameObject confirm = Obj("PopUpConfirm", contents);
		Label("LabelText", confirm);
		Button("ButtonYes", confirm, faceObject, "OnClickPopUpConfirmYes");
		Button("ButtonNo", confirm, faceObject, "OnClickPopUpConfirmNo");
		GameObject error = Inactive("PopUpError", contents);
		string[,] errors = {
			{ "ButtonSell", "OnClickPopUpErrorSell" }, { "ButtonTraining", "OnClickPopUpErrorTraining" },
			{ "ButtonShop", "OnClickPopUpErrorShop" }, { "ButtonClose", "OnClickPopUpErrorClose" } };
		for (int i = 0; i < errors.GetLength(0); i++) {
			Button(errors[i, 0], error, faceObject, errors[i, 1]);
		}

		GameObject panelTutorial = Obj("PanelTutorial", contents);
		Set(Obj("PanelDetail", contents).AddComponent<Detail>(), "PanelUnitEquipDetail", UnitDetailPrefab());
		GameObject web = NewsView(contents);
		Set(face, "WebViewPrefab", web);

		Set(manager, "m_Tutorial", Tutorial(panelTutorial, "EndGachaTutorial", "Tutorial/Gacha"));
		Set(manager, "mObjectPopUpAlert", alert);
		Set(manager, "mObjectPopUpConfirm", confirm);
		Set(manager, "mObjectEffectManager", effectObject);
		Set(manager, "mPanelGacha", panelGacha);
		Set(manager, "mPanelEffect", panelEffect);
		Set(manager, "mPanelResult", result);
		Set(manager, "mPanelResultList", resultList);
		Set(manager, "mPanelTutorial", panelTutorial);
		Set(manager, "mGachaPointBarManager", barObject);
		Set(manager, "mPrefabResultUnit", Prefab(frame));
		Set(manager, "mObjectResultScrollView", resultScroll);
		Set(manager, "mPanelError", error);
		Set(manager, "SpriteFriendInvite", invite);
	}

	// A tutorial (the gacha's, the unit menu's, the quest's): the navigator's lines, a tap on the
	// background for the next; after the last the panel fades out (TweenColorAll) and its end
	// (TutorialManager's method end) records the tutorial. The lines' text file (text) is the game's
	// own, from Resources/ (five lines a step).
	static GameObject Tutorial(GameObject panel, string end, string text)
	{
		GameObject go = Inactive("Tutorial", panel);
		TutorialManager tutorial = go.AddComponent<TutorialManager>();
		Tween<TweenColorAll>(go).onFinished.Add(new EventDelegate(tutorial, end));
		Button("BG", go, go, "onPressBG");
		foreach (string navi in new string[] { "m_NaviBack", "m_NaviFront", "m_TutoNaviBack", "m_TutoNaviFront" }) {
			GameObject sprite = Sprite(navi.Substring(2), go);
			Tween<TweenAlpha>(sprite);
			Set(tutorial, navi, sprite);
		}
		GameObject balloon = Obj("Hukidashi", go);
		Tween<TweenScale>(balloon);
		Sprite("Sprite_Hukidashi", balloon);
		Label("Label_Serif", balloon).AddComponent<BalloonText>();
		Set(tutorial, "m_Hukidashi", balloon);
		Set(tutorial, "m_bSpeaker", new bool[] { false, true, true });
		Set(tutorial, "m_NaviPattern", new int[] { 1, 2, 2 });
		Set(tutorial, "m_TutoNaviPattern", new int[] { 1, 1, 3 });
		Set(tutorial, "textAsset", Resources.Load<TextAsset>(text));
		return go;
	}

	// The detail of a unit of the master (Detail.UnitMasterDetail): a panel that slides in, with a
	// close button that slides it out.
	static GameObject UnitDetailPrefab()
	{
		GameObject panel = DetailPanel<PanelUnitEquipDetailManager>("PanelUnitEquipDetail");
		GameObject detail = panel.transform.Find("PanelUnitEquipDetailManager").gameObject;
		GameObject footer = Obj("Footer", panel);
		GameObject unit = Obj("Unit", footer);
		Labels(unit, "LabelLevel", "LabelCost", "LabelHp", "LabelAtk", "LabelGenkaiToppa", "LabelSkillName", "LabelSkillExplain", "LabelSkillTurn", "LabelUnitExplain");
		Sprite("SpriteUnitExplainBK", unit);
		Button("ButtonViewExplain", unit, detail, "ShowUnitDetailExplain").AddComponent<UISprite>();
		Obj("Equip", footer);
		Inactive("Indicator", Sprite("UnitEdit_DetailUnit", panel));
		Button("ButtonClose", panel, detail, "MoveDetailLeft");
		return Prefab(panel);
	}

	// An in-game web view (WebView) for a campaign's page, with its close and event buttons.
	static GameObject NewsView(GameObject parent)
	{
		GameObject web = Obj("WebView", parent);
		web.AddComponent<UIPanel>();
		web.AddComponent<WebView>();
		Sprite("WebViewBG", web);
		GameObject under = Obj("Under", web);
		Button("ButtonClose1", under, web, "clickClose").AddComponent<UISprite>();
		Button("ButtonClose2", under, web, "clickClose").AddComponent<UISprite>();
		Button("ButtonToEvent", under, web, "clickToEvent").AddComponent<UISprite>();
		Obj("PanelWebView", Obj("Mid", web));
		return web;
	}

	// ---- ShopMenu: ShopMenu, ShopWindow and its prefabs ---------------------------------------

	static void ShopMenu()
	{
		StoreListing();
		GameObject root = Inactive("ShopMenu");
		root.AddComponent<SceneRoot>();
		root.AddComponent<UIRoot>().manualHeight = 960;
		ShopMenu shop = root.AddComponent<ShopMenu>();

		GameObject gui = Obj("GUIPanel", root);
		Label("Label", Obj("Titlebar", Obj("TopLeft", gui)));
		GameObject panelShop = Obj("PanelShop", gui);
		string[,] buttons = {
			{ "ButtonCrystal", "openShopWindow" }, { "ButtonRecovery", "openRecovery" }, { "ButtonExtension", "openExtension" },
			{ "ButtonGold", "openGold" }, { "ButtonReview", "openReview" }, { "ButtonOffer", "onPressOffer" }, { "ButtonBack", "onPressBack" } };
		for (int i = 0; i < buttons.GetLength(0); i++) {
			Button(buttons[i, 0], panelShop, root, buttons[i, 1]);
		}
		// The boost buttons call openBoost with their own name (the boost's id after "btnBoost").
		for (int n = 1; n <= 2; n++) {
			GameObject boost = Sprite("btnBoost" + n, panelShop);
			boost.AddComponent<BoxCollider>();
			Inactive("LabelTime", boost).AddComponent<UILabel>();
			string name = boost.name;
			boost.AddComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() => shop.openBoost(name)));
		}
		GameObject reward = Obj("PanelReward", gui);
		Sprite("SpriteReward", reward);
		Inactive("SpriteReview", reward).AddComponent<UISprite>();

		GameObject bg = Sprite("ShopMenuBg", root);
		Tween<TweenScale>(bg);
		GameObject character = Sprite("CharacterSprite", root);
		Tween<TweenPosition>(character);
		Tween<TweenAlpha>(character);
		GameObject fade = Obj("PanelFade", root);
		fade.AddComponent<UIPanel>();
		GameObject panelWindow = Obj("PanelWindow", root);

		// The item dialogs: Yes asks the server, No closes, OK closes the result.
		GameObject recovery = Dialog("PanelRecovery", root, "onPressRecoreryYes", "onPressRecoreryNo", "closeRecovery");
		GameObject extension = Dialog("PanelExtension", root, "onPressExtensionYes", "onPressExtensionNo", "closeExtension");
		GameObject gold = Dialog("PanelGold", root, "onPressGoldYes", "onPressGoldNo", "closeGold");
		Button("ButtonToGacha", gold, root, "onPressToGacha");
		Button("ButtonToTraining", gold, root, "onPressToTraining");
		GameObject boost1 = Dialog("PanelBoost", root, "onPressBoostYes", "onPressBoostNo", "closeBoost");
		GameObject review = Dialog("PanelReview", root, "onPressReviewYes", "onPressReviewNo", null);

		Set(shop, "prefabShopWindow", ShopWindowPrefab());
		Set(shop, "GUIPanel", gui);
		Set(shop, "panelShop", panelShop);
		Set(shop, "panelFade", fade);
		Set(shop, "panelWindow", panelWindow);
		Set(shop, "panelReward", reward);
		Set(shop, "panelRecovery", recovery);
		Set(shop, "panelExtension", extension);
		Set(shop, "panelGold", gold);
		Set(shop, "panelBoost1", boost1);
		Set(shop, "panelReview", review);
		Set(shop, "shopMenuBg", bg);
		Set(shop, "CharacterSprite", character);
		root.SetActive(true);
	}

	// A dialog that scales in (its first TweenScale) and out (its second), with its title and
	// message labels and its buttons (sprites: the code hides and shows them).
	static GameObject Dialog(string name, GameObject parent, string yes, string no, string ok)
	{
		GameObject go = Inactive(name, parent);
		Tween<TweenScale>(go);
		Tween<TweenScale>(go);
		Labels(go, "LabelTitle", "LabelMsg1", "LabelMsg2", "LabelMsg3", "LabelMsg4");
		Button("ButtonYes", go, parent, yes).AddComponent<UISprite>();
		Button("ButtonNo", go, parent, no).AddComponent<UISprite>();
		if (ok != null) {
			Button("ButtonOK", go, parent, ok).AddComponent<UISprite>();
		}
		return go;
	}

	// The crystal window: the products that the store lists for the ids of shop/product, each a
	// ShopItem with its buy button; the terms and payment help (help texts 1000 and 1001) in a
	// window of their own; the message dialog; the age window before the first purchase.
	static GameObject ShopWindowPrefab()
	{
		GameObject go = Inactive("ShopWindow");
		ShopWindow shop = go.AddComponent<ShopWindow>();
		GameObject window = Obj("Window", go);
		Tween<TweenScale>(window);
		Tween<TweenScale>(window);
		GameObject under = Obj("Under", window);
		Label("LabelAgreement", under);
		Label("LabelPayment", under);
		Button("ButtonAgreement", under, go, "OnPressAgreement");
		Button("ButtonPayment", under, go, "OnPressPayment");
		Button("ButtonClose", under, go, "OnPressClose");
		GameObject mid = Obj("Mid", window);
		Stretched("Mid", mid);
		Obj("ScrollView", mid).AddComponent<UIPanel>();
		GameObject scrollBar = Obj("ScrollBar", mid);
		scrollBar.AddComponent<UIScrollBar>();
		GameObject background = Obj("Background", scrollBar);
		Sprite("sc_base", background);
		Obj("sc_under", background);
		Sprite("Foreground", scrollBar);

		GameObject message = Inactive("Message", go);
		Tween<TweenScale>(message);
		Tween<TweenScale>(message);
		Labels(message, "LabelTitle", "LabelMessage");
		Button("ButtonOK", message, go, "closeMessage");
		GameObject fade = Inactive("Fade", go);
		fade.AddComponent<UIPanel>();

		GameObject item = Inactive("ShopItem");
		item.AddComponent<ShopItem>();
		Labels(item, "TextName", "TextPrice");
		Button("ButtonBuy", item, item, "OnPressBuyButton");

		GameObject agree = Inactive("ShopAgree");
		agree.AddComponent<ShopAgree>();
		Label("LabelTitle", Obj("Top", agree));
		Obj("Under", agree);
		GameObject agreeMid = Obj("Mid", agree);
		Stretched("Mid", agreeMid);
		GameObject agreeScroll = Obj("ScrollView", agreeMid);
		agreeScroll.AddComponent<UIPanel>();
		Label("LabelText", Obj("Panel", agreeScroll));
		Button("ButtonClose", agree, agree, "OnPressClose");

		Set(shop, "panelWindow", window);
		Set(shop, "panelMessage", message);
		Set(shop, "panelFade", fade);
		Set(shop, "prefabWindow", Prefab(agree));
		Set(shop, "prefabShopItem", Prefab(item));
		Set(shop, "prefabAgeVerify", AgeWindow());
		return Prefab(go);
	}

	// The store's listing of the game's crystal packs (what the store's console holds for the ids
	// that shop/product names), at the server stand-in's made-up price of 100 yen a crystal.
	static void StoreListing()
	{
		if (GoogleIAB.Products.Count > 0) return;
		string[,] packs = { { "crystal001", "1", "¥100" }, { "crystal002", "6", "¥600" }, { "crystal003", "15", "¥1,500" }, { "crystal006", "100", "¥10,000" } };
		for (int i = 0; i < packs.GetLength(0); i++) {
			GoogleIAB.Products.Add(new GoogleSkuInfo { productId = packs[i, 0], description = "クリスタル" + packs[i, 1] + "個", price = packs[i, 2] });
		}
	}

	// ---- what the gacha's and the shop's builders share ---------------------------------------

	static void Labels(GameObject parent, params string[] names)
	{
		foreach (string name in names) {
			Label(name, parent);
		}
	}

	// The six rarity stars that UnitUtil.SetUnitRare shows.
	static void Stars(GameObject parent)
	{
		for (int n = 1; n <= 6; n++) {
			Sprite("SpriteRare" + n, parent);
		}
	}

	// A window's middle sprite, stretched by the code to the screen's height: its atlas holds its
	// sprite's data (the borders that the code sets).
	static void Stretched(string name, GameObject parent)
	{
		GameObject atlas = Obj(parent.name + "Atlas");
		atlas.AddComponent<UIAtlas>().spriteList.Add(new UISpriteData { name = name });
		UISprite sprite = Sprite(name, parent).GetComponent<UISprite>();
		sprite.atlas = Prefab(atlas).GetComponent<UIAtlas>();
		sprite.spriteName = name;
	}
}

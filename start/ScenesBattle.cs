// The battle (the Dungeon scene, a top-level scene), and the home tutorial on HomeMenu. Dungeon
// drives the battle from "UI Root": Battle ("PanelBattle") brings in the units and enemies,
// PanelCard the cards, PanelGage the HP and the timer, CardResult the combo count of a turn,
// PanelMain the stage clear, the game over and the popups, PanelResult the result, and
// FirstTutorial (type 1; its clips in ScenesDungeon.cs) the guided first battle. The clips' end
// events (NGUI's animations here) come from the start's AnimationEnd after a set time:
// DungeonAnimation's animationFinished, AutoDelete's Delete for an effect that ends itself.
using UnityEngine;

public static partial class Scenes
{
	// ---- Dungeon -------------------------------------------------------------------------------

	static void Dungeon()
	{
		GameObject loader = SceneLoaderObject();
		GameObject root = UIRootObject();
		global::Dungeon dungeon = root.AddComponent<global::Dungeon>();
		// The interface's camera, through which NGUI sends the touches (a dragged card reads it).
		// The root scales nothing here, so one unit is one pixel: half the screen's height.
		GameObject cam = Obj("Camera", root);
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = Screen.height / 2f;
		cam.AddComponent<UICamera>();

		GameObject fade = Obj("PanelFade", root);
		GameObject fadeCard = Panel("_CardLayer", fade);
		GameObject fadeBattle = Panel("_BattleLayer", fade);
		GameObject fadeTop = Panel("_TopLayer", fade);

		GameObject main = Obj("PanelMain", root);
		PanelMain panMain = main.AddComponent<PanelMain>();
		GameObject popups = Obj("PanelPopup", root);
		GameObject cardResult = Obj("CardResult", root);
		GameObject result = Obj("PanelResult", root);

		BattleScene(main, fadeCard);
		GameObject fieldCard = CardScene(main);
		GameObject shuffle = ShuffleScene(main);
		GageScene(main);
		MainScene(panMain, popups, fieldCard, shuffle);
		BattleMenu(panMain, popups);
		Set(panMain, "cardResult", cardResult);
		Set(panMain, "fadeCard", fadeCard);
		Set(panMain, "fadeBattle", fadeBattle);
		Set(panMain, "fadeTop", fadeTop);
		QuestBattleWindows(main);
		CardResultScene(cardResult);
		ResultScene(result, main, cardResult, fadeTop);

		FirstTutorialObject(root);

		Set(dungeon, "sceneLoader", loader);
		Set(dungeon, "panelMain", main);
		Set(dungeon, "cardResult", cardResult);
		Set(dungeon, "panelResult", result);
		Set(dungeon, "fadeCard", fadeCard);
	}

	// The battle field: the background, the units and enemies with their shadows and gauges, the
	// skill effects, the numbers, the cut-ins and the turn's banner.
	static void BattleScene(GameObject main, GameObject fadeCard)
	{
		GameObject field = Obj("PanelBattle", main);
		Battle battle = field.AddComponent<Battle>();
		GameObject banner = Obj("LabelBattle", field);
		Label("Text", banner);
		Tween<TweenAlpha>(banner);
		Tween<TweenPosition>(banner);
		Obj("BossAlert", field);
		GameObject units = Obj("Units", field);
		Obj("Shadow", units);
		GameObject enemies = Obj("Enemies", field);
		Tween<TweenAlpha>(Panel("Shadow", enemies));
		Tween<TweenAlpha>(Panel("Gage", enemies));
		Obj("SkillCutin", field);
		GameObject leaderSkill = Obj("LeaderSkillLayer", field);

		// The skill effects (one a row of BattleEffect's table, each ending itself).
		GameObject effects = Obj("BattleEffect", field);
		GameObject[] skills = new GameObject[56];
		for (int i = 0; i < skills.Length; i++) {
			skills[i] = Effect("SkillEffect" + i, 0.5f);
		}
		BattleEffect battleEffect = effects.AddComponent<BattleEffect>();
		Set(battleEffect, "skillList", skills);
		// The damage cut's shields (one, or two: HP and attack), each with its rate; the first
		// shield's end takes the effect away.
		GameObject[] shields = new GameObject[2];
		for (int i = 0; i < shields.Length; i++) {
			shields[i] = Obj("DamageCut" + i);
			for (int n = 1; n <= i + 1; n++) {
				string name = string.Format("Effect_Cutskill_0{0}_sheld0{1}", i + 1, n);
				Obj(name + "_pt01", shields[i]).AddComponent<ParticleSystem>();
				GameObject rate = Label(name + "_n", shields[i]);
				if (n == 1) {
					DungeonClip(rate, 0.5f);
				}
			}
			Prefab(shields[i]);
		}
		Set(battleEffect, "damageCut", shields);

		// The damage and heal numbers; a strong hit shakes the enemies.
		GameObject numbers = Obj("BattleNumber", field);
		BattleNumber battleNumber = numbers.AddComponent<BattleNumber>();
		GameObject[] number = new GameObject[6];
		for (int i = 0; i < number.Length; i++) {
			number[i] = Obj("Number" + i);
			GameObject digits = i == 4 || i == 3 ? number[i] : Obj("Damage", number[i]);
			digits.AddComponent<NumberEffect>();
			for (int d = 0; d <= 9; d++) {
				Sprite(d.ToString(), digits);
			}
			number[i].AddComponent<AutoDelete>();
			ClipEnd(number[i], "Delete", 0.5f);
			Prefab(number[i]);
		}
		Set(battleNumber, "prefabNumber", number);
		Set(battleNumber, "trnsVibration", new Transform[] { enemies.transform });

		// The best damage of the turn, in digit sprites.
		GameObject maxDamage = Obj("MaxDamage", field);
		GameObject digit = Obj("number", maxDamage);
		for (int d = 0; d <= 8; d++) {
			Sprite(d.ToString(), digit);
		}

		// The background: three pieces; the first two scroll to the next round.
		GameObject bg = Obj("PanelBg", main);
		GameObject bg0 = Sprite("ccBg0", bg);
		TweenPosition scroll = Tween<TweenPosition>(bg0);
		scroll.from = Vector3.zero;
		scroll.to = new Vector3(-640f, 0f, 0f);
		GameObject bg1 = Sprite("ccBg1", bg);
		Sprite("ccBg2", bg);

		GameObject window = Obj("SkillWindow", main);
		Obj("Icons", window);
		Obj("LeaderSkill", window);

		// The cut-ins of a unit's skill: the intro's end starts the main one, the end's its fade.
		GameObject intro = SkillCutin("Intro");
		DungeonClip(intro.transform.Find("Cutin_Cutin_Skill_Intro/Cutin_Cutin_Skill_Intro_02").gameObject, 0.3f);
		GameObject cutinMain = SkillCutin("Main");
		GameObject end = SkillCutin("End");
		DungeonClip(end.transform.Find("Cutin_Cutin_Skill_End/Cutin_Cutin_Skill_End_02").gameObject, 0.3f);
		Sprite("Cutin_Cutin_Skill_End_01", end.transform.Find("Cutin_Cutin_Skill_End").gameObject);

		// The leader and friend skills: a mark that stays, and its close that ends itself.
		GameObject[] leader = new GameObject[6];
		for (int i = 0; i < leader.Length; i += 2) {
			leader[i] = Prefab(Obj("LeaderSkillOn" + i));
			leader[i + 1] = Effect("LeaderSkillOff" + i, 0.3f);
		}

		GameObject overKill = Obj("OverKill");
		DungeonClip(overKill, 0.5f);

		GameObject heal = Obj("Heal");
		heal.AddComponent<Heal>();
		Tween<TweenScale>(Obj("RecoveryIcon", heal));
		Set(heal.GetComponent<Heal>(), "effectList", new GameObject[] { Effect("HealEffect", 0.5f), Effect("RecoverIcon", 0.3f) });

		Set(battle, "animBossAlert", Prefab(Obj("BossAlertClip")));
		Set(battle, "prefabSkillIcon", SkillIconPrefab());
		Set(battle, "prefabUnit", UnitPrefab());
		Set(battle, "prefabHeal", Prefab(heal));
		Set(battle, "effectHeal", new GameObject[0]);
		Set(battle, "prefabDrain", Prefab(Obj("Drain")));
		Set(battle, "prefabEnemy", EnemyPrefab());
		Set(battle, "prefabCutinEffect", new GameObject[] { Prefab(intro), Prefab(cutinMain), Prefab(end) });
		Set(battle, "prefabOverKill", Prefab(overKill));
		Set(battle, "prefabLeaderSkill", leader);
		Set(battle, "panelBg", new Transform[] { bg0.transform, bg1.transform });
		Set(battle, "panMaxDamage", maxDamage);
		Set(battle, "fadeCard", fadeCard);
		// The gorgeous event's mission (its request 7), shown as the members' window closes.
		GameObject mission = ScalePopup("PopupMission", main, "LabelTitle", "LabelMsg1", "LabelMsg2", "LabelMsg3");
		Button("ButtonClose", mission, main, "OnPressMissionClose");
		Set(battle, "popupMission", mission);
		Set(battle, "panelLeaderSkill", leaderSkill);
	}

	static GameObject SkillCutin(string name)
	{
		GameObject go = Obj("Cutin" + name);
		GameObject clip = Obj("Cutin_Cutin_Skill_" + name, go);
		Sprite("Cutin_Cutin_Skill_" + name + "_02", clip);
		Label("Cutin_Cutin_Skill_" + name + "_04", clip);
		return go;
	}

	// A unit: its clips (named "Unit" when played), its effects and its shadow.
	static GameObject UnitPrefab()
	{
		GameObject unit = Obj("Unit");
		unit.AddComponent<UIPanel>();
		Unit component = unit.AddComponent<Unit>();
		// ATTACK, ATTACK_END, DAMAGE, SKILL_START, SKILL_ATTACK, SKILL_END, INTRO, WAIT1, WAIT2
		float[] lengths = { 0.3f, 0.2f, 0.2f, 0.3f, 0.3f, 0.3f, 0.5f, 1f, 1f };
		GameObject[] clips = new GameObject[lengths.Length];
		for (int i = 0; i < clips.Length; i++) {
			clips[i] = Obj("UnitClip" + i);
			clips[i].AddComponent<UISprite>();
			DungeonClip(clips[i], lengths[i]);
			Prefab(clips[i]);
		}
		Set(component, "animList", clips);
		Set(component, "effectList", new GameObject[] { Effect("UnitAttack", 0.2f), Effect("UnitDamage", 0.2f), Effect("UnitSkill", 0.3f) });
		Set(component, "prefabShadow", Prefab(Sprite("UnitShadow", null)));
		return Prefab(unit);
	}

	// An enemy: its clips (named "Enemy" when played; the boss's death and the treasure box end
	// one level below), its effects, its HP gauges and its shadow.
	static GameObject EnemyPrefab()
	{
		GameObject enemy = Obj("Enemy");
		enemy.AddComponent<UIPanel>();
		enemy.AddComponent<BoxCollider>();
		Enemy component = enemy.AddComponent<Enemy>();
		Panel("Effect", enemy);
		// INTRO, ATTACK, ATTACK_END, DAMAGE, DEAD, BOSS_DEAD, SKILL_STOP, BOX, LOOP1-5, SKILL_ATTACK
		GameObject[] clips = new GameObject[14];
		for (int i = 0; i < clips.Length; i++) {
			clips[i] = Obj("EnemyClip" + i);
			clips[i].AddComponent<UISprite>();
			if (i == 5 || i == 7) {
				DungeonClip(Sprite(i == 5 ? "Enemy_Enemy_Boss_Dead_01" : "Box_Box_Intro_01", clips[i]), 0.5f);
			} else {
				DungeonClip(clips[i], i >= 8 && i <= 12 ? 1f : 0.3f);
			}
			Prefab(clips[i]);
		}
		Set(component, "animList", clips);
		// DAMAGE_FIRE-WIND, COIN end themselves; TARGET stays; SEALD_INTRO, ATTACK, OUTRO
		GameObject[] effects = new GameObject[9];
		for (int i = 0; i < effects.Length; i++) {
			effects[i] = i <= 4 ? Effect("EnemyEffect" + i, 0.3f) : Prefab(Obj("EnemyEffect" + i));
		}
		Set(component, "effectList", effects);
		GameObject[] gauges = new GameObject[2];
		for (int i = 0; i < gauges.Length; i++) {
			gauges[i] = Obj("EnemyGage" + i);
			GameObject bar = Obj("Gage", gauges[i]);
			Sprite("ccHp", bar);
			Sprite("ccHpB", bar);
			Sprite("SpriteM", gauges[i]);
			Prefab(gauges[i]);
		}
		Set(component, "prefabGage", gauges);
		GameObject shadow = Sprite("EnemyShadow", null);
		Tween<TweenAlpha>(shadow);
		Set(component, "prefabShadow", Prefab(shadow));
		return Prefab(enemy);
	}

	// A unit's icon in the skill window: its face, its skill gauge and the skill's popup.
	static GameObject SkillIconPrefab()
	{
		GameObject icon = Obj("SkillIcon");
		icon.AddComponent<BoxCollider>();
		SkillIcon component = icon.AddComponent<SkillIcon>();
		foreach (string name in new string[] { "SpriteFace", "GageBar2", "GageMax", "SpriteMask", "CursorUp", "CursorDown" }) {
			Sprite(name, icon);
		}
		Sprite("GageBar1", icon).AddComponent<Animator>();
		Sprite("GageBase", icon).AddComponent<Animator>();
		Label("LabelBonus", icon);
		GameObject popup = Label("SkillPopup", null);
		popup.AddComponent<SkillPopup>();
		Tween<TweenPosition>(popup);
		Tween<TweenAlpha>(popup);
		Tween<TweenAlpha>(popup);
		Set(component, "prefabIconEffect", Prefab(Obj("IconEffect")));
		Set(component, "prefabSkillPopup", Prefab(popup));
		Set(component, "sealedObject", Obj("Sealed", icon));
		Set(component, "atlasCommon", Obj("AtlasCommon", icon).AddComponent<UIAtlas>());
		return Prefab(icon);
	}

	// The cards: the two field cards, the hand, the combo count, the joker chain, the guide and
	// the auto button.
	static GameObject CardScene(GameObject main)
	{
		GameObject cards = Obj("PanelCard", main);
		PanelCard panCard = cards.AddComponent<PanelCard>();
		GameObject field = Obj("ccFieldCard", cards);
		Sprite("SpriteCard", Obj("0", field));
		Sprite("SpriteCard", Obj("1", field));
		Sprite("ccSkillIcon", field);
		Sprite("ccSkillText", field);
		GameObject auto = Obj("ccAuto", field);
		GameObject autoButton = Button("btnAuto", auto, cards, "OnPressAutoButton");
		autoButton.AddComponent<UISprite>();
		autoButton.AddComponent<BoxCollider>();
		Sprite("spTimer", auto);
		GameObject hand = Obj("ccMyCard", cards);
		GameObject maxCombo = Obj("ccMaxCombo", cards);
		maxCombo.AddComponent<UIPanel>();
		Tween<TweenAlpha>(maxCombo);
		GameObject grade = Sprite("SpriteGrade", maxCombo);
		Tween<TweenScale>(grade);
		Tween<TweenAlpha>(grade);
		GameObject comboNumber = Obj("Number", maxCombo);
		Tween<TweenPosition>(comboNumber);
		Digits(comboNumber);
		GameObject ultimate = Obj("ccUltimate", cards);
		GameObject seal = Obj("ccSealed", cards);
		GameObject combo = Obj("ccCombo", cards);
		Obj("ccEffect0", combo);
		Obj("ccEffect1", combo);

		GameObject guide = Obj("CardGuide", cards);
		for (int i = 0; i < 5; i++) {
			Sprite("cursor-" + i, guide);
		}
		guide.AddComponent<CardGuide>();

		// A card of the hand: named by its place (0-4) when dealt.
		GameObject card = Obj("MyCard");
		card.AddComponent<BoxCollider>();
		Sprite("SpriteCard", card);
		Sprite("SpriteOverlap", card);
		Set(card.AddComponent<MyCard>(), "animFire", Effect("CardFire", 0.3f));
		// The combo count floats up; its end shows the turn's best combo.
		GameObject comboPop = Obj("Combo");
		comboPop.AddComponent<Combo>();
		comboPop.AddComponent<TweenPosition>();
		ClipEnd(comboPop, "comboFinished", 0.5f);
		Digits(comboPop);
		// A card of the joker chain, flying into the field.
		GameObject chain = Obj("Ultimate");
		chain.AddComponent<Ultimate>();
		Sprite("Sprite", chain);
		// The joker's cut-in; its end starts the chain.
		GameObject joker = Sprite("UltimateJokerClip", null);
		DungeonClip(joker, 0.5f);
		// A refused card's mark, ended one level below.
		GameObject bad = Obj("BadClip");
		GameObject badEnd = Obj("Cardon_Effect_bad_02", bad);
		DungeonClip(badEnd, 0.3f);

		Set(panCard, "ujAtlas", new UIAtlas[] { Obj("AtlasJoker", cards).AddComponent<UIAtlas>(), Obj("AtlasJokerEvent", cards).AddComponent<UIAtlas>() });
		Set(panCard, "animBad", Prefab(bad));
		Set(panCard, "animCardOn", new GameObject[] { Effect("CardOnLeft", 0.3f), Effect("CardOnRight", 0.3f), Effect("CardIn", 0.3f) });
		Set(panCard, "animUlitimate", Prefab(joker));
		Set(panCard, "animFire", Effect("JokerFire", 0.3f));
		Set(panCard, "efctShuffle", Effect("Shuffle", 0.3f));
		Set(panCard, "ccFieldCard", field);
		Set(panCard, "ccMyCard", hand);
		Set(panCard, "ccMaxCombo", maxCombo);
		Set(panCard, "ccUltimate", ultimate);
		Set(panCard, "ccSealed", seal);
		Set(panCard, "prefabMyCard", Prefab(card));
		Set(panCard, "prefabCombo", Prefab(comboPop));
		Set(panCard, "prefabUltimate", Prefab(chain));
		return field;
	}

	// The shuffle button (the card guide pulses it) and the quest battle's log buttons.
	static GameObject ShuffleScene(GameObject main)
	{
		GameObject shuffle = Obj("PanelShuffle", main);
		GameObject shuffleButton = Button("ccShuffleButton", Obj("Button", shuffle), GameObject.Find("PanelCard"), "OnPressButtonShuffle");
		shuffleButton.AddComponent<UISprite>();
		shuffleButton.AddComponent<BoxCollider>();
		Tween<TweenScale>(shuffleButton);
		Set(GameObject.Find("CardGuide").GetComponent<CardGuide>(), "btnShuffle", shuffleButton);
		return shuffle;
	}

	// The party's HP and the turn's timer.
	static void GageScene(GameObject main)
	{
		GameObject gage = Obj("PanelGage", main);
		PanelGage panGage = gage.AddComponent<PanelGage>();
		GameObject hp = Obj("Hp", gage);
		Label("ccHpNum", hp);
		GameObject timer = Obj("Timer", gage);
		Set(panGage, "hpGage", new GameObject[] { Sprite("ccHp1", hp), Sprite("ccHp2", hp) });
		Set(panGage, "tmGage", new GameObject[] { Sprite("ccTime1", timer), Sprite("ccTime2", timer), Sprite("ccTime3", timer) });
		Set(panGage, "timeEffect", Obj("TimeEffect", timer));
	}

	// The top menu's counters, the stage clear and game over clips and PanelMain's popups.
	static void MainScene(PanelMain panMain, GameObject popups, GameObject fieldCard, GameObject shuffle)
	{
		GameObject main = panMain.gameObject;
		GameObject top = Obj("Panel", Obj("AnchorTop", main));
		foreach (string name in new string[] { "LabelBox", "LabelCoin", "LabelTime" }) {
			Label(name, top);
		}
		foreach (string name in new string[] { "SpriteBox", "SpriteCoin", "SpriteTime", "ccSkillIcon", "ccSkillText" }) {
			Sprite(name, top);
		}

		// The stage clear's clip ends in the tips; the game over's in the offer to continue.
		GameObject clear = Obj("StageClear");
		DungeonClip(Obj("StageClear_Stage_Clear_01", clear), 1f);
		GameObject gameOver = Obj("GameOver");
		DungeonClip(gameOver, 1f);

		GameObject detail = Obj("PanelDetail", popups);
		detail.AddComponent<Detail>();
		// The skill's detail, opened from a unit's icon.
		GameObject skill = Inactive("PanelSkillDetail", popups);
		foreach (string name in new string[] { "LabelQuestion", "LabelTurn", "LabelUnitName", "LabelSkillName", "LabelAtTurn", "LabelDescription", "LeaderSkill", "LeaderSkillName", "LeaderSkillDescription" }) {
			Label(name, skill);
		}
		foreach (string name in new string[] { "ButtonBack", "ButtonYes", "ButtonNo" }) {
			GameObject button = Obj(name, skill);
			button.AddComponent<UIEventTrigger>();
			button.AddComponent<BoxCollider>();
		}
		Sprite("SpriteFace", skill);
		Sprite("SpriteEquip", skill);
		Obj("BG1", skill);
		Obj("BG2", skill);

		// The stage clear's tips; OK goes on to the result.
		GameObject tips = ScalePopup("PopupTips", popups, "LabelTitle", "LabelMessage");
		Button("ButtonOK", tips, main, "OnPressTipsReturn").AddComponent<BoxCollider>();
		// After a defeat: continue with a crystal, or give up (the surrender's question).
		GameObject continuePopup = ScalePopup("PopupContinue", popups, "LabelTitle", "LabelMsg1", "LabelMsg2", "LabelCrystal");
		Button("ButtonYes", continuePopup, main, "OnPressContinueYes");
		Button("ButtonNo", continuePopup, main, "OnPressContinueNo");
		GameObject surrender = ScalePopup("PopupSurrender", popups, "LabelTitle", "LabelMsg", "LabelExp", "LabelCoin");
		Obj("ButtonYes", surrender).AddComponent<UIEventTrigger>();
		Obj("ButtonNo", surrender).AddComponent<UIEventTrigger>();
		GameObject items = Obj("Items", surrender);
		for (int i = 1; i <= 10; i++) {
			Sprite(i.ToString(), items).AddComponent<GetItems>();
		}
		// A message: its buttons all close it.
		GameObject message = ScalePopup("PopupMessage", popups, "LabelTitle", "LabelMessage");
		foreach (string name in new string[] { "OK", "OK2", "Return", "Yes", "No", "Retry" }) {
			Button("Button" + name, message, main, "OnPressMessage" + name);
		}
		GameObject crystal = ScalePopup("PopupCrystal", popups, "LabelTitle", "LabelMsg1", "LabelMsg2");
		Button("ButtonOK", crystal, main, "OnPressCrystalOK");
		// The attribute chart, opened from the top menu over the paused battle; its back stays hidden.
		Button("ButtonAttribute", top, main, "openAttributeWindow");
		GameObject attribute = ScalePopup("PopupAttribute", popups);
		Obj("ButtonBack", attribute);
		Button("ButtonClose", attribute, main, "closeAttributeWindow");

		// The crystal shop, made in the shop's popup when the battle starts (not in the tutorial).
		GameObject shopWindow = Obj("ShopWindow");
		Set(shopWindow.AddComponent<ShopWindow>(), "panelWindow", Obj("PanelWindow", shopWindow));

		Set(panMain, "panelTopMenu", top);
		Set(panMain, "panelShuffle", shuffle);
		Set(panMain, "panelFieldCard", fieldCard);
		Set(panMain, "panelDetail", detail);
		Set(panMain, "animStageClear", Prefab(clear));
		Set(panMain, "animGameOver", Prefab(gameOver));
		Set(panMain, "prefabShopWindow", Prefab(shopWindow));
		// menu, attribute, get item, option, surrender, skill detail, message, continue, crystal,
		// tips, and the quest battle's game over, complete and time over, and the shop.
		GameObject[] quest = QuestBattlePopups(popups, main);
		Set(panMain, "popupPanelList", new GameObject[] {
			Obj("PopupMenu", popups), attribute, Obj("PopupGetItem", popups), Obj("PopupOption", popups),
			surrender, skill, message, continuePopup, crystal, tips,
			quest[0], quest[1], quest[2], Obj("PopupShopWindow", popups) });
		Set(GameObject.Find("PanelBattle").GetComponent<Battle>(), "popupDetail", detail);
	}

	// A popup that scales in (its first TweenScale) and out (its second), with its labels.
	static GameObject ScalePopup(string name, GameObject parent, params string[] labels)
	{
		GameObject popup = Popup(name, parent, labels);
		Tween<TweenScale>(popup);
		Tween<TweenScale>(popup);
		return popup;
	}

	// The turn's combo count: a row a kind of card with its cards, its count and its effects.
	static void CardResultScene(GameObject cardResult)
	{
		CardResult component = cardResult.AddComponent<CardResult>();
		GameObject max = Obj("MaxCombo", cardResult);
		max.AddComponent<UIPanel>();
		Tween<TweenPosition>(max);
		Tween<TweenAlpha>(max);
		Digits(max);
		max.SetActive(false);

		GameObject row = Obj("ResultRow");
		Obj("ccCard", row);
		GameObject icon = Sprite("ccIcon", row);
		Tween<TweenScale>(icon);
		Tween<TweenAlpha>(icon);
		GameObject count = Obj("ccCount", row);
		Tween<TweenPosition>(count);
		Digits(count);
		Sprite("ccSpriteX", row);
		Obj("Effect", row);
		GameObject card = Sprite("ResultCard", null);
		card.AddComponent<ResultCard>();
		Tween<TweenAlpha>(card);
		Tween<TweenScale>(card);

		Set(component, "prefabResult", Prefab(row));
		Set(component, "prefabCard", Prefab(card));
		Set(component, "effectImpact", Effects("Impact", 5, 0.3f));
		Set(component, "effectTo", Effects("To", 4, 0.3f));
		Set(component, "effectFrom", Effects("From", 5, 0.3f));
	}

	// The result: the gains counted up, the level and rank popups, the boxes opened, the partner
	// and the message to companions, then the buttons back to MainMenu.
	static void ResultScene(GameObject result, GameObject main, GameObject cardResult, GameObject fadeTop)
	{
		PanelResult component = result.AddComponent<PanelResult>();
		GameObject panelBase = Obj("PanelBase", result);
		GameObject clear = Obj("PanelClear", result);
		Sprite("SpriteClear", clear);
		foreach (string name in new string[] { "GageLevel", "GageRank" }) {
			GameObject gage = Obj(name, clear);
			Label("Title", gage);
			Label("Value", gage);
			Sprite("SpriteG", Obj("Gage", gage));
		}
		foreach (string name in new string[] { "Coin", "Gacha", "Mana" }) {
			GameObject counter = Obj(name, clear);
			Label("Title", counter);
			Label("Value", counter);
		}
		Sprite("Sprite", clear.transform.Find("Mana").gameObject);
		GameObject window = Obj("ResultWindow", result);
		Label("StageName", window);
		foreach (string name in new string[] { "Exp", "Fame", "Coin", "Gold", "Gacha" }) {
			Tween<TweenColor>(Label("Title" + name, window));
			Tween<TweenColor>(Label("cc" + name, window));
		}
		Obj("Box", window);
		Obj("Effect", window);
		Button("ButtonClose", window, result, "onClick_ButtonClose");
		Button("ButtonUnits", window, result, "onClick_ButtonUnits").AddComponent<UISprite>();
		Button("ButtonSelect", window, result, "onClick_ButtonSelect").AddComponent<UISprite>();
		GameObject effect = Obj("ResultEffect", result);

		Set(component, "fadeTop", fadeTop);
		Set(component, "panelMain", main);
		Set(component, "cardResult", cardResult);
		Set(component, "panelBattle", GameObject.Find("PanelBattle"));
		Set(component, "panelCard", GameObject.Find("PanelCard"));
		Set(component, "itemAtlas", Obj("ItemAtlas", result).AddComponent<UIAtlas>().gameObject);
		Set(component, "panelBase", panelBase);
		Set(component, "panelClear", clear);
		Set(component, "resultEffect", effect);
		Set(component, "resultWindow", window);
		Set(component, "prefabQuestClear", QuestClear());
		Set(component, "prefabQuestFaile", Prefab(QuestFailure()));
		Set(component, "prefabMessage", ResultMessage(result));
		Set(component, "animList", ResultClips());
		Set(component, "effectList", Effects("ResultEffect", 5, 0.3f));
	}

	// The result's clips, by PanelResult's eANIM. A clip that hands on ends in PanelResult's next
	// step (DungeonAnimation, by the names it knows).
	static GameObject[] ResultClips()
	{
		GameObject[] clips = new GameObject[19];
		// BOX_INTRO, BOX_LOOP: a box in the window's row.
		clips[0] = Sprite("BoxIntro", null);
		clips[0].AddComponent<Animator>();
		clips[1] = Sprite("BoxLoop", null);
		// BOX_OPEN_INTRO, BOX_OPEN: the box opens.
		clips[2] = Obj("BoxOpenIntro");
		Sprite("DungeonResult_Box_Box_Open_Intro_01_1", clips[2]);
		DungeonClip(Sprite("DungeonResult_Box_Box_Open_Intro_01_2", clips[2]), 0.3f);
		clips[3] = Obj("BoxOpen");
		foreach (string name in new string[] { "DungeonResult_Box_Box_Open_01", "DungeonResult_Box_Box_Open_pt01", "DungeonResult_Box_Box_Open_pt02" }) {
			Sprite(name, clips[3]);
		}
		DungeonClip(Obj("DungeonResult_Box_Box_Open_02", clips[3]), 0.3f);
		// CLEAR_INTRO, CLEAR_END: the dungeon cleared.
		for (int i = 4; i <= 5; i++) {
			clips[i] = Obj("AllClear" + i);
			DungeonClip(Label("LabelMessage", Obj("AllClearLayer", clips[i])).transform.parent.gameObject, 0.5f);
			string part = i == 4 ? "Intro" : "End";
			Sprite("DungeonResult_DungeonAllClearLayer_Allclear_" + part + "_02", clips[i]);
			Sprite("DungeonResult_DungeonAllClearLayer_Allclear_" + part + "_03", clips[i]);
		}
		// ITEM_GET, EQUIP_NORMAL, EQUIP_9000, UNIT_NORMAL, UNIT_9000: what a box held.
		clips[6] = Obj("ItemGet");
		ResultPanel(clips[6], "DungeonResult_ItemGet_02", "LabelName");
		Sprite("DungeonResult_ItemGet_03", clips[6]);
		for (int i = 7; i <= 8; i++) {
			clips[i] = Obj("EquipGet" + i);
			ResultPanel(clips[i], "DungeonResult_Equip_02", "LabelName", "LabelRare", "LabelStar");
			GameObject info = Obj("Panel", Obj("DungeonResult_Equip_05", clips[i]));
			foreach (string name in new string[] { "LabelInfo", "LabelCost", "LabelGenkai", "LabelLevel", "LabelSkill" }) {
				Label(name, info);
			}
			Sprite("DungeonResult_Equip_03", clips[i]);
		}
		for (int i = 9; i <= 10; i++) {
			clips[i] = Obj("UnitGet" + i);
			GameObject panel = ResultPanel(clips[i], "DungeonResult_Unit_00", "LabelName", "LabelRare", "LabelStar");
			Sprite("DungeonResult_Unit_05", panel);
			Sprite("DungeonResult_Unit_02", clips[i]);
			Label("LabelInfo", Obj("Panel", Obj("DungeonResult_Unit_06", clips[i])));
			GameObject status = Obj("Panel", Obj("DungeonResult_Unit_06_Normal", clips[i]));
			foreach (string name in new string[] { "LabelAtk", "LabelCost", "LabelGenkai", "LabelHp", "LabelLevel", "LabelSkill" }) {
				Label(name, status);
			}
		}
		// LVUP_INTRO, LVUP_END, RANKUP_INTRO, RANKUP_END: the level and the rank up, with the tips
		// on the auto battle once the player reaches level 3 (the level's end shows the one of the
		// two that the code turns on).
		string[] layers = { "LvupLayer", "LvupLayer", "RankupLayer", "RankupLayer" };
		string[][] texts = {
			new string[] { "TitleCost", "TitleLV", "TitleExp", "LabelCost", "LabelLV", "LabelExp" },
			new string[] { "TitleRank", "TitleAct", "LabelRank", "LabelAct", "LabelMsg1", "LabelMsg2" } };
		for (int i = 11; i <= 14; i++) {
			clips[i] = Obj("Popup" + i);
			GameObject layer = i == 12 ? Inactive(layers[i - 11], clips[i]) : Obj(layers[i - 11], clips[i]);
			foreach (string name in texts[(i - 11) / 2]) {
				Label(name, layer);
			}
			DungeonClip(layer, 0.5f);
			if (i <= 12) {
				GameObject tips = Inactive("TipsLayer", clips[i]);
				foreach (string name in new string[] { "LabelTitle", "LabelMsg1", "LabelMsg2" }) {
					Label(name, tips);
				}
				DungeonClip(tips, 0.5f);
			}
		}
		// PARTNER_INTRO, PARTNER_END: the companion who isn't a friend yet.
		for (int i = 15; i <= 16; i++) {
			clips[i] = Obj("Partner" + i);
			Sprite("Sprite", Obj(i == 15 ? "DungeonResult_PartnerLayer_Partner_Intro_02" : "DungeonResult_PartnerLayer_Partner_End_02", clips[i]));
			GameObject layer = Obj("PartnerLayer", clips[i]);
			DungeonClip(layer, 0.5f);
			Label("LabelTitle", layer);
			GameObject buttons = Obj("PanelButton", layer);
			GameObject partner = Obj("PanelPartner", layer);
			foreach (string name in new string[] { "SpriteYes", "SpriteNo", "SpriteOK" }) {
				Obj(name, buttons).AddComponent<UIEventTrigger>();
			}
			foreach (string name in new string[] { "SpriteFace", "SpriteEquip" }) {
				Sprite(name, partner).AddComponent<UIEventTrigger>();
			}
			foreach (string name in new string[] { "NameMember", "ValueHP", "ValueATK" }) {
				Label(name, partner);
			}
			GameObject messages = Obj("PanelMessage", layer);
			for (int m = 0; m <= 4; m++) {
				Label("FriendMsg" + m, messages);
			}
		}
		// QUEST_INTRO, QUEST_END: a raid request's first clear, with its item.
		for (int i = 17; i <= 18; i++) {
			clips[i] = Obj("QuestClear" + i);
			DungeonClip(Label("LabelMessage", Obj("AllClearLayer", clips[i])).transform.parent.gameObject, 0.5f);
			Sprite("Quest_Result_Firstclear_" + (i == 17 ? "Intro" : "End") + "_02", clips[i]);
		}
		for (int i = 0; i < clips.Length; i++) {
			Prefab(clips[i]);
		}
		return clips;
	}

	// A result clip's panel of labels, under the part whose clip ends in the next step.
	static GameObject ResultPanel(GameObject clip, string part, params string[] labels)
	{
		GameObject partObject = Obj(part, clip);
		DungeonClip(partObject, 0.5f);
		GameObject panel = Obj("Panel", partObject);
		foreach (string name in labels) {
			Label(name, panel);
		}
		return panel;
	}

	// The message to the companions after the result: checks, a text, Send, Close and OK.
	static GameObject ResultMessage(GameObject result)
	{
		GameObject message = Obj("ResultMessage");
		message.AddComponent<TweenScale>().enabled = false;
		GameObject buttons = Obj("PanelButton", message);
		GameObject send = Button("SpriteSend", buttons, null, "onPressSend");
		send.AddComponent<UISprite>();
		send.AddComponent<UIButtonScale>();
		Button("SpriteClose", buttons, null, "closeMessage");
		Inactive("SpriteOk", buttons).AddComponent<UIButtonMessage>().functionName = "closeMessage";
		GameObject text = Obj("PanelMessage", message);
		TextInput(text);
		Label("Label0", text);
		Label("LabelTitle1", text);
		Inactive("Label1", text).AddComponent<UILabel>();
		Inactive("LabelTitle2", text).AddComponent<UILabel>();
		GameObject partners = Obj("PanelPartner", message);
		for (int i = 0; i < 3; i++) {
			GameObject partner = Obj(i.ToString(), partners);
			Button("SpriteCheck", partner, null, "onPressCheck").AddComponent<UISprite>();
			Button("SpriteFace", partner, null, "onPressUnit").AddComponent<UISprite>();
			Button("SpriteEquip", partner, null, "onPressEquip").AddComponent<UISprite>();
			foreach (string name in new string[] { "NameMember", "ValueHP", "ValueATK" }) {
				Label(name, partner);
			}
		}
		GameObject error = Obj("PopUPMessageError", message);
		Button("SpriteButtonOk", error, null, "closePopupErrorMessage");
		return Prefab(message);
	}

	// The home tutorial (FirstTutorial type 2) that HomeMenu runs at the first tutorial's step 2.
	static void HomeTutorial(GameObject contents)
	{
		FirstTutorialObject(contents);
	}

	// ---- what the battle's builders share -----------------------------------------------------

	static GameObject Panel(string name, GameObject parent)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<UIPanel>();
		return go;
	}

	// A clip whose end goes to DungeonAnimation.animationFinished.
	static void DungeonClip(GameObject go, float length)
	{
		go.AddComponent<DungeonAnimation>();
		ClipEnd(go, "animationFinished", length);
	}

	// An effect that ends itself (AutoDelete) when its clip is over.
	static GameObject Effect(string name, float length)
	{
		GameObject go = Obj(name);
		go.AddComponent<AutoDelete>();
		ClipEnd(go, "Delete", length);
		return Prefab(go);
	}

	static GameObject[] Effects(string name, int count, float length)
	{
		GameObject[] effects = new GameObject[count];
		for (int i = 0; i < count; i++) {
			effects[i] = Effect(name + i, length);
		}
		return effects;
	}

	// Three digit sprites, Sprite1 to Sprite3.
	static void Digits(GameObject parent)
	{
		for (int i = 1; i <= 3; i++) {
			Sprite("Sprite" + i, parent);
		}
	}
}

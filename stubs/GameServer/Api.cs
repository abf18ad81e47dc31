// Stands in for the game server's API (the paths after .../index.php/): each endpoint changes the
// player's small state as its name says and answers what its caller in the game reads, with the
// changed user rows in "rows" (and removed ones in "deletes") for the game's local tables.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

namespace ServerStandIn
{
	public sealed partial class Api
	{
		public const int NameMaxLength = 12;			// InterFaceOp.MAX_NAME_LENGTH
		public const int PresentsPerPage = 10;
		public const int SkillLvMax = 5;				// the skill's "LV/5" of the training's result and KakuseiList
		/// <summary>Words a name may not hold (a small made-up list).</summary>
		public static readonly string[] NgWords = { "admin", "運営", "ngword" };

		public Player Player;
		long m_nextMemberId;
		/// <summary>The server's draws (the gacha's, the training's skill up), seeded so that runs repeat.</summary>
		readonly Random m_random = new Random(1);

		public Api(Player player)
		{
			Player = player;
			m_nextMemberId = Math.Max(100001, player.MemberId + 1);
		}

		Master Master { get { return Player.Master; } }
		Dictionary<string, object> Member { get { return Player.Member; } }

		static long L(object v) { return Player.L(v); }
		static long F(NameValueCollection form, string key) { return L(form[key]); }

		public Dictionary<string, object> DownloadList()
		{
			Dictionary<string, object> file = new Dictionary<string, object>();
			file["file_name"] = Master.BundleName;
			file["type"] = "sql";
			file["version"] = Master.BundleVersion;
			file["crc32"] = Master.Crc32();
			List<object> files = new List<object> { file };
			foreach (string bundle in Master.ArtBundles()) {
				Dictionary<string, object> art = new Dictionary<string, object>();
				art["file_name"] = bundle;
				art["type"] = "sprite";
				art["version"] = Master.BundleVersion;
				art["crc32"] = 0;
				files.Add(art);
			}
			Dictionary<string, object> list = new Dictionary<string, object>();
			list["download_files"] = files;
			return list;
		}

		public Answer Call(string name, NameValueCollection form)
		{
			if (name == "start_appli/create_member") return CreateMember(form);
			if (Member == null) return new Answer("0700");		// no member yet: user deleted
			switch (name) {
			case "start_appli/regist_name": return RegistName(form);
			case "start_appli/regist_leader": return RegistLeader(form);
			case "tutorial/end": return TutorialEnd(form);
			case "mypage/index": return MypageIndex(form);
			case "version/update_version": return UpdateVersion(form);
			case "member_useful/change_name": return ChangeName(form);
			case "mission/clear": return MissionClear(form);
			case "mission/receive": return MissionReceive(form);
			case "dungeon/companion": return Companion(form);
			case "dungeon/start": return DungeonStart(form);
			case "dungeon/clear": return DungeonClear(form);
			case "friend/update": return FriendUpdate(form);
			case "present/get_present": return GetPresent(form);
			case "present/receive": return PresentReceive(form);
			case "present/receive_all": return PresentReceiveAll(form);
			case "gacha/exec": return GachaExec(form);
			case "sell/exec": return Sell(form, false);
			case "equip_sell/exec": return Sell(form, true);
			case "lock/exec": return Lock(form, false);
			case "equip_lock/exec": return Lock(form, true);
			case "mix/exec": return Mix(form, false);
			case "equip_mix/exec": return Mix(form, true);
			case "formation/exec_select_main": return Formation(form);
			case "info/get_info": return GetInfo(form);
			case "info/detail": return InfoDetail(form);
			case "item/act_recovery": return ActRecovery(form);
			}
			Answer more = CallMore(name, form);
			if (more != null) return more;
			GameServer.Log(name + " is not served");
			return new Answer("0800");
		}

		// ---------------------------------------------------------------- start

		Answer CreateMember(NameValueCollection form)
		{
			// One player: a new member replaces whatever the server held before.
			Player = new Player(Master);
			Player.MemberId = m_nextMemberId++;
			long now = Player.Now();
			Dictionary<string, object> m = Player.Members.Add(Player.MemberId);
			m["lv"] = 1L;
			m["rank"] = 1L;
			m["money"] = 3000L;
			m["gacha_point"] = 200L;
			m["act_date"] = now;
			m["gp_date"] = now;
			m["unit_max"] = 100L;
			m["equip_max"] = 100L;
			m["last_login_date"] = now.ToString();
			m["last_charge_date"] = now.ToString();
			m["invite_id"] = (Player.MemberId * 1000 + 123).ToString();
			m["secret_key"] = Guid.NewGuid().ToString("N");
			m["version"] = "19";
			m["data_version"] = Master.BundleVersion.ToString();
			m["platform"] = 1L;
			m["campaign_version"] = Master.Int(Master.Find("m_campaigns", 1), "version");
			m["gacha_version"] = Master.Int(Master.Find("m_gachas", 1), "version");
			Player.Maxima();
			m["act_now"] = m["act_max"];
			Player.Crystals.Add(1)["num"] = 5L;
			Dictionary<string, object> login = Player.Logins.Add(1);
			login["login_count"] = 1L;
			login["continue_login_count"] = 1L;
			login["last_login_date"] = now;

			// Companions: one friend and one other player; and one player who asks to be a friend.
			AddFriend(200001, "ココ", 12, 96, 2, 0);
			AddFriend(200002, "ルル", 8, 177, 0, 1);
			AddFriend(200003, "ミナ", 5, 176, 1, 2);
			m["friend_request_count"] = (long)Player.Requests.Count;
			// A welcome present and a notice.
			AddPresent(7, 0, 5, "ようこそ！ジェムをお受け取りください");
			AddInfo(1, "ゲームへようこそ", "遊んでくれてありがとう。\\nまずはダンジョンへ！");
			AddInfo(2, "メンテナンスのお知らせ", "毎週水曜日の午前4時から6時までメンテナンスを行います。");
			AddInfo(1, "ランキング開催中", "最大コンボ数などの記録でほかのプレイヤーと競おう！");
			m["present_count"] = (long)Player.Presents.Count;
			m["unread_count"] = (long)Player.Infos.Count;

			Answer a = new Answer();
			a.Row(Player.Members, m);
			a.Rows(Player.Crystals);
			a.Rows(Player.Logins);
			a.Rows(Player.Friends);
			return a;
		}

		Answer RegistName(NameValueCollection form)
		{
			string name = form["name"].Trim();
			bool over = name.Length == 0 || name.Length > NameMaxLength;
			bool ng = IsNg(name);
			Answer a = new Answer();
			a["ngword_flg"] = ng ? 1 : 0;
			a["over_flg"] = over ? 1 : 0;
			if (!over && !ng) {
				Member["name"] = name;
				Member["platform"] = F(form, "platform");
				a.Row(Player.Members, Member);
			}
			return a;
		}

		static bool IsNg(string name)
		{
			foreach (string w in NgWords) if (name.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0) return true;
			return false;
		}

		Answer RegistLeader(NameValueCollection form)
		{
			// leader_no is OpManager's page: 0 fire (175), 1 water (176), 2 earth (177), 3 wind (178).
			long mUnitId = 175 + F(form, "leader_no");
			Dictionary<string, object> unit = Player.GiveUnit(mUnitId);
			unit["deck_flg"] = 1L;
			// The first party: the leader and four starter units (the battle tutorial has the fifth,
			// a healer, use its skill).
			long[] starters = { 1, 2, 1, 3 };
			for (long id = 1; id <= 5; id++) {
				Dictionary<string, object> deck = Player.Decks.Add(id);
				deck["t_member_id"] = Player.MemberId;
				deck["created"] = Player.Now();
				if (id == 1) {
					deck["t_unit_id_1"] = unit["id"];
					for (int n = 0; n < starters.Length; n++) {
						Dictionary<string, object> starter = Player.GiveUnit(starters[n]);
						starter["deck_flg"] = 1L;
						deck["t_unit_id_" + (n + 2)] = starter["id"];
					}
				}
				Player.Total(deck);
			}
			Member["main_t_member_deck_id"] = 1L;
			Member["main_t_member_deck_second_id"] = 1L;
			Answer a = new Answer();
			a.Row(Player.Members, Member);
			a.Rows(Player.Units);
			a.Rows(Player.Decks);
			a.Rows(Player.UnitBooks);
			return a;
		}

		Answer TutorialEnd(NameValueCollection form)
		{
			if (L(Member["tutorial"]) == 0) {
				Member["tutorial"] = 1L;
				// The starter's equipment, and the first stage opened.
				Player.GiveEquip(1);
				Player.Stages.Add(1);
				// The first battle's gain, given here: the battle tutorial, played from level 1, shows
				// its result up to the member's level 3, where the auto battle opens (the tutorial goes
				// on at the level-up).
				Member["lv"] = 3L;
				Member["exp"] = Master.Int(Master.Find("m_levels", 3), "exp");
				Player.Maxima();
			}
			Answer a = new Answer();
			a.Row(Player.Members, Member);
			a.Rows(Player.Units);
			a.Rows(Player.Equips);
			a.Rows(Player.Decks);
			a.Rows(Player.Stages);
			a.Rows(Player.UnitBooks);
			a.Rows(Player.EquipBooks);
			return a;
		}

		// ---------------------------------------------------------------- home

		Answer MypageIndex(NameValueCollection form)
		{
			long now = Player.Now();
			Dictionary<string, object> login = Player.Logins.Get(1);
			int loginBonus = 0;
			if (DateTimeOffset.FromUnixTimeSeconds(L(login["last_login_date"])).UtcDateTime.Date < DateTime.UtcNow.Date) {
				// The first visit of a day: a login bonus of 1000 G.
				login["login_count"] = L(login["login_count"]) + 1;
				login["continue_login_count"] = L(login["continue_login_count"]) + 1;
				login["last_login_date"] = now;
				Member["money"] = L(Member["money"]) + 1000;
				// The day of the bonus as the game shows it: its screens are days 1 to 10, then day 1 again.
				loginBonus = (int)((L(login["login_count"]) - 1) % 10 + 1);
			}
			Member["last_login_date"] = now.ToString();
			Member["present_count"] = (long)Player.Presents.Count;
			Member["friend_request_count"] = (long)Player.Requests.Count;
			DailyCount();
			Answer a = new Answer();
			a["boost_time_second"] = BoostSeconds();
			// The news pages that the home's news button opens (a made-up page; no web view loads it).
			a["lunaisle_url"] = "http://web.example/news";
			a["max_combo"] = Player.MaxCombo;
			a["max_combo_ranking"] = RankOf("max_combo");
			a["total_combo"] = Player.TotalCombo;
			a["total_combo_ranking"] = RankOf("total_combo");
			a["max_attack"] = Player.MaxAttack;
			a["max_attack_ranking"] = RankOf("max_attack");
			a["total_overkill"] = Player.TotalOverkill;
			a["total_overkill_ranking"] = RankOf("total_overkill");
			a["stamp_bonus_count"] = 0;
			a["login_count"] = loginBonus;
			a["request_count"] = RaidRecruits();
			a["popup"] = new List<object>();
			a["popup_flg"] = 1;
			a.Row(Player.Members, Member);
			a.Rows(Player.Logins);
			a.Rows(Player.Missions);
			a.Rows(Player.Decks);
			a.Rows(Player.Units);
			a.Rows(Player.Boosts);
			return a;
		}

		Answer UpdateVersion(NameValueCollection form)
		{
			Member["campaign_version"] = Master.Int(Master.Find("m_campaigns", 1), "version");
			Member["gacha_version"] = Master.Int(Master.Find("m_gachas", 1), "version");
			Answer a = new Answer();
			a.Row(Player.Members, Member);
			return a;
		}

		Answer ChangeName(NameValueCollection form)
		{
			string name = form["name"].Trim();
			if (IsNg(name)) return new Answer("4401");
			if (name.Length == 0 || name.Length > NameMaxLength) return new Answer("4402");
			Member["name"] = name;
			Answer a = new Answer();
			a["name"] = name;
			a.Row(Player.Members, Member);
			return a;
		}

		// ---------------------------------------------------------------- missions

		Answer MissionClear(NameValueCollection form)
		{
			long mMissionId = F(form, "m_mission_id");
			Answer a = new Answer();
			Dictionary<string, object> row = FindMission(mMissionId);
			if (row == null) {
				row = Player.Missions.Add(Player.Missions.NextKey());
				row["m_mission_id"] = mMissionId;
				row["receive_flg"] = 0L;
			}
			a["mission_clear"] = true;
			a.Row(Player.Missions, row);
			return a;
		}

		/// <summary>
		/// Clears the missions whose count is reached (type 2: stages cleared, type 3: dungeon clears;
		/// type 1 are the tutorials that mission/clear reports); true when one was newly cleared.
		/// </summary>
		bool Progress(Answer a)
		{
			long stages = 0;
			foreach (Dictionary<string, object> st in Player.Stages.All()) if (L(st["clear_flg"]) == 1) stages++;
			long clears = Player.Misc.ContainsKey("dungeon_clears") ? L(Player.Misc["dungeon_clears"]) : 0;
			bool any = false;
			foreach (Dictionary<string, string> m in Master.Rows("m_missions")) {
				long type = Master.Int(m, "type"), id = Master.Int(m, "id");
				long done = type == 2 ? stages : type == 3 ? clears : 0;
				if (type < 2 || done < Master.Int(m, "num") || FindMission(id) != null) continue;
				Dictionary<string, object> row = Player.Missions.Add(Player.Missions.NextKey());
				row["m_mission_id"] = id;
				row["receive_flg"] = 0L;
				a.Row(Player.Missions, row);
				any = true;
			}
			return any;
		}

		Dictionary<string, object> FindMission(long mMissionId)
		{
			foreach (Dictionary<string, object> r in Player.Missions.All()) if (L(r["m_mission_id"]) == mMissionId) return r;
			return null;
		}

		Answer MissionReceive(NameValueCollection form)
		{
			long mMissionId = F(form, "m_mission_id");
			Dictionary<string, object> row = FindMission(mMissionId);
			Dictionary<string, string> m = Master.Find("m_missions", mMissionId);
			if (row == null || m == null) return new Answer("2604");
			if (L(row["receive_flg"]) == 1) return new Answer("2603");
			row["receive_flg"] = 1L;
			// The reward goes to the present box.
			AddPresent(Master.Int(m, "item_type"), Master.Int(m, "m_item_id"), Master.Int(m, "item_num"), "ミッション「" + m["name"] + "」の報酬です");
			Member["present_count"] = (long)Player.Presents.Count;
			Answer a = new Answer();
			a.Row(Player.Missions, row);
			a.Row(Player.Members, Member);
			return a;
		}

		// ---------------------------------------------------------------- items given

		/// <summary>Gives an item as ITEM.TYPE says (1 unit, 2 equipment, 4 G, 5 gacha points, 7 gems) and puts the rows in the answer; true when the thing given is new to the player's books.</summary>
		bool Give(Answer a, long type, long id, long num)
		{
			bool isNew = false;
			switch (type) {
			case 1:
				for (long i = 0; i < Math.Max(1, num); i++) {
					isNew |= !InBook(Player.UnitBooks, "m_unit_ids", id);
					a.Row(Player.Units, Player.GiveUnit(id));
				}
				a.Rows(Player.UnitBooks);
				break;
			case 2:
				for (long i = 0; i < Math.Max(1, num); i++) {
					isNew |= !InBook(Player.EquipBooks, "m_equip_ids", id);
					a.Row(Player.Equips, Player.GiveEquip(id));
				}
				a.Rows(Player.EquipBooks);
				break;
			case 4:
				Member["money"] = L(Member["money"]) + num;
				break;
			case 5:
				Member["gacha_point"] = L(Member["gacha_point"]) + num;
				break;
			case 7:
				Dictionary<string, object> c = Player.Crystals.Get(1);
				c["num"] = L(c["num"]) + num;
				a.Row(Player.Crystals, c);
				break;
			}
			a.Row(Player.Members, Member);
			return isNew;
		}

		static bool InBook(Table book, string column, long id)
		{
			Dictionary<string, object> row = book.Get(1);
			if (row == null) return false;
			foreach (string s in ((string)row[column]).Split(',')) if (s == id.ToString()) return true;
			return false;
		}

		void AddPresent(long type, long id, long num, string message)
		{
			Dictionary<string, object> p = new Dictionary<string, object>();
			p["t_present_id"] = Player.NextPresentId++;
			p["item_type"] = type;
			p["m_item_id"] = id;
			p["item_num"] = num;
			p["message"] = message;
			p["created"] = Player.Now();
			Player.Presents.Add(p);
		}

		void AddInfo(long type, string title, string body)
		{
			Dictionary<string, object> i = new Dictionary<string, object>();
			i["t_info_id"] = (long)Player.Infos.Count + 1;
			i["info_type"] = type;
			i["title"] = title;
			i["body"] = body;
			i["read_flg"] = false;
			i["created"] = Player.Now();
			Player.Infos.Add(i);
		}

		Answer GetPresent(NameValueCollection form)
		{
			int page = (int)F(form, "page");
			Answer a = new Answer();
			List<object> list = new List<object>();
			for (int i = page * PresentsPerPage; i < Player.Presents.Count && i < (page + 1) * PresentsPerPage; i++) list.Add(Player.Presents[i]);
			a["present_count"] = Player.Presents.Count;
			a["par_page_count"] = PresentsPerPage;
			a["presents"] = list;
			return a;
		}

		Answer PresentReceive(NameValueCollection form)
		{
			long id = F(form, "t_present_id");
			Dictionary<string, object> p = Player.Presents.Find(x => L(x["t_present_id"]) == id);
			if (p == null) return new Answer("2003");
			if (BoxFull(L(p["item_type"]))) return new Answer("2002");
			Answer a = new Answer();
			Player.Presents.Remove(p);
			Member["present_count"] = (long)Player.Presents.Count;
			Give(a, L(p["item_type"]), L(p["m_item_id"]), L(p["item_num"]));
			a["present_count"] = Player.Presents.Count;
			return a;
		}

		/// <summary>Receives the presents of the page; units and equipment past the box's size stay (unreceives); 2004 when there is none.</summary>
		Answer PresentReceiveAll(NameValueCollection form)
		{
			int page = (int)F(form, "page");
			List<Dictionary<string, object>> onPage = Player.Presents.GetRange(Math.Min(page * PresentsPerPage, Player.Presents.Count),
				Math.Max(0, Math.Min(PresentsPerPage, Player.Presents.Count - page * PresentsPerPage)));
			if (onPage.Count == 0) return new Answer("2004");
			Answer a = new Answer();
			Dictionary<string, object> unreceives = new Dictionary<string, object>();
			int count = 0;
			foreach (Dictionary<string, object> p in onPage) {
				long type = L(p["item_type"]);
				if (BoxFull(type)) {
					unreceives[p["t_present_id"].ToString()] = p;
					continue;
				}
				Player.Presents.Remove(p);
				Give(a, type, L(p["m_item_id"]), L(p["item_num"]));
				count++;
			}
			Member["present_count"] = (long)Player.Presents.Count;
			a.Row(Player.Members, Member);
			a["receive_count"] = count;
			if (unreceives.Count > 0) a["unreceives"] = unreceives;
			return a;
		}

		/// <summary>True when a unit (type 1) or equipment (type 2) has no room left in its box.</summary>
		bool BoxFull(long type)
		{
			return (type == 1 && Player.Units.Count >= L(Member["unit_max"])) || (type == 2 && Player.Equips.Count >= L(Member["equip_max"]));
		}

		// ---------------------------------------------------------------- notices

		Answer GetInfo(NameValueCollection form)
		{
			Answer a = new Answer();
			List<object> infos = new List<object>();
			foreach (Dictionary<string, object> i in Player.Infos) {
				Dictionary<string, object> r = new Dictionary<string, object>(i);
				r.Remove("body");
				infos.Add(r);
			}
			a["info_max"] = 20;
			a["info_count"] = infos.Count;
			a["infos"] = infos;
			return a;
		}

		Answer InfoDetail(NameValueCollection form)
		{
			long id = F(form, "t_info_id");
			Dictionary<string, object> i = Player.Infos.Find(x => L(x["t_info_id"]) == id);
			if (!(bool)i["read_flg"]) {
				i["read_flg"] = true;
				Member["unread_count"] = Math.Max(0, L(Member["unread_count"]) - 1);
			}
			Answer a = new Answer();
			a["info"] = i;
			a.Row(Player.Members, Member);
			return a;
		}

		// ---------------------------------------------------------------- friends

		/// <summary>A made-up player of level lv with a leader unit (and equipment, 0 for none): list 0 a friend, 1 another player, 2 one who asks to be a friend.</summary>
		void AddFriend(long id, string name, long lv, long leaderUnit, long equip, int list)
		{
			Dictionary<string, string> mu = Master.Find("m_units", leaderUnit);
			Dictionary<string, object> f = list == 0 ? Player.Friends.Add(id) : new Dictionary<string, object>();
			f["id"] = id;
			f["t_member_id"] = id;
			f["invite_id"] = (id * 1000 + 7).ToString();
			f["name"] = name;
			f["lv"] = lv;
			f["fair_name"] = 0L;
			f["rank"] = 1L;
			f["last_login_date"] = Player.Now();
			f["leader_m_unit_id"] = leaderUnit;
			f["m_equip_id"] = equip;
			f["equip_lv"] = equip == 0 ? 0L : 1L;
			f["equip_limit_count"] = 0L;
			f["leader_skill_lv"] = 1L;
			f["leader_limit_count"] = 0L;
			f["leader_lv"] = 5L;
			f["leader_lv_max"] = Master.Int(mu, "max_lv_min");
			f["leader_hp"] = Master.Int(mu, "hp_default") + 20;
			f["leader_atk"] = Master.Int(mu, "atk_default") + 20;
			f["total_power"] = L(f["leader_hp"]) + L(f["leader_atk"]);
			f["created"] = Player.Now();
			if (list == 1) Player.Others.Add(f);
			if (list == 2) Player.Requests.Add(f);
		}

		Answer FriendUpdate(NameValueCollection form)
		{
			Answer a = new Answer();
			a.Rows(Player.Friends);
			return a;
		}

		// ---------------------------------------------------------------- dungeon

		/// <summary>The companion's equipment at its level: m_equip_id, lv, max_lv, limit_count, hp, atk (none when it has none).</summary>
		Dictionary<string, object> LeaderEquip(Dictionary<string, object> f)
		{
			Dictionary<string, string> m = Master.Find("m_equips", L(f["m_equip_id"]));
			if (m == null) return null;
			Dictionary<string, object> e = new Dictionary<string, object>();
			e["m_equip_id"] = f["m_equip_id"];
			e["lv"] = f["equip_lv"];
			e["max_lv"] = Master.Int(m, "max_lv_min");
			e["limit_count"] = f["equip_limit_count"];
			e["hp"] = Master.Int(m, "hp_default");
			e["atk"] = Master.Int(m, "atk_default");
			return e;
		}

		Dictionary<string, object> CompanionStatus(Dictionary<string, object> f)
		{
			Dictionary<string, object> equip = LeaderEquip(f);
			Dictionary<string, object> s = new Dictionary<string, object>();
			s["t_member_id"] = f["t_member_id"];
			s["name"] = f["name"];
			s["lv"] = f["lv"];
			s["leader_m_unit_id"] = f["leader_m_unit_id"];
			s["leader_lv"] = f["leader_lv"];
			s["leader_hp"] = f["leader_hp"];
			s["leader_atk"] = f["leader_atk"];
			s["leader_equip_hp"] = equip == null ? 0 : equip["hp"];
			s["leader_equip_atk"] = equip == null ? 0 : equip["atk"];
			s["leader_limit_count"] = f["leader_limit_count"];
			s["leader_max_lv"] = f["leader_lv_max"];
			s["leader_equips"] = equip == null ? new List<object>() : new List<object> { equip };
			return s;
		}

		Answer Companion(NameValueCollection form)
		{
			Answer a = new Answer();
			List<object> friends = new List<object>(), others = new List<object>(), eventOnes = new List<object>();
			foreach (Dictionary<string, object> f in Player.Friends.All()) friends.Add(CompanionStatus(f));
			foreach (Dictionary<string, object> f in Player.Others) others.Add(CompanionStatus(f));
			// The Dekirumon event's companions, whom the game lists only where the others are not:
			// the players who asked to be friends.
			foreach (Dictionary<string, object> f in Player.Requests) eventOnes.Add(CompanionStatus(f));
			a["boost_time_second"] = BoostSeconds();
			a["friend_statuses"] = friends;
			a["other_statuses"] = others;
			a["dekirumon_statuses"] = eventOnes;
			a.Row(Player.Members, Member);
			a.Rows(Player.Units);
			a.Rows(Player.Equips);
			return a;
		}

		/// <summary>Stamina now: one point back every 300 seconds since act_date, up to act_max (Utility.GetActNow).</summary>
		long ActNow()
		{
			long act = L(Member["act_now"]) + (Player.Now() - L(Member["act_date"])) / 300;
			return Math.Min(act, Math.Max(L(Member["act_max"]), L(Member["act_now"])));
		}

		/// <summary>The tables of a kind of dungeon: the form's stage key, the stage and monster group masters, and the player's stage rows.</summary>
		sealed class Course
		{
			public string StageKey, Stages, GroupColumn, Groups;
			public Table Records;
			/// <summary>A day dungeon: its own stamina code, and group_ids naming each round's group.</summary>
			public bool Day;
			/// <summary>The highest rarity of the party's units and equipment that the dungeon lets in, 0 for any.</summary>
			public long MaxRare;
		}

		Course Normal { get { return new Course { StageKey = "m_stage_id", Stages = "m_stages", GroupColumn = "m_monster_group_id", Groups = "m_monster_groups", Records = Player.Stages }; } }
		Course Day { get { return new Course { StageKey = "m_day_stage_id", Stages = "m_day_stages", GroupColumn = "m_day_monster_group_id", Groups = "m_day_monster_groups", Records = Player.DayStages, Day = true }; } }

		Answer DungeonStart(NameValueCollection form, Course c = null)
		{
			c = c ?? Normal;
			long stageId = F(form, c.StageKey);
			Dictionary<string, string> stage = Master.Find(c.Stages, stageId);
			string overRare = OverRare(F(form, "current_deck_id"), c.MaxRare);
			if (overRare != null) return new Answer(overRare);
			long act = ActNow();
			long cost = Master.Int(stage, "act");
			if (act < cost) return new Answer(c.Day ? "2702" : "0202");
			Member["act_now"] = act - cost;
			Member["act_date"] = Player.Now();
			Player.PartnerId = F(form, "partner_t_member_id");
			Dictionary<string, object> partner = People().Find(x => L(x["id"]) == Player.PartnerId);
			if (c.Records.Get(stageId) == null) c.Records.Add(stageId);
			Player.StageUnderWay = stageId;
			Player.SecretCode = Guid.NewGuid().ToString("N");

			// The boss round drops its first monster's item, if it has one.
			Player.Drops.Clear();
			Dictionary<string, object> dropFlgs = new Dictionary<string, object>();
			long rounds = Math.Max(1, Master.Int(stage, "battle_count"));
			// Round r fights the monster group m_monster_group_id + r - 1 (Battle.cs); a day
			// dungeon's rounds fight the groups that group_ids names.
			long firstGroup = Master.Int(stage, c.GroupColumn);
			Dictionary<string, object> groupIds = new Dictionary<string, object>();
			for (long r = 1; c.Day && r <= rounds; r++) groupIds[r.ToString()] = firstGroup + r - 1;
			Dictionary<string, string> group = Master.Find(c.Groups, firstGroup + rounds - 1);
			Dictionary<string, string> monster = Master.Find("m_monsters", Master.Int(group, "m_monster_id1"));
			if (Master.Int(monster, "item_type1") != 0) {
				Dictionary<string, object> d = new Dictionary<string, object>();
				d["unit_number"] = 1;
				d["item_number"] = 1;
				d["item_type"] = Master.Int(monster, "item_type1");
				d["m_item_id"] = Master.Int(monster, "m_item_id1");
				d["m_item_num"] = Math.Max(1, Master.Int(monster, "item_num1"));
				dropFlgs[rounds.ToString()] = d;
				Player.Drops.Add(d);
			}

			Dictionary<string, object> leader = new Dictionary<string, object>();
			leader["m_unit_id"] = partner["leader_m_unit_id"];
			leader["lv"] = partner["leader_lv"];
			leader["max_lv"] = partner["leader_lv_max"];
			leader["hp"] = partner["leader_hp"];
			leader["atk"] = partner["leader_atk"];
			leader["limit_count"] = partner["leader_limit_count"];
			Dictionary<string, object> equip = LeaderEquip(partner);
			Dictionary<string, object> equips = new Dictionary<string, object>();
			if (equip != null) equips["1"] = equip;
			leader["equip_hp"] = equip == null ? 0 : equip["hp"];
			leader["equip_atk"] = equip == null ? 0 : equip["atk"];
			leader["equips"] = equips;
			Dictionary<string, object> p = new Dictionary<string, object>();
			p["id"] = partner["id"];
			p["name"] = partner["name"];
			p["lv"] = partner["lv"];
			p["fair_name"] = partner["fair_name"];
			p["rank"] = partner["rank"];
			p["invite_id"] = partner["invite_id"];
			p["friend_flg"] = Player.Friends.Get(Player.PartnerId) != null;
			p["leader_killer_flg"] = false;
			p["leader_unit"] = leader;
			Dictionary<string, object> rare = new Dictionary<string, object>();
			rare["battle_round"] = 0;
			rare["unit_number"] = 0;
			Dictionary<string, object> battle = new Dictionary<string, object>();
			battle["secret_code"] = Player.SecretCode;
			battle["rare"] = rare;
			battle["drop_flgs"] = dropFlgs;
			battle["partner_t_member"] = p;
			battle["group_ids"] = groupIds;

			Dictionary<string, object> row = Player.Battles.Get(1) ?? Player.Battles.Add(1);
			row["tmp"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(System.Text.Json.JsonSerializer.Serialize(battle)));
			Answer a = new Answer();
			a.Row(Player.Battles, row);
			a.Row(Player.Members, Member);
			a.Rows(c.Records);
			return a;
		}

		/// <summary>
		/// The refusal of a party with a unit (or equipment) above maxRare, in the codes of that rarity
		/// over: 0220 for a unit above 1 star, 0222 above 2 stars, ..., the equipment's one more; null
		/// when the party keeps to it or any rarity goes (maxRare 0).
		/// </summary>
		string OverRare(long deckId, long maxRare)
		{
			Dictionary<string, object> deck = Player.Decks.Get(deckId);
			if (maxRare == 0 || deck == null) return null;
			long code = 220 + 2 * (maxRare - 1);
			for (int n = 1; n <= 7; n++) {
				Dictionary<string, object> u = Player.Units.Get(L(deck["t_unit_id_" + n]));
				if (u != null && L(u["rare"]) > maxRare) return code.ToString("0000");
			}
			for (int n = 1; n <= 7; n++) {
				for (int e = 1; e <= 6; e++) {
					Dictionary<string, object> eq = Player.Equips.Get(L(deck["t_equip_id_" + n + "_" + e]));
					if (eq != null && L(eq["rare"]) > maxRare) return (code + 1).ToString("0000");
				}
			}
			return null;
		}

		Answer DungeonClear(NameValueCollection form, Course c = null)
		{
			c = c ?? Normal;
			long stageId = F(form, c.StageKey);
			Dictionary<string, string> stage = Master.Find(c.Stages, stageId);
			if (stageId != Player.StageUnderWay) return new Answer("0214");
			Player.StageUnderWay = 0;
			long rounds = Math.Max(1, Master.Int(stage, "battle_count"));
			long exp = 0, money = 0;
			for (long r = 0; r < rounds; r++) {
				Dictionary<string, string> group = Master.Find(c.Groups, Master.Int(stage, c.GroupColumn) + r);
				for (int i = 1; i <= 4; i++) {
					Dictionary<string, string> monster = Master.Find("m_monsters", Master.Int(group, "m_monster_id" + i));
					exp += Master.Int(monster, "exp");
					money += Master.Int(monster, "money");
				}
			}
			long maxCombo = F(form, "max_combo");
			long bonus = maxCombo * 3;
			bool friend = Player.Friends.Get(Player.PartnerId) != null;
			long gachaPoint = friend ? 10 : 5;
			exp *= BoostParam();
			Answer a = new Answer();
			Member["exp"] = L(Member["exp"]) + exp;
			Member["money"] = L(Member["money"]) + money + bonus;
			Member["gacha_point"] = L(Member["gacha_point"]) + gachaPoint;
			foreach (Dictionary<string, string> lv in Master.Rows("m_levels")) {
				if (Master.Int(lv, "exp") <= L(Member["exp"]) && Master.Int(lv, "lv") > L(Member["lv"])) Member["lv"] = Master.Int(lv, "lv");
			}
			Player.Maxima();
			c.Records.Get(stageId)["clear_flg"] = 1L;
			Player.MaxCombo = Math.Max(Player.MaxCombo, maxCombo);
			Player.TotalCombo += F(form, "total_combo");
			Player.MaxAttack = Math.Max(Player.MaxAttack, F(form, "max_attack"));
			Player.TotalOverkill += F(form, "total_overkill");
			Player.Misc["dungeon_clears"] = (Player.Misc.ContainsKey("dungeon_clears") ? L(Player.Misc["dungeon_clears"]) : 0) + 1;
			DailyDone(2);
			bool missionClear = Progress(a);

			List<object> drops = new List<object>();
			int index = 0;
			foreach (Dictionary<string, object> d in Player.Drops) {
				Dictionary<string, object> item = new Dictionary<string, object>();
				item["index"] = index++;
				item["type"] = d["item_type"];
				item["id"] = d["m_item_id"];
				item["num"] = d["m_item_num"];
				item["new_flg"] = Give(a, L(d["item_type"]), L(d["m_item_id"]), L(d["m_item_num"]));
				drops.Add(item);
			}
			Player.Drops.Clear();
			a["exp"] = exp;
			a["fair_name"] = 0;
			a["rank"] = 0;
			a["money"] = money;
			a["bonus"] = bonus;
			a["gacha_point_get"] = gachaPoint;
			a["partner_t_member_id"] = Player.PartnerId;
			a["gift_flg"] = false;
			a["mission_clear"] = missionClear;
			a["drop_items"] = drops;
			a["clear_items"] = new List<object>();
			a.Row(Player.Members, Member);
			a.Rows(c.Records);
			return a;
		}

		Answer ActRecovery(NameValueCollection form)
		{
			Dictionary<string, object> c = Player.Crystals.Get(1);
			if (L(c["num"]) < 1) return new Answer("1811");
			if (ActNow() >= L(Member["act_max"])) return new Answer("1817");
			c["num"] = L(c["num"]) - 1;
			Member["act_now"] = Member["act_max"];
			Member["act_date"] = Player.Now();
			Answer a = new Answer();
			a.Row(Player.Members, Member);
			a.Row(Player.Crystals, c);
			return a;
		}

		// ---------------------------------------------------------------- gacha

		Answer GachaExec(NameValueCollection form)
		{
			Dictionary<string, string> gacha = Master.Find("m_gachas", F(form, "m_gacha_id"));
			long num = F(form, "num");
			// type 3 draws with gacha points, type 1 with gems, type 4 with G (MenusGachaManager's categories).
			long price = Master.Int(gacha, "amount") * num;
			Dictionary<string, object> crystals = Player.Crystals.Get(1);
			long type = Master.Int(gacha, "type");
			Dictionary<string, object> purse = type == 1 ? crystals : Member;
			string column = type == 1 ? "num" : type == 4 ? "money" : "gacha_point";
			if (L(purse[column]) < price) return new Answer(type == 1 ? "1811" : type == 4 ? "1820" : "1301");
			if (Player.Units.Count + num > L(Member["unit_max"])) return new Answer("0217");
			purse[column] = L(purse[column]) - price;
			// The master holds no rows of units by gacha: each gacha draws from every unit.
			List<Dictionary<string, string>> pool = Master.Rows("m_units");
			Answer a = new Answer();
			List<object> gained = new List<object>();
			for (long i = 0; i < num; i++) {
				long mUnitId = Master.Int(pool[m_random.Next(pool.Count)], "id");
				Dictionary<string, object> g = new Dictionary<string, object>();
				g["m_unit_id"] = mUnitId;
				g["new_flg"] = Give(a, 1, mUnitId, 1) ? 1 : 0;
				gained.Add(g);
			}
			a.Row(Player.Crystals, crystals);
			DailyDone(3);
			a.Row(Player.Members, Member);
			a["unit_count"] = num;
			a["gift_count"] = 0;
			a["gain_units"] = gained;
			return a;
		}

		// ---------------------------------------------------------------- units and equipment

		List<long> Ids(NameValueCollection form, string prefix)
		{
			List<long> ids = new List<long>();
			for (int n = 1; form[prefix + n] != null; n++) ids.Add(F(form, prefix + n));
			return ids;
		}

		bool InDeck(long unitId)
		{
			foreach (Dictionary<string, object> d in Player.Decks.All())
				for (int n = 1; n <= 7; n++) if (L(d["t_unit_id_" + n]) == unitId) return true;
			return false;
		}

		bool EquipInUse(long equipId)
		{
			foreach (Dictionary<string, object> u in Player.Units.All())
				for (int e = 1; e <= 6; e++) if (L(u["t_equip_id_" + e]) == equipId) return true;
			foreach (Dictionary<string, object> d in Player.Decks.All())
				for (int n = 1; n <= 7; n++) for (int e = 1; e <= 6; e++) if (L(d["t_equip_id_" + n + "_" + e]) == equipId) return true;
			return false;
		}

		Answer Sell(NameValueCollection form, bool equip)
		{
			Table table = equip ? Player.Equips : Player.Units;
			List<long> ids = Ids(form, equip ? "t_equip_id_" : "t_unit_id_");
			long point = 0;
			foreach (long id in ids) {
				Dictionary<string, object> row = table.Get(id);
				if (equip ? EquipInUse(id) : InDeck(id)) return new Answer("0702");
				Dictionary<string, string> m = equip ? Master.Find("m_equips", L(row["m_equip_id"])) : Master.Find("m_units", L(row["m_unit_id"]));
				point += Master.Int(m, "sell_point") + L(row["rare"]) * L(row["lv"]) * 100;
			}
			Answer a = new Answer();
			foreach (long id in ids) {
				table.Remove(id);
				a.Delete(table, id);
			}
			Member["money"] = L(Member["money"]) + point;
			a["sell_point"] = point;
			a.Row(Player.Members, Member);
			return a;
		}

		Answer Lock(NameValueCollection form, bool equip)
		{
			Table table = equip ? Player.Equips : Player.Units;
			Dictionary<string, object> row = table.Get(F(form, equip ? "base_t_equip_id" : "base_t_unit_id"));
			row["lock_flg"] = F(form, "lock_flg") != 0 ? 1L : 0L;
			Answer a = new Answer();
			a["lock_flg"] = row["lock_flg"];
			a.Row(table, row);
			return a;
		}

		/// <summary>Mixing, as the training screen counts it: each material gives MaterialExp (a material of the base's own kind times its rarity) for the base's level * 100 G (at most 20000); a unit's skill level rises by the chance SkillUpChance.</summary>
		Answer Mix(NameValueCollection form, bool equip)
		{
			Table table = equip ? Player.Equips : Player.Units;
			string kind = equip ? "m_equip_id" : "m_unit_id";
			Dictionary<string, object> b = table.Get(F(form, equip ? "base_t_equip_id" : "base_t_unit_id"));
			List<long> ids = Ids(form, equip ? "material_t_equip_id_" : "material_t_unit_id_");
			if (ids.Count == 0) return new Answer(equip ? "0905" : "0504");
			long gain = 0;
			foreach (long id in ids) {
				Dictionary<string, object> mat = table.Get(id);
				if (equip ? EquipInUse(id) : InDeck(id)) return new Answer(equip ? "0903" : "0702");
				gain += MaterialExp(mat, equip) * (L(mat[kind]) == L(b[kind]) ? L(mat["rare"]) : 1);
			}
			long price = Math.Min(100 * L(b["lv"]), 20000) * ids.Count;
			if (L(Member["money"]) < price) return new Answer(equip ? "0902" : "0502");
			Member["money"] = L(Member["money"]) - price;
			// The skill level rises with the chance that the screen shows, rolled with the server's random.
			int chance = equip || L(b["skill_lv"]) >= SkillLvMax ? 0 : SkillUpChance(b, ids);
			bool skillUp = chance > 0 && m_random.Next(100) < chance;
			if (skillUp) b["skill_lv"] = L(b["skill_lv"]) + 1;
			Answer a = new Answer();
			Grow(a, b, gain, equip)["skill_lv"] = skillUp ? 1 : 0;
			foreach (long id in ids) {
				table.Remove(id);
				a.Delete(table, id);
			}
			a.Row(Player.Members, Member);
			return a;
		}

		/// <summary>
		/// The chance in percent that the base's skill level rises, as the training screen counts it: each
		/// material of the base's skill (or whose master has sell_flg 1) adds 40 + (its skill level - 1) * 10,
		/// times its rarity / 1.6 from rarity 4; the sum less a tenth for each skill level of the base, at most 100.
		/// </summary>
		int SkillUpChance(Dictionary<string, object> b, List<long> ids)
		{
			long skill = Master.Int(Master.Find("m_units", L(b["m_unit_id"])), "m_skill_id");
			float chance = 0f;
			foreach (long id in ids) {
				Dictionary<string, object> mat = Player.Units.Get(id);
				Dictionary<string, string> m = Master.Find("m_units", L(mat["m_unit_id"]));
				if (Master.Int(m, "m_skill_id") != skill && Master.Int(m, "sell_flg") != 1) continue;
				float add = (float)(40 + (L(mat["skill_lv"]) - 1) * 10);
				chance += L(mat["rare"]) >= 4 ? add * ((float)L(mat["rare"]) / 1.6f) : add;
			}
			chance *= 1f - (float)L(b["skill_lv"]) / 10f;
			return (int)Math.Round(Math.Min(chance, 100f));
		}

		/// <summary>The experience a material gives, as the training screen counts it: ((1 + cost * 1.6) * (1 + rare) * 10 + its exp / 10) * (1 + the member's level * 2%), three times that for equipment.</summary>
		long MaterialExp(Dictionary<string, object> mat, bool equip)
		{
			float exp = ((1f + L(mat["cost"]) * 1.6f) * ((1f + L(mat["rare"])) * 10f) + L(mat["exp"]) / 10f) * (1f + 0.02f * L(Member["lv"]));
			return (long)(equip ? exp * 3f : exp);
		}

		/// <summary>The base takes gain exp: its level as the level master says (up to its max_lv), hp and atk evenly from their default to their max over the master's levels; the answer has the growth (up_status, also returned), the base and the parties' totals.</summary>
		Dictionary<string, object> Grow(Answer a, Dictionary<string, object> b, long gain, bool equip)
		{
			Dictionary<string, string> m = equip ? Master.Find("m_equips", L(b["m_equip_id"])) : Master.Find("m_units", L(b["m_unit_id"]));
			long lv0 = L(b["lv"]), hp0 = L(b["hp"]), atk0 = L(b["atk"]);
			b["exp"] = L(b["exp"]) + gain;
			foreach (Dictionary<string, string> lv in Master.Rows(equip ? "m_level_equips" : "m_level_units")) {
				long l = Master.Int(lv, "lv");
				if (Master.Int(lv, "exp") <= L(b["exp"]) && l > L(b["lv"]) && l <= L(b["max_lv"])) b["lv"] = l;
			}
			long level = L(b["lv"]), maxLv = Master.Int(m, "max_lv_max");
			if (maxLv > 1) {
				b["hp"] = Master.Int(m, "hp_default") + (Master.Int(m, "hp_max") - Master.Int(m, "hp_default")) * (level - 1) / (maxLv - 1);
				b["atk"] = Master.Int(m, "atk_default") + (Master.Int(m, "atk_max") - Master.Int(m, "atk_default")) * (level - 1) / (maxLv - 1);
			}
			Dictionary<string, object> up = new Dictionary<string, object>();
			up["lv"] = level - lv0;
			up["exp"] = gain;
			up["hp"] = L(b["hp"]) - hp0;
			up["atk"] = L(b["atk"]) - atk0;
			up["skill_lv"] = 0;
			up["great_flg"] = false;
			a["up_status"] = up;
			a.Row(equip ? Player.Equips : Player.Units, b);
			if (!equip) {
				foreach (Dictionary<string, object> d in Player.Decks.All()) {
					Player.Total(d);
					a.Row(Player.Decks, d);
				}
			}
			return up;
		}

		Answer Formation(NameValueCollection form)
		{
			Dictionary<string, object> deck = Player.Decks.Get(F(form, "t_member_deck_id"));
			if (F(form, "deck_t_unit_id_1") == 0) return new Answer("0309");
			long cost = 0;
			for (int n = 1; n <= 7; n++) {
				long id = F(form, "deck_t_unit_id_" + n);
				if (id != 0) cost += L(Player.Units.Get(id)["cost"]);
			}
			if (cost > L(Member["cost_max"])) return new Answer("0302");
			for (int n = 1; n <= 7; n++) {
				deck["t_unit_id_" + n] = F(form, "deck_t_unit_id_" + n);
				if (n > 1) for (int e = 1; e <= 6; e++) deck["t_equip_id_" + n + "_" + e] = 0L;
			}
			deck["t_equip_id_1_1"] = F(form, "t_equip_id_1_1");
			Player.Total(deck);
			Member["main_t_member_deck_second_id"] = deck["id"];
			Answer a = new Answer();
			foreach (Dictionary<string, object> u in Player.Units.All()) {
				long flg = InDeck(L(u["id"])) ? 1 : 0;
				if (L(u["deck_flg"]) != flg) { u["deck_flg"] = flg; a.Row(Player.Units, u); }
			}
			a.Row(Player.Decks, deck);
			a.Row(Player.Members, Member);
			return a;
		}
	}
}

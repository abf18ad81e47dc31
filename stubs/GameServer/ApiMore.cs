// Stands in for the rest of the game server's API that the main menu's screens call: friends,
// other players' details, daily missions, boosts and the shop, items, rankings, invites, posts,
// item PINs, limit breaks and messages. Same rules as Api.cs: the state changes as the endpoint's
// name says, and the answer carries what the caller reads and the changed rows.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace ServerStandIn
{
	public sealed partial class Api
	{
		/// <summary>Gems a product gives, by the last three digits of its id (the order of ShopWindow's list).</summary>
		static readonly long[] ProductGems = { 1, 6, 15, 30, 60, 100, 2, 3, 8, 10, 20, 25, 40, 45, 75, 80, 120, 130, 140, 150 };
		static readonly string[] Products = { "crystal001", "crystal002", "crystal003", "crystal006" };
		/// <summary>Item PINs that give a present (made up), 20 characters as the game asks.</summary>
		static readonly string[] Pins = { "WELCOMEGIFT000000001", "WELCOMEGIFT000000002" };
		const string PostUrl = "http://promo.example/index.aspx";
		const string ReviewUrl = "http://store.example/apps/details?id=com.example.penguin";

		Answer CallMore(string name, NameValueCollection form)
		{
			switch (name) {
			case "friend/search": return FriendSearch(form);
			case "friend/request": return FriendRequest(F(form, "friend_t_member_id"));
			case "dungeon/friend_request": return DungeonFriendRequest(F(form, "partner_t_member_id"));
			case "friend/remove": return FriendRemove(form);
			case "friend/accept": return FriendAccept(form);
			case "friend/accept_exec": return FriendAcceptExec(form);
			case "user_information/get": return UserInformation(form);
			case "daily_mission/get_mission_list": return DailyList(form);
			case "daily_mission/receive": return DailyReceive(form);
			case "shop/product": return ShopProduct(form);
			case "shop/check_age": return CheckAge(form);
			case "shop/buy_google": return BuyInStore(form);
			case "shop/review": return Review(form);
			case "age/exec": return new Answer();
			case "item/exec_boost": return ExecBoost(form);
			case "item/extension": return Extension(form);
			case "item/change_gold": return ChangeGold(form);
			case "item/dungeon_retry": return DungeonRetry(form);
			case "charge_point/exec": return ChargePoint(form);
			case "ranking/get_ranking":
			case "weekly_ranking/weekly_get_ranking": return Ranking(form, false);
			case "ranking/get_friend_ranking":
			case "weekly_ranking/weekly_get_friend_ranking": return Ranking(form, true);
			case "ranking/update_ranking": return UpdateRanking(form);
			case "invite/exec": return Invite(form);
			case "invite/get_reward": return InviteReward(form);
			case "sns/tw_exec":
			case "sns/ln_exec":
			case "sns/fb_exec": return Post(form);
			case "pin/exec": return Pin(form);
			case "limit_break/exec": return LimitBreak(form, false);
			case "equip_limit_break/exec": return LimitBreak(form, true);
			case "message/send": return IsNg(form["message"]) ? new Answer("4401") : new Answer();
			case "days/day_dungeon/start": return DungeonStart(form, Day);
			case "days/day_dungeon/clear": return DungeonClear(form, Day);
			case "events/dekirumon_dungeon/start": return DungeonStart(form, Dekirumon);
			case "events/dekirumon_dungeon/clear": return DekirumonClear(form);
			case "events/dekirumon_ranking/index": return DekirumonRanking(form);
			case "kakusei/index": return KakuseiIndex(form);
			case "kakusei/exec": return KakuseiExec(form);
			case string raid when RaidEvent(raid, out _) >= 0: return Raid(raid, form);
			}
			return null;
		}

		// ---------------------------------------------------------------- friends

		/// <summary>Every other player the server knows: friends, the others, and those who asked to be friends.</summary>
		List<Dictionary<string, object>> People()
		{
			List<Dictionary<string, object>> all = new List<Dictionary<string, object>>(Player.Friends.All());
			all.AddRange(Player.Others);
			all.AddRange(Player.Requests);
			return all;
		}

		static Dictionary<string, object> FriendStatus(Dictionary<string, object> f)
		{
			Dictionary<string, object> s = new Dictionary<string, object>();
			s["t_member_id"] = f["t_member_id"];
			s["name"] = f["name"];
			s["lv"] = f["lv"];
			s["rank"] = f["rank"];
			s["modified"] = f["last_login_date"];
			s["created"] = f["created"];
			s["leader_m_unit_id"] = f["leader_m_unit_id"];
			s["m_equip_id"] = f["m_equip_id"];
			return s;
		}

		Answer FriendSearch(NameValueCollection form)
		{
			string invite = form["invite_id"].Trim();
			if (invite == (string)Member["invite_id"]) return new Answer("1410");
			Dictionary<string, object> f = People().Find(x => (string)x["invite_id"] == invite);
			if (f == null) return new Answer("1404");
			Answer a = new Answer();
			a["friend_status"] = FriendStatus(f);
			return a;
		}

		Answer FriendRequest(long id)
		{
			if (Player.Friends.Get(id) != null) return new Answer("1407");
			if (Player.Requests.Exists(x => L(x["id"]) == id)) return new Answer("1409");
			if (Player.SentRequests.Contains(id)) return new Answer("1408");
			if (!Player.Others.Exists(x => L(x["id"]) == id)) return new Answer("1404");
			Player.SentRequests.Add(id);
			return new Answer();
		}

		/// <summary>The battle result's request to its companion: friend/request's checks in the codes that
		/// PanelResult tells apart (0207 no such player, 0210 a friend already, 0211 asked already, 0212
		/// asked by them).</summary>
		Answer DungeonFriendRequest(long id)
		{
			Answer a = FriendRequest(id);
			int i = Array.IndexOf(new string[] { "1404", "1407", "1408", "1409" }, a.Code);
			if (i >= 0) a.Code = new string[] { "0207", "0210", "0211", "0212" }[i];
			return a;
		}

		Answer FriendRemove(NameValueCollection form)
		{
			long id = F(form, "friend_t_member_id");
			Dictionary<string, object> f = Player.Friends.Get(id);
			Player.Friends.Remove(id);
			Player.Others.Add(f);
			Answer a = new Answer();
			a.Delete(Player.Friends, id);
			return a;
		}

		Answer FriendAccept(NameValueCollection form)
		{
			Answer a = new Answer();
			List<object> list = new List<object>();
			foreach (Dictionary<string, object> r in Player.Requests) list.Add(FriendStatus(r));
			a["friend_status"] = list;
			a.Rows(Player.Friends);
			return a;
		}

		Answer FriendAcceptExec(NameValueCollection form)
		{
			long id = F(form, "friend_t_member_id");
			Dictionary<string, object> r = Player.Requests.Find(x => L(x["id"]) == id);
			Player.Requests.Remove(r);
			Member["friend_request_count"] = (long)Player.Requests.Count;
			Answer a = new Answer();
			if (F(form, "accept_flg") != 0) {
				Dictionary<string, object> f = Player.Friends.Add(id);
				foreach (KeyValuePair<string, object> kv in r) f[kv.Key] = kv.Value;
				a.Row(Player.Friends, f);
			}
			a.Row(Player.Members, Member);
			return a;
		}

		Answer UserInformation(NameValueCollection form)
		{
			long id = F(form, "user_id");
			Dictionary<string, object> f = id == Player.MemberId ? OwnLeader() : People().Find(x => L(x["id"]) == id);
			Dictionary<string, string> e = Master.Find("m_equips", L(f["m_equip_id"]));
			Dictionary<string, object> s = new Dictionary<string, object>();
			s["leader_m_unit_id"] = f["leader_m_unit_id"];
			s["m_equip_id"] = f["m_equip_id"];
			s["leader_lv"] = f["leader_lv"];
			s["leader_max_lv"] = f["leader_lv_max"];
			s["leader_hp"] = f["leader_hp"];
			s["leader_atk"] = f["leader_atk"];
			s["leader_limit_count"] = f["leader_limit_count"];
			s["leader_skill_lv"] = f["leader_skill_lv"];
			s["leader_exp"] = LevelExp("m_level_units", L(f["leader_lv"]));
			s["equip_limit_count"] = f["equip_limit_count"];
			s["equip_lv"] = f["equip_lv"];
			s["equip_max_lv"] = Master.Int(e, "max_lv_min");
			s["equip_exp"] = LevelExp("m_level_equips", L(f["equip_lv"]));
			Answer a = new Answer();
			a["friend_status"] = s;
			return a;
		}

		long LevelExp(string table, long lv)
		{
			foreach (Dictionary<string, string> r in Master.Rows(table)) if (Master.Int(r, "lv") == lv) return Master.Int(r, "exp");
			return 0;
		}

		// ---------------------------------------------------------------- daily missions

		/// <summary>Today's missions: 1 log in, 2 clear a dungeon stage, 3 draw a gacha (made up); cleared and received flags reset each day.</summary>
		static readonly object[][] Dailies = {
			new object[] { 1L, "ログインする", "今日ゲームにログインする", 5L, 0L, 50L },
			new object[] { 2L, "ダンジョンをクリアする", "ダンジョンのステージを1回クリアする", 4L, 0L, 500L },
			new object[] { 3L, "ガチャを引く", "ガチャを1回引く", 7L, 0L, 1L },
		};

		List<object> DailyFlags(string key)
		{
			string today = DateTime.Now.ToString("yyyy-MM-dd");
			if (!today.Equals(Player.Misc.ContainsKey("daily_day") ? Player.Misc["daily_day"] : null)) {
				Player.Misc["daily_day"] = today;
				Player.Misc["daily_clear"] = new List<object> { 1L };
				Player.Misc["daily_received"] = new List<object>();
			}
			return (List<object>)Player.Misc[key];
		}

		/// <summary>Marks today's mission id cleared (dungeon/clear, gacha/exec call it).</summary>
		void DailyDone(long id)
		{
			List<object> clear = DailyFlags("daily_clear");
			if (!clear.Contains(id)) clear.Add(id);
			DailyCount();
		}

		void DailyCount()
		{
			List<object> clear = DailyFlags("daily_clear"), received = DailyFlags("daily_received");
			long n = 0;
			foreach (object id in clear) if (!received.Contains(id)) n++;
			Member["daily_mission_count"] = n;
		}

		Answer DailyList(NameValueCollection form)
		{
			List<object> clear = DailyFlags("daily_clear"), received = DailyFlags("daily_received");
			List<object> list = new List<object>();
			foreach (object[] d in Dailies) {
				Dictionary<string, object> m = new Dictionary<string, object>();
				m["id"] = d[0];
				m["name"] = d[1];
				m["description"] = d[2];
				m["item_type"] = d[3];
				m["m_item_id"] = d[4];
				m["item_num"] = d[5];
				m["received_flg"] = received.Contains(d[0]) ? 1 : 0;
				m["clear_flg"] = clear.Contains(d[0]) ? 1 : 0;
				list.Add(m);
			}
			DailyCount();
			Answer a = new Answer();
			a["mission_list"] = list;
			a.Row(Player.Members, Member);
			return a;
		}

		Answer DailyReceive(NameValueCollection form)
		{
			long id = F(form, "t_mission_id");
			object[] d = Array.Find(Dailies, x => (long)x[0] == id);
			List<object> clear = DailyFlags("daily_clear"), received = DailyFlags("daily_received");
			if (!clear.Contains(id) || received.Contains(id)) return new Answer("2001");
			received.Add(id);
			Answer a = new Answer();
			Give(a, (long)d[3], (long)d[4], (long)d[5]);
			DailyCount();
			a.Row(Player.Members, Member);
			return a;
		}

		// ---------------------------------------------------------------- shop and items

		/// <summary>The boosts on sale (m_boosts of shop/product): EXP and fame times param for time seconds, for use_item_num gems.</summary>
		static List<object> MBoosts()
		{
			List<object> list = new List<object>();
			long[][] boosts = { new long[] { 1, 2, 3600, 3 }, new long[] { 2, 3, 1800, 5 } };
			foreach (long[] b in boosts) {
				Dictionary<string, object> m = new Dictionary<string, object>();
				m["id"] = b[0];
				m["type"] = 1L;
				m["param"] = b[1];
				m["time"] = b[2];
				m["use_item_type"] = 7L;
				m["use_item_num"] = b[3];
				list.Add(m);
			}
			return list;
		}

		/// <summary>Seconds left of the boost under way (boost_time_second), 0 when none.</summary>
		long BoostSeconds()
		{
			long left = 0;
			foreach (Dictionary<string, object> b in Player.Boosts.All()) {
				DateTime end;
				if (DateTime.TryParse((string)b["end_date"], out end)) left = Math.Max(left, (long)(end - DateTime.Now).TotalSeconds);
			}
			return left;
		}

		/// <summary>The EXP (and fame) multiplier of the boost under way, 1 when none.</summary>
		long BoostParam()
		{
			long param = 1;
			foreach (Dictionary<string, object> b in Player.Boosts.All()) {
				DateTime end;
				if (DateTime.TryParse((string)b["end_date"], out end) && end > DateTime.Now) param = Math.Max(param, L(b["param"]));
			}
			return param;
		}

		Dictionary<string, object> Gems() { return Player.Crystals.Get(1); }

		/// <summary>Takes n gems; false (nothing taken) when there are fewer.</summary>
		bool PayGems(Answer a, long n)
		{
			Dictionary<string, object> c = Gems();
			if (L(c["num"]) < n) return false;
			c["num"] = L(c["num"]) - n;
			a.Row(Player.Crystals, c);
			return true;
		}

		Answer ShopProduct(NameValueCollection form)
		{
			Answer a = new Answer();
			a["product_ids"] = new List<object>(Products);
			a["m_boosts"] = MBoosts();
			a["t_member_boosts"] = new List<Dictionary<string, object>>(Player.Boosts.All());
			a["boost_time_second"] = BoostSeconds();
			a["review_flg"] = !Player.Misc.ContainsKey("reviewed");
			return a;
		}

		Answer BuyInStore(NameValueCollection form)
		{
			string order = form["order_id"] ?? string.Empty;
			long gems = ProductGemsOf(form["product_id"]);
			if (gems == 0) return new Answer("2201");
			if (Player.Orders.Contains(order)) return new Answer("2202");		// the order was already counted
			Player.Orders.Add(order);
			Paid(gems);
			Dictionary<string, object> c = Gems();
			c["num"] = L(c["num"]) + gems;
			Answer a = new Answer();
			a.Row(Player.Crystals, c);
			return a;
		}

		/// <summary>The thanks for a review: a gem in the present box, once.</summary>
		Answer Review(NameValueCollection form)
		{
			Answer a = new Answer();
			if (!Player.Misc.ContainsKey("reviewed")) {
				Player.Misc["reviewed"] = true;
				AddPresent(7, 0, 1, "レビューありがとう！");
				Member["present_count"] = (long)Player.Presents.Count;
				a.Row(Player.Members, Member);
			}
			a["google_url"] = ReviewUrl;
			return a;
		}

		Answer ExecBoost(NameValueCollection form)
		{
			long id = F(form, "m_boost_id");
			Dictionary<string, object> m = (Dictionary<string, object>)MBoosts().Find(x => L(((Dictionary<string, object>)x)["id"]) == id);
			if (BoostSeconds() > 0) return new Answer("1819");
			Answer a = new Answer();
			if (!PayGems(a, L(m["use_item_num"]))) return new Answer("1811");
			foreach (Dictionary<string, object> old in Player.Boosts.All()) {
				Player.Boosts.Remove(L(old["id"]));
				a.Delete(Player.Boosts, L(old["id"]));
			}
			Dictionary<string, object> b = Player.Boosts.Add(Player.Boosts.NextKey());
			b["t_member_id"] = Player.MemberId;
			b["m_boost_id"] = id;
			b["type"] = m["type"];
			b["param"] = (double)L(m["param"]);
			b["time"] = m["time"];
			b["use_item_type"] = m["use_item_type"];
			b["use_item_num"] = m["use_item_num"];
			b["end_date"] = DateTime.Now.AddSeconds(L(m["time"])).ToString("yyyy/MM/dd HH:mm:ss");
			b["created"] = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
			a.Row(Player.Boosts, b);
			a["boost_time_second"] = L(m["time"]);
			return a;
		}

		/// <summary>One gem: five more places for units and for equipment.</summary>
		Answer Extension(NameValueCollection form)
		{
			Answer a = new Answer();
			if (!PayGems(a, 1)) return new Answer("1811");
			Member["unit_max"] = L(Member["unit_max"]) + 5;
			Member["equip_max"] = L(Member["equip_max"]) + 5;
			a.Row(Player.Members, Member);
			return a;
		}

		/// <summary>One gem: 30000 G, up to 999999999 G (ShopMenu's ADD_GOLD_NUM and MAX_GOLD_NUM).</summary>
		Answer ChangeGold(NameValueCollection form)
		{
			if (L(Member["money"]) + 30000 > 999999999) return new Answer("1818");
			Answer a = new Answer();
			if (!PayGems(a, 1)) return new Answer("1811");
			Member["money"] = L(Member["money"]) + 30000;
			a.Row(Player.Members, Member);
			return a;
		}

		/// <summary>One gem: the battle goes on.</summary>
		Answer DungeonRetry(NameValueCollection form)
		{
			Answer a = new Answer();
			if (!PayGems(a, 1)) return new Answer("1811");
			return a;
		}

		/// <summary>The gacha point charge: 5 points a minute since the last charge (or login), up to 1500, as GachaPointBarManager counts them; gacha points up to 9999.</summary>
		Answer ChargePoint(NameValueCollection form)
		{
			long since = L(Member["last_charge_date"]);
			if (since == 0) since = L(Member["last_login_date"]);
			long points = Math.Min(1500, Math.Max(0, (Player.Now() - since) / 60 * 5));
			if (points == 0) return new Answer("1301");
			Member["gacha_point"] = Math.Min(9999, L(Member["gacha_point"]) + points);
			Member["last_charge_date"] = Player.Now().ToString();
			Answer a = new Answer();
			a.Row(Player.Members, Member);
			return a;
		}

		// ---------------------------------------------------------------- rankings

		/// <summary>A record of another player (made up from their level and leader).</summary>
		static long Record(Dictionary<string, object> f, string type)
		{
			switch (type) {
			case "max_combo": return L(f["lv"]) * 3;
			case "total_combo": return L(f["lv"]) * 40;
			case "max_attack": return L(f["leader_atk"]) * 5;
			default: return L(f["lv"]) * 2;
			}
		}

		long OwnRecord(string type)
		{
			switch (type) {
			case "max_combo": return Player.MaxCombo;
			case "total_combo": return Player.TotalCombo;
			case "max_attack": return Player.MaxAttack;
			default: return Player.TotalOverkill;
			}
		}

		/// <summary>The player's place in the ranking of type (max_combo, total_combo, max_attack, total_overkill).</summary>
		long RankOf(string type)
		{
			foreach (Dictionary<string, object> r in RankRows(type, false, OwnRecord(type))) if (L(r["id"]) == Player.MemberId) return L(r["ranking"]);
			return 0;
		}

		/// <summary>The player (with its record own) and the others (or the friends only), best first, each with its ranking.</summary>
		List<Dictionary<string, object>> RankRows(string type, bool friendsOnly, long own)
		{
			List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
			Dictionary<string, object> me = new Dictionary<string, object>();
			Dictionary<string, object> deck = Player.Decks.Get(L(Member["main_t_member_deck_second_id"]));
			Dictionary<string, object> leader = deck == null ? null : Player.Units.Get(L(deck["t_unit_id_1"]));
			me["id"] = Player.MemberId;
			me["leader_id"] = leader == null ? 0 : leader["m_unit_id"];
			me["equip_id"] = 0L;
			me["name"] = Member["name"];
			me[type] = own;
			rows.Add(me);
			foreach (Dictionary<string, object> f in friendsOnly ? new List<Dictionary<string, object>>(Player.Friends.All()) : People()) {
				Dictionary<string, object> r = new Dictionary<string, object>();
				r["id"] = f["id"];
				r["leader_id"] = f["leader_m_unit_id"];
				r["equip_id"] = f["m_equip_id"];
				r["name"] = f["name"];
				r[type] = Record(f, type);
				rows.Add(r);
			}
			rows.Sort((x, y) => L(y[type]).CompareTo(L(x[type])));
			for (int i = 0; i < rows.Count; i++) rows[i]["ranking"] = (long)i + 1;
			return rows;
		}

		Answer Ranking(NameValueCollection form, bool friendsOnly)
		{
			const int perPage = 20;		// InterfaceRanking.PAGELIMIT
			string type = form["rank_type"];
			long page = Math.Max(1, F(form, "page"));
			List<Dictionary<string, object>> rows = RankRows(type, friendsOnly, OwnRecord(type));
			Dictionary<string, object> me = rows.Find(x => L(x["id"]) == Player.MemberId);
			List<object> list = new List<object>();
			for (long i = (page - 1) * perPage; i < rows.Count && i < page * perPage; i++) list.Add(rows[(int)i]);
			Answer a = new Answer();
			a["population"] = rows.Count;
			a["ranking"] = list;
			a["user_ranking"] = me["ranking"];
			a["user_count"] = me["ranking"];
			a[type] = me[type];
			return a;
		}

		Answer UpdateRanking(NameValueCollection form)
		{
			Player.MaxCombo = Math.Max(Player.MaxCombo, F(form, "max_combo"));
			Player.TotalCombo = Math.Max(Player.TotalCombo, F(form, "total_combo"));
			Player.MaxAttack = Math.Max(Player.MaxAttack, F(form, "max_attack"));
			Player.TotalOverkill = Math.Max(Player.TotalOverkill, F(form, "total_overkill"));
			return new Answer();
		}

		// ---------------------------------------------------------------- invites and posts

		Answer Invite(NameValueCollection form)
		{
			string invite = form["invite_id"].Trim();
			if (invite == (string)Member["invite_id"]) return new Answer("2303");
			if (Player.Misc.ContainsKey("invited_by")) return new Answer("2302");
			if (!People().Exists(x => (string)x["invite_id"] == invite)) return new Answer("2301");
			Player.Misc["invited_by"] = invite;
			AddPresent(7, 0, 1, "招待コードの入力ありがとう！");
			Member["present_count"] = (long)Player.Presents.Count;
			Answer a = new Answer();
			a.Row(Player.Members, Member);
			return a;
		}

		Answer InviteReward(NameValueCollection form)
		{
			Answer a = new Answer();
			a["invite_success_count"] = 0;
			a["already_input"] = Player.Misc.ContainsKey("invited_by");
			return a;
		}

		/// <summary>A post to a social site: first_flag 1 for the first of the day.</summary>
		Answer Post(NameValueCollection form)
		{
			string today = DateTime.Now.ToString("yyyy-MM-dd");
			bool first = !today.Equals(Player.Misc.ContainsKey("posted_day") ? Player.Misc["posted_day"] : null);
			Player.Misc["posted_day"] = today;
			Answer a = new Answer();
			a["first_flag"] = first ? 1 : 0;
			a["login_url"] = PostUrl;
			return a;
		}

		Answer Pin(NameValueCollection form)
		{
			string pin = form["pin"].ToUpperInvariant();
			long misses = Player.Misc.ContainsKey("pin_misses") ? L(Player.Misc["pin_misses"]) : 0;
			if (misses >= 5) return new Answer("5203");
			List<object> used = Player.Misc.ContainsKey("pins_used") ? (List<object>)Player.Misc["pins_used"] : new List<object>();
			Player.Misc["pins_used"] = used;
			if (used.Contains(pin)) return new Answer("5202");
			if (Array.IndexOf(Pins, pin) < 0) {
				Player.Misc["pin_misses"] = misses + 1;
				return new Answer("5201");
			}
			used.Add(pin);
			AddPresent(7, 0, 3, "アイテムPINの特典です");
			Member["present_count"] = (long)Player.Presents.Count;
			Answer a = new Answer();
			a["get_items"] = new List<object> { Player.Presents[Player.Presents.Count - 1] };
			a.Row(Player.Members, Member);
			return a;
		}

		// ---------------------------------------------------------------- limit break

		/// <summary>A limit break, as the limit break screen asks it: as many materials as m_evos says for the base's rarity, each of the special kind (evo_type) of its rarity's tier (a unit's of its attribute too); the base takes their experience (MaterialExp), limit_count one up (at most 3) and max_lv a third of the way more from max_lv_min to max_lv_max, for (limit_count + 1) * 2500 G * rarity.</summary>
		Answer LimitBreak(NameValueCollection form, bool equip)
		{
			Table table = equip ? Player.Equips : Player.Units;
			string kind = equip ? "m_equip_id" : "m_unit_id";
			Dictionary<string, object> b = table.Get(F(form, equip ? "base_t_equip_id" : "base_t_unit_id"));
			List<long> ids = Ids(form, equip ? "material_t_equip_id_" : "material_t_unit_id_");
			if (ids.Count == 0) return new Answer(equip ? "1008" : "0606");
			if (L(b["limit_count"]) >= 3) return new Answer(equip ? "1004" : "0603");
			long rare = L(b["rare"]);
			Dictionary<string, string> evo = Master.Find("m_evos", rare);
			long need = Master.Int(evo, "num1") != 0 ? Master.Int(evo, "num1") : Master.Int(evo, "num2") != 0 ? Master.Int(evo, "num2") : Master.Int(evo, "num3");
			if (ids.Count != need) return new Answer(equip ? "1005" : "0604");
			long gain = 0;
			foreach (long id in ids) {
				Dictionary<string, object> mat = table.Get(id);
				Dictionary<string, string> mm = Master.Find(equip ? "m_equips" : "m_units", L(mat[kind]));
				if (Master.Int(mm, "evo_type") != (rare <= 2 ? 1 : rare == 3 ? 2 : 3) || !equip && Master.Int(mm, "nature_type") != L(b["nature_type"])) return new Answer(equip ? "1005" : "0604");
				if (equip ? EquipInUse(id) : InDeck(id)) return new Answer(equip ? "1003" : "0604");
				gain += MaterialExp(mat, equip);
			}
			long price = (L(b["limit_count"]) + 1) * 2500 * rare;
			if (L(Member["money"]) < price) return new Answer(equip ? "1002" : "0602");
			Member["money"] = L(Member["money"]) - price;
			Dictionary<string, string> m = equip ? Master.Find("m_equips", L(b[kind])) : Master.Find("m_units", L(b[kind]));
			long maxLv0 = L(b["max_lv"]);
			b["limit_count"] = L(b["limit_count"]) + 1;
			b["max_lv"] = Master.Int(m, "max_lv_min") + (Master.Int(m, "max_lv_max") - Master.Int(m, "max_lv_min")) * L(b["limit_count"]) / 3;
			Answer a = new Answer();
			Grow(a, b, gain, equip)["max_lv"] = L(b["max_lv"]) - maxLv0;
			foreach (long id in ids) {
				table.Remove(id);
				a.Delete(table, id);
			}
			a.Row(Player.Members, Member);
			return a;
		}
	}
}

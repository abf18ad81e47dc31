// Stands in for the game server's raid API (requests): a raid boss request received or joined,
// fought and cleared or timed out, in the normal requests (request/..., request_battle/...) and in
// the request events (events/gorgeous_request..., events/quest_2_request...), as BattleUtility names
// their paths, keys and codes (an event's error codes are the normal ones + 1700). The server plays
// the raid for the player and its made-up others: each of them recruits for a request of their
// own, and they join the player's requests as helpers. A request lasts RaidSeconds; its boss's HP
// is the master's less the damage that the player and the helpers have posted. Same rules as
// Api.cs: the state changes as the endpoint's name says, and the answer carries what the caller
// reads and the changed rows.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace ServerStandIn
{
	public sealed partial class Api
	{
		/// <summary>Seconds a request lasts from its receipt.</summary>
		const long RaidSeconds = 3600;
		/// <summary>Seconds a fallen player waits before rising again for free (QuestInManager's 300).</summary>
		const long RebornSeconds = 300;
		const int EventCodeOffset = 1700;

		/// <summary>The request event of an endpoint (0 request/..., 1 events/gorgeous_..., 3 events/quest_2_...), -1 for another; path is the name without the event's prefix.</summary>
		static long RaidEvent(string name, out string path)
		{
			long e = name.StartsWith("events/gorgeous_") ? 1 : name.StartsWith("events/quest_2_") ? 3 : 0;
			path = e == 0 ? name : name.Substring((e == 1 ? "events/gorgeous_" : "events/quest_2_").Length);
			return path.StartsWith("request/") || path.StartsWith("request_battle/") ? e : -1;
		}

		Answer Raid(string name, NameValueCollection form)
		{
			string path;
			long e = RaidEvent(name, out path);
			RaidTables t = Player.Raids[e];
			Answer a;
			switch (path) {
			case "request/index": a = RaidIndex(t); break;
			case "request/rank_list": a = RaidRankList(t, e, form); break;
			case "request/receive": a = RaidReceive(t, form); break;
			case "request/cooperation": a = RaidCooperation(t, e, form); break;
			case "request/cancel": a = RaidCancel(t, form); break;
			case "request/hp_recovery": a = RaidRecovery(t, form); break;
			case "request/watch_update": a = RaidUnderWay(t, form) == null ? new Answer("1512") : RaidState(t); break;
			case "request_battle/update":
			case "request_battle/before":
			case "request_battle/situation": a = RaidBattle(t, form, null); break;
			case "request_battle/attack": a = RaidBattle(t, form, RaidAttack); break;
			case "request_battle/die_update": a = RaidBattle(t, form, RaidDie); break;
			case "request_battle/battle_log": a = RaidLog(t, form); break;
			case "request_battle/reborn": a = RaidReborn(t, form); break;
			case "request_battle/clear": a = RaidEnd(t, e, form, true); break;
			case "request_battle/time_over": a = RaidEnd(t, e, form, false); break;
			default: return null;
			}
			int code;
			if (e != 0 && int.TryParse(a.Code, out code) && code >= 1500 && code < 1700) a.Code = (code + EventCodeOffset).ToString("0000");
			return a;
		}

		// ---------------------------------------------------------------- the request and its people

		/// <summary>The player's request under way in this event, when it is the one the form names (any, when the form names none).</summary>
		Dictionary<string, object> RaidUnderWay(RaidTables t, NameValueCollection form)
		{
			foreach (Dictionary<string, object> r in t.Requests.All()) {
				if (form[t.Key] == null || F(form, t.Key) == L(r["id"])) return r;
			}
			return null;
		}

		Dictionary<string, string> RaidMaster(RaidTables t, long mRequestId)
		{
			return Master.Find("m_" + t.Infix + "requests", mRequestId);
		}

		Dictionary<string, string> RaidBoss(RaidTables t, Dictionary<string, object> request)
		{
			Dictionary<string, string> m = RaidMaster(t, L(request[t.MasterKey]));
			return Master.Find("m_" + t.Infix + "request_bosses", Master.Int(m, "m_" + t.Infix + "request_boss_id"));
		}

		/// <summary>The requester's row and the helpers' rows of the request.</summary>
		List<Dictionary<string, object>> RaidPeople(RaidTables t, Dictionary<string, object> request)
		{
			List<Dictionary<string, object>> people = new List<Dictionary<string, object>> { request };
			people.AddRange(t.Coops.All());
			return people;
		}

		/// <summary>The player's row in the request: the request itself for its requester, else the player's helper row.</summary>
		Dictionary<string, object> RaidSelf(RaidTables t, Dictionary<string, object> request)
		{
			return RaidPeople(t, request).Find(p => L(p["t_member_id"]) == Player.MemberId);
		}

		long RaidBossHp(RaidTables t, Dictionary<string, object> request)
		{
			long hp = Master.Int(RaidBoss(t, request), "hp");
			foreach (Dictionary<string, object> p in RaidPeople(t, request)) hp -= L(p["damage"]);
			return Math.Max(0, hp);
		}

		/// <summary>A person's part of a request (a row of t_member_requests or of the helpers): the player's party, or a made-up other's leader.</summary>
		Dictionary<string, object> RaidPerson(Dictionary<string, object> row, Dictionary<string, object> other)
		{
			row["die_date"] = 0L;
			row["unread_bbs"] = 0L;
			row["leader_killer_flg"] = 0L;
			if (other == null) {
				Dictionary<string, object> deck = Player.Decks.Get(L(Member["main_t_member_deck_second_id"]));
				Dictionary<string, object> leader = OwnLeader();
				row["t_member_id"] = Player.MemberId;
				row["name"] = Member["name"];
				row["lv"] = Member["lv"];
				row["rank"] = Member["rank"];
				row["total_power"] = deck["total_power"];
				row["hp"] = row["max_hp"] = deck["total_hp"];
				row["leader_m_unit_id"] = leader["leader_m_unit_id"];
				row["leader_m_equip_id"] = leader["m_equip_id"];
			} else {
				row["t_member_id"] = other["id"];
				row["name"] = other["name"];
				row["lv"] = other["lv"];
				row["rank"] = other["rank"];
				row["total_power"] = other["total_power"];
				row["hp"] = row["max_hp"] = L(other["leader_hp"]) * 5;
				row["leader_m_unit_id"] = other["leader_m_unit_id"];
				row["leader_m_equip_id"] = other["m_equip_id"];
			}
			return row;
		}

		/// <summary>The player's leader (of the main party) and its equipment, shaped as another player's (user_information/get: the raid's rows show the player too).</summary>
		Dictionary<string, object> OwnLeader()
		{
			Dictionary<string, object> deck = Player.Decks.Get(L(Member["main_t_member_deck_second_id"]));
			Dictionary<string, object> u = Player.Units.Get(L(deck["t_unit_id_1"]));
			Dictionary<string, object> e = Player.Equips.Get(L(deck["t_equip_id_1_1"]));
			Dictionary<string, object> f = new Dictionary<string, object>();
			f["leader_m_unit_id"] = u["m_unit_id"];
			f["leader_lv"] = u["lv"];
			f["leader_lv_max"] = u["max_lv"];
			f["leader_hp"] = u["hp"];
			f["leader_atk"] = u["atk"];
			f["leader_limit_count"] = u["limit_count"];
			f["leader_skill_lv"] = u["skill_lv"];
			f["m_equip_id"] = e == null ? 0L : e["m_equip_id"];
			f["equip_lv"] = e == null ? 0L : e["lv"];
			f["equip_limit_count"] = e == null ? 0L : e["limit_count"];
			return f;
		}

		/// <summary>The others' requests that the player may join in this event: each friend and other player recruits for one (request 1, 3, ... in their order), lasting half of RaidSeconds from when it is seen; one cleared or timed out with the player is over.</summary>
		List<Dictionary<string, object>> RaidOthers(RaidTables t, long e)
		{
			List<Dictionary<string, object>> people = new List<Dictionary<string, object>>(Player.Friends.All());
			people.AddRange(Player.Others);
			List<object> over = RaidOver(e);
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			for (int k = 0; k < people.Count; k++) {
				long tid = L(people[k]["id"]) * 10 + e;
				Dictionary<string, string> m = RaidMaster(t, 2 * k + 1);
				if (m == null || over.Contains(tid)) continue;
				Dictionary<string, object> r = new Dictionary<string, object>();
				r["id"] = tid;
				r["other"] = people[k];
				r["master"] = m;
				list.Add(r);
			}
			return list;
		}

		List<object> RaidOver(long e)
		{
			string key = "raids_over_" + e;
			if (!Player.Misc.ContainsKey(key)) Player.Misc[key] = new List<object>();
			return (List<object>)Player.Misc[key];
		}

		/// <summary>What each person has done in the request under way (battle logs, best combo), kept in Misc until it ends.</summary>
		List<object> RaidLogs(RaidTables t)
		{
			string key = "raid_logs_" + t.Infix;
			if (!Player.Misc.ContainsKey(key)) Player.Misc[key] = new List<object>();
			return (List<object>)Player.Misc[key];
		}

		/// <summary>The request and its helpers' rows, with the boss's HP and the seconds left.</summary>
		Answer RaidState(RaidTables t)
		{
			Answer a = new Answer();
			Dictionary<string, object> request = RaidUnderWay(t, new NameValueCollection());
			a["boss_hp"] = RaidBossHp(t, request);
			a["remnant_time"] = Math.Max(0, L(request["request_end_time"]) - Player.Now());
			a.Row(t.Requests, request);
			a.Rows(t.Coops);
			return a;
		}

		// ---------------------------------------------------------------- quest top, receive, co-op

		/// <summary>How many friends recruit for a normal request now (the home's and the quest top's count).</summary>
		long RaidRecruits()
		{
			return RaidOthers(Player.Raids[0], 0).FindAll(r => Player.Friends.Get(L(((Dictionary<string, object>)r["other"])["id"])) != null).Count;
		}

		/// <summary>The friends recruiting, and the boost under way.</summary>
		Answer RaidIndex(RaidTables t)
		{
			Answer a = new Answer();
			a["request_count"] = RaidRecruits();
			a["boost_time_second"] = BoostSeconds();
			return a;
		}

		/// <summary>The others' requests of the ranks rank to rank + 2 (QuestCoopManager's band of RANK_UP).</summary>
		Answer RaidRankList(RaidTables t, long e, NameValueCollection form)
		{
			long rank = F(form, "rank");
			Dictionary<string, object> underWay = RaidUnderWay(t, new NameValueCollection());
			List<object> list = new List<object>();
			foreach (Dictionary<string, object> r in RaidOthers(t, e)) {
				Dictionary<string, string> m = (Dictionary<string, string>)r["master"];
				Dictionary<string, object> other = (Dictionary<string, object>)r["other"];
				long mRank = Master.Int(m, "rank");
				if (mRank < rank || mRank > rank + 2) continue;
				bool joined = underWay != null && L(underWay["id"]) == L(r["id"]);
				Dictionary<string, object> item = new Dictionary<string, object>();
				item[t.MasterKey] = Master.Int(m, "id");
				item[t.Key] = r["id"];
				item["leader_name"] = other["name"];
				item["join_status"] = 1;
				item["num"] = joined ? 1 + t.Coops.Count : 1;
				item["rest_time"] = joined ? Math.Max(0, L(underWay["request_end_time"]) - Player.Now()) : RaidSeconds / 2;
				item["friend_flg"] = Player.Friends.Get(L(other["id"])) != null ? 1 : 0;
				item["boost_flg"] = 0;
				list.Add(item);
			}
			Answer a = new Answer();
			a["requests"] = list;
			return a;
		}

		/// <summary>The checks of taking part in a request of master m: one under way (1518), the rank (1503), the stamina (1501); the stamina is paid.</summary>
		Answer RaidJoin(RaidTables t, Dictionary<string, string> m)
		{
			if (RaidUnderWay(t, new NameValueCollection()) != null) return new Answer("1518");
			if (L(Member["rank"]) < Master.Int(m, "rank")) return new Answer("1503");
			long act = ActNow();
			if (act < Master.Int(m, "act")) return new Answer("1501");
			Member["act_now"] = act - Master.Int(m, "act");
			Member["act_date"] = Player.Now();
			Answer a = new Answer();
			a.Row(Player.Members, Member);
			return a;
		}

		/// <summary>The player's own request: its helpers join as restriction says (1 everyone: friends and others, 2 friends only), up to max_member with the player.</summary>
		Answer RaidReceive(RaidTables t, NameValueCollection form)
		{
			Dictionary<string, string> m = RaidMaster(t, F(form, t.MasterKey));
			Answer a = RaidJoin(t, m);
			if (a.Code != "0200") return a;
			long id = (Player.Misc.ContainsKey("raid_next_id") ? L(Player.Misc["raid_next_id"]) : 0) + 1;
			Player.Misc["raid_next_id"] = id;
			Dictionary<string, object> request = RaidPerson(t.Requests.Add(id), null);
			request["comment"] = form["comment"] ?? string.Empty;
			request[t.MasterKey] = Master.Int(m, "id");
			request["request_end_time"] = Player.Now() + RaidSeconds;
			request["join_status"] = F(form, "restriction");
			request["status"] = 1L;
			List<Dictionary<string, object>> helpers = new List<Dictionary<string, object>>(Player.Friends.All());
			if (F(form, "restriction") != 2) helpers.AddRange(Player.Others);
			for (int i = 0; i < helpers.Count && i < Master.Int(m, "max_member") - 1; i++) {
				Dictionary<string, object> coop = RaidPerson(t.Coops.Add(t.Coops.NextKey()), helpers[i]);
				coop["t_member_" + t.Infix + "request_id"] = id;
			}
			RaidLogs(t).Clear();
			a.Row(t.Requests, request);
			a.Rows(t.Coops);
			a.Rows(Player.Crystals);
			return a;
		}

		/// <summary>The player joins another's request (1507 when it is over, 1505 when it is full) as its helper.</summary>
		Answer RaidCooperation(RaidTables t, long e, NameValueCollection form)
		{
			Dictionary<string, object> r = RaidOthers(t, e).Find(x => L(x["id"]) == F(form, t.Key));
			if (r == null) return new Answer("1507");
			Dictionary<string, string> m = (Dictionary<string, string>)r["master"];
			if (Master.Int(m, "max_member") <= 1) return new Answer("1505");
			Answer a = RaidJoin(t, m);
			if (a.Code != "0200") return a;
			Dictionary<string, object> request = RaidPerson(t.Requests.Add(L(r["id"])), (Dictionary<string, object>)r["other"]);
			request[t.MasterKey] = Master.Int(m, "id");
			request["request_end_time"] = Player.Now() + RaidSeconds / 2;
			request["join_status"] = 1L;
			request["status"] = 1L;
			Dictionary<string, object> coop = RaidPerson(t.Coops.Add(t.Coops.NextKey()), null);
			coop["comment"] = form["comment"] ?? string.Empty;
			coop["t_member_" + t.Infix + "request_id"] = r["id"];
			RaidLogs(t).Clear();
			a.Row(t.Requests, request);
			a.Rows(t.Coops);
			return a;
		}

		/// <summary>The requester gives up a request that no helper has joined (1509 for another's, 1526 with helpers).</summary>
		Answer RaidCancel(RaidTables t, NameValueCollection form)
		{
			Dictionary<string, object> request = RaidUnderWay(t, form);
			if (request == null || L(request["t_member_id"]) != Player.MemberId) return new Answer("1509");
			if (t.Coops.Count > 0) return new Answer("1526");
			Answer a = new Answer();
			RaidClose(t, a);
			return a;
		}

		/// <summary>One gem raises the fallen player at once (1523 while the party stands, 1521 without a gem).</summary>
		Answer RaidRecovery(RaidTables t, NameValueCollection form)
		{
			Dictionary<string, object> request = RaidUnderWay(t, form);
			if (request == null) return new Answer("1512");
			Dictionary<string, object> self = RaidSelf(t, request);
			if (L(self["hp"]) > 0) return new Answer("1523");
			Answer a = new Answer();
			if (!PayGems(a, 1)) return new Answer("1521");
			self["hp"] = self["max_hp"];
			self["die_date"] = 0L;
			a.Row(t.Requests, request);
			a.Rows(t.Coops);
			return a;
		}

		// ---------------------------------------------------------------- the raid battle

		/// <summary>
		/// A battle call on the request under way: 1602 (with the last attacker) once its boss is
		/// down, 1607 once its time is over; else the act, if any, and the state.
		/// </summary>
		Answer RaidBattle(RaidTables t, NameValueCollection form, Action<RaidTables, Dictionary<string, object>, NameValueCollection> act)
		{
			Dictionary<string, object> request = RaidUnderWay(t, form);
			if (request == null) return new Answer("1512");
			if (RaidBossHp(t, request) <= 0) {
				Answer down = new Answer("1602");
				Dictionary<string, object> last = RaidLogs(t).FindLast(x => L(((Dictionary<string, object>)x)["damage"]) > 0) as Dictionary<string, object>;
				down["last_member_name"] = last == null ? "" : last["member_name"];
				down["last_member_damage"] = last == null ? 0 : last["damage"];
				return down;
			}
			if (L(request["request_end_time"]) <= Player.Now()) return new Answer("1607");
			if (act != null) act(t, request, form);
			Answer a = RaidState(t);
			if (act != null) a["party_attacks"] = new List<object>();
			return a;
		}

		/// <summary>The posted damage lowers the boss's HP and the posted damage to oneself the player's; the attack goes into the log.</summary>
		void RaidAttack(RaidTables t, Dictionary<string, object> request, NameValueCollection form)
		{
			Dictionary<string, object> self = RaidSelf(t, request);
			long hp = Math.Min(L(self["max_hp"]), Math.Max(0, L(self["hp"]) - F(form, "damage_oneself")));
			self["damage"] = L(self["damage"]) + F(form, "damage_enemy");
			self["hp"] = hp;
			if (hp == 0) self["die_date"] = Player.Now();
			Dictionary<string, object> log = new Dictionary<string, object>();
			log["t_member_id"] = self["t_member_id"];
			log["member_name"] = self["name"];
			log["leader_m_unit_id"] = self["leader_m_unit_id"];
			log["monster_name"] = RaidBoss(t, request)["name"];
			log["damage"] = F(form, "damage_enemy");
			log["oneself_damage"] = F(form, "damage_oneself");
			log["time"] = Player.Now();
			log["die_flg"] = hp == 0;
			log["reborn_flg"] = false;
			log["combo"] = F(form, "combo");
			log["type"] = F(form, "type");
			log["skill_id"] = F(form, "skill_id");
			log["skill_lv"] = F(form, "skill_lv");
			log["skill_unit"] = F(form, "skill_unit");
			RaidLogs(t).Add(log);
		}

		/// <summary>The player's party has fallen: it rises again RebornSeconds later.</summary>
		void RaidDie(RaidTables t, Dictionary<string, object> request, NameValueCollection form)
		{
			Dictionary<string, object> self = RaidSelf(t, request);
			self["hp"] = 0L;
			self["die_date"] = Player.Now();
		}

		Answer RaidLog(RaidTables t, NameValueCollection form)
		{
			if (RaidUnderWay(t, form) == null) return new Answer("1512");
			List<object> logs = new List<object>();
			foreach (Dictionary<string, object> log in RaidLogs(t)) {
				Dictionary<string, object> l = new Dictionary<string, object>(log);
				l["elapsed_time"] = Player.Now() - L(log["time"]);
				logs.Add(l);
			}
			Answer a = new Answer();
			a["logs"] = logs;
			return a;
		}

		/// <summary>The fallen player rises again once RebornSeconds have passed (1618 before).</summary>
		Answer RaidReborn(RaidTables t, NameValueCollection form)
		{
			Dictionary<string, object> request = RaidUnderWay(t, form);
			if (request == null) return new Answer("1512");
			Dictionary<string, object> self = RaidSelf(t, request);
			if (L(self["hp"]) <= 0 && Player.Now() - L(self["die_date"]) < RebornSeconds) return new Answer("1618");
			self["hp"] = self["max_hp"];
			self["die_date"] = 0L;
			return RaidState(t);
		}

		/// <summary>
		/// The end of the request under way, cleared (its boss down, else 1601) or timed out: the
		/// player's damage, points and best combo, the others' (contributes), and for a clear the
		/// rewards of the master (fame, money, gacha points), the boss's drop and, the first time,
		/// the request's first-clear item. The request and its helpers' rows go.
		/// </summary>
		Answer RaidEnd(RaidTables t, long e, NameValueCollection form, bool clear)
		{
			Dictionary<string, object> request = RaidUnderWay(t, form);
			if (request == null) return new Answer("1512");
			if (clear && RaidBossHp(t, request) > 0) return new Answer("1601");
			Dictionary<string, object> self = RaidSelf(t, request);
			Dictionary<string, string> m = RaidMaster(t, L(request[t.MasterKey]));
			Answer a = new Answer();
			long combo = 0;
			foreach (Dictionary<string, object> log in RaidLogs(t)) combo = Math.Max(combo, L(log["combo"]));
			a[t.MasterKey] = request[t.MasterKey];
			a["damage"] = self["damage"];
			a["contribute_point"] = L(self["damage"]) / 10;
			a["max_combo"] = combo;
			List<object> contributes = new List<object>();
			foreach (Dictionary<string, object> p in RaidPeople(t, request)) {
				if (p == self) continue;
				Dictionary<string, object> c = new Dictionary<string, object>();
				c["t_member_id"] = p["t_member_id"];
				c["name"] = p["name"];
				c["lv"] = p["lv"];
				c["rank"] = p["rank"];
				c["m_unit_id"] = p["leader_m_unit_id"];
				c["m_equip_id"] = p["leader_m_equip_id"];
				c["friend_flg"] = Player.Friends.Get(L(p["t_member_id"])) != null;
				c["damage"] = p["damage"];
				c["point"] = L(p["damage"]) / 10;
				c["max_combo"] = 0;
				contributes.Add(c);
			}
			a["contributes"] = contributes;
			if (clear) RaidRewards(t, m, RaidBoss(t, request), a);
			if (L(request["t_member_id"]) != Player.MemberId) RaidOver(e).Add(request["id"]);
			RaidClose(t, a);
			a.Row(Player.Members, Member);
			return a;
		}

		void RaidRewards(RaidTables t, Dictionary<string, string> m, Dictionary<string, string> boss, Answer a)
		{
			long fame = 0, money = 0, gacha = 0;
			for (int i = 1; i <= 3; i++) {
				long type = Master.Int(m, "item_type" + i), num = Master.Int(m, "item_num" + i);
				if (type == 3) fame += num;
				if (type == 4) money += num;
				if (type == 5) gacha += num;
			}
			long exp = Master.Int(boss, "exp") * BoostParam();
			Member["exp"] = L(Member["exp"]) + exp;
			Member["fair_name"] = L(Member["fair_name"]) + fame;
			Member["money"] = L(Member["money"]) + money;
			Member["gacha_point"] = L(Member["gacha_point"]) + gacha;
			long rank0 = L(Member["rank"]);
			foreach (Dictionary<string, string> r in Master.Rows("m_ranks")) {
				if (Master.Int(r, "fair_name") <= L(Member["fair_name"]) && Master.Int(r, "id") > L(Member["rank"])) Member["rank"] = Master.Int(r, "id");
			}
			foreach (Dictionary<string, string> lv in Master.Rows("m_levels")) {
				if (Master.Int(lv, "exp") <= L(Member["exp"]) && Master.Int(lv, "lv") > L(Member["lv"])) Member["lv"] = Master.Int(lv, "lv");
			}
			Player.Maxima();
			a["exp"] = exp;
			a["fair_name"] = fame;
			a["rank"] = L(Member["rank"]) - rank0;
			a["money"] = money;
			a["bonus"] = 0;
			a["gacha_point"] = gacha;
			a["partner_t_member_id"] = 0;
			a["gift_flg"] = false;
			a["clear_flg"] = true;
			a["clear_items"] = new List<object>();
			List<object> drops = new List<object>();
			if (Master.Int(boss, "item_type1") != 0) {
				Dictionary<string, object> d = new Dictionary<string, object>();
				d["index"] = 0;
				d["type"] = Master.Int(boss, "item_type1");
				d["id"] = Master.Int(boss, "m_item_id1");
				d["num"] = Math.Max(1, Master.Int(boss, "item_num1"));
				d["new_flg"] = Give(a, L(d["type"]), L(d["id"]), L(d["num"]));
				drops.Add(d);
			}
			a["drop_items"] = drops;
			long mId = Master.Int(m, "id");
			bool first = true;
			foreach (Dictionary<string, object> c in t.Clears.All()) first &= L(c[t.MasterKey]) != mId;
			if (first) {
				Dictionary<string, object> row = t.Clears.Add(t.Clears.NextKey());
				row[t.MasterKey] = mId;
				a.Row(t.Clears, row);
				Dictionary<string, object> f = new Dictionary<string, object>();
				f["index"] = 0;
				f["type"] = Master.Int(m, "f_item_type");
				f["id"] = Master.Int(m, "f_m_item_id");
				f["num"] = Master.Int(m, "f_item_num");
				f["new_flg"] = Give(a, L(f["type"]), L(f["id"]), L(f["num"]));
				a["first_item"] = f;
			}
		}

		/// <summary>The request under way and its helpers go, here and in the game's tables.</summary>
		void RaidClose(RaidTables t, Answer a)
		{
			foreach (Dictionary<string, object> r in t.Requests.All()) {
				t.Requests.Remove(L(r["id"]));
				a.Delete(t.Requests, L(r["id"]));
			}
			foreach (Dictionary<string, object> c in t.Coops.All()) {
				t.Coops.Remove(L(c["id"]));
				a.Delete(t.Coops, L(c["id"]));
			}
			RaidLogs(t).Clear();
		}
	}
}

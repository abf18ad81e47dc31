// Stands in for the game server's records of its one player: the member and the rows of each
// user table (t_*) that the game keeps a copy of, with the columns of the local tables, so that
// an answer can carry whole rows (the game writes them with INSERT OR REPLACE).
using System;
using System.Collections.Generic;
using System.Text;

namespace ServerStandIn
{
	/// <summary>The player's rows of one user table, by key (id, or the stage id for the stage tables).</summary>
	public sealed class Table
	{
		public readonly string Name;
		public readonly string Key;
		readonly string[] m_columns;
		readonly HashSet<string> m_text;
		readonly SortedDictionary<long, Dictionary<string, object>> m_rows = new SortedDictionary<long, Dictionary<string, object>>();

		public Table(string name, string columns, string textColumns, string key = "id")
		{
			Name = name;
			Key = key;
			m_columns = columns.Split(',');
			m_text = new HashSet<string>(textColumns.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
		}

		/// <summary>A new row (every column 0, text ""), kept under its key.</summary>
		public Dictionary<string, object> Add(long key)
		{
			Dictionary<string, object> row = new Dictionary<string, object>();
			foreach (string c in m_columns) row[c] = m_text.Contains(c) ? (object)string.Empty : 0L;
			row[Key] = key;
			m_rows[key] = row;
			return row;
		}

		public Dictionary<string, object> Get(long key)
		{
			Dictionary<string, object> row;
			return m_rows.TryGetValue(key, out row) ? row : null;
		}

		public bool Remove(long key) { return m_rows.Remove(key); }

		/// <summary>Keeps a whole row under its key (as read back from a saved state).</summary>
		public void Put(Dictionary<string, object> row) { m_rows[Player.L(row[Key])] = row; }

		public IEnumerable<Dictionary<string, object>> All() { return new List<Dictionary<string, object>>(m_rows.Values); }

		public int Count { get { return m_rows.Count; } }

		public long NextKey() { long max = 0; foreach (long k in m_rows.Keys) max = Math.Max(max, k); return max + 1; }
	}

	/// <summary>
	/// The raid (request) tables of one request event, named with its infix ("", "e_gorgeous_", "e_quest_2_")
	/// as the game's tables and form keys are: the request under way (at most one), its helpers, the requests cleared.
	/// </summary>
	public sealed class RaidTables
	{
		const string Person = "t_member_id,comment,damage,hp,max_hp,die_date,name,lv,rank,total_power,unread_bbs,leader_m_unit_id,leader_m_equip_id,leader_killer_flg";
		public readonly string Infix;
		public readonly Table Requests, Coops, Clears;

		public RaidTables(string infix)
		{
			Infix = infix;
			Requests = new Table("t_member_" + infix + "requests", "id," + MasterKey + ",request_end_time,join_status,status," + Person, "comment,name");
			Coops = new Table("t_member_" + infix + "request_coops", "id,t_member_" + infix + "request_id," + Person, "comment,name");
			Clears = new Table("t_member_" + infix + "request_clears", "id," + MasterKey, "");
		}

		/// <summary>The key of a request of the master (m_request_id, m_e_gorgeous_request_id, ...).</summary>
		public string MasterKey { get { return "m_" + Infix + "request_id"; } }
		/// <summary>The key of a request under way (t_request_id, t_e_gorgeous_request_id, ...).</summary>
		public string Key { get { return "t_" + Infix + "request_id"; } }
	}

	public sealed class Player
	{
		public readonly Master Master;

		public readonly Table Members = new Table("t_members",
			"id,name,exp,lv,fair_name,rank,money,gacha_point,main_t_member_deck_id,main_t_member_deck_second_id,act_now,act_max,act_date,gp,gp_max,gp_date,unit_max,equip_max,cost_max,last_login_date,login_gacha_status,m_gacha_status,l_gacha_status,a_gacha_status,f_gacha_status,tutorial,invite_id,secret_key,seed,friend_request_count,present_count,unread_count,version,data_version,last_charge_date,platform,campaign_version,gacha_version,message_count,daily_mission_count",
			"name,last_login_date,invite_id,secret_key,seed,version,data_version,last_charge_date");
		public readonly Table Units = new Table("t_member_units",
			"id,m_unit_id,nature_type,rare,cost,lv,max_lv,exp,limit_count,hp,atk,skill_lv,deck_flg,t_equip_id_1,t_equip_id_2,t_equip_id_3,t_equip_id_4,t_equip_id_5,t_equip_id_6,equip_cost,created,lock_flg", "");
		public readonly Table Equips = new Table("t_member_equips",
			"id,m_equip_id,m_equip_skill_id,rare,cost,lv,max_lv,exp,limit_count,hp,atk,equip_flg,created,lock_flg", "");
		public readonly Table Decks = new Table("t_member_deck_seconds", DeckColumns(), "");
		public readonly Table Battles = new Table("t_member_battles", "id,tmp", "tmp");
		public readonly Table Stages = new Table("t_member_stages", "m_stage_id,clear_flg", "", "m_stage_id");
		public readonly Table EventStages = new Table("t_member_e_dekirumon_stages", "m_e_dekirumon_stage_id,clear_flg", "", "m_e_dekirumon_stage_id");
		public readonly Table DayStages = new Table("t_member_day_stages", "m_day_stage_id,clear_flg", "", "m_day_stage_id");
		public readonly Table Missions = new Table("t_member_missions", "id,m_mission_id,receive_flg", "");
		public readonly Table Friends = new Table("t_member_friends",
			"id,t_member_id,invite_id,name,lv,fair_name,rank,total_power,last_login_date,leader_m_unit_id,m_equip_id,equip_lv,equip_limit_count,leader_skill_lv,leader_limit_count,leader_lv,leader_lv_max,leader_hp,leader_atk,created",
			"invite_id,name");
		public readonly Table Crystals = new Table("t_member_crystals", "id,num", "");
		public readonly Table Logins = new Table("t_member_logins", "id,login_count,continue_login_count,last_login_date", "");
		public readonly Table UnitBooks = new Table("t_member_unit_books", "id,m_unit_ids", "m_unit_ids");
		public readonly Table EquipBooks = new Table("t_member_equip_books", "id,m_equip_ids", "m_equip_ids");

		/// <summary>Presents waiting in the present box: t_present_id, item_type, m_item_id, item_num, message, created.</summary>
		public readonly List<Dictionary<string, object>> Presents = new List<Dictionary<string, object>>();
		public long NextPresentId = 1;
		/// <summary>Notices: t_info_id, info_type, title, body, read_flg, created.</summary>
		public readonly List<Dictionary<string, object>> Infos = new List<Dictionary<string, object>>();
		/// <summary>The m_stage_id of the dungeon under way (dungeon/start to dungeon/clear), 0 when none.</summary>
		public long StageUnderWay;
		public string SecretCode = string.Empty;
		public long MaxCombo, TotalCombo, MaxAttack, TotalOverkill;
		/// <summary>Companions who are not friends (rows shaped as t_member_friends).</summary>
		public readonly List<Dictionary<string, object>> Others = new List<Dictionary<string, object>>();
		/// <summary>The drops promised by dungeon/start (drop_flgs entries), given at dungeon/clear.</summary>
		public readonly List<Dictionary<string, object>> Drops = new List<Dictionary<string, object>>();
		public long PartnerId;
		public readonly Table Boosts = new Table("t_member_boosts",
			"id,t_member_id,m_boost_id,type,param,time,use_item_type,use_item_num,end_date,created,del_flg", "end_date,created");
		/// <summary>Friend requests the player has had (rows shaped as t_member_friends), and the ids of those the player sent.</summary>
		public readonly List<Dictionary<string, object>> Requests = new List<Dictionary<string, object>>();
		public readonly List<object> SentRequests = new List<object>();
		/// <summary>Small values kept for one endpoint each: the day of the daily missions and their flags, used pins, invite, age, ...</summary>
		public readonly Dictionary<string, object> Misc = new Dictionary<string, object>();
		public readonly List<object> Orders = new List<object>();
		/// <summary>The raid tables of each request event, by Dungeon.EVENT: 0 the normal requests, 1 gorgeous, 3 quest_2.</summary>
		public readonly Dictionary<long, RaidTables> Raids = new Dictionary<long, RaidTables> {
			{ 0, new RaidTables("") }, { 1, new RaidTables("e_gorgeous_") }, { 3, new RaidTables("e_quest_2_") } };

		public Player(Master master)
		{
			Master = master;
		}

		Table[] Tables
		{
			get {
				List<Table> tables = new List<Table> { Members, Units, Equips, Decks, Battles, Stages, EventStages, DayStages, Missions, Friends, Crystals, Logins, UnitBooks, EquipBooks, Boosts };
				foreach (RaidTables raid in Raids.Values) tables.AddRange(new Table[] { raid.Requests, raid.Coops, raid.Clears });
				return tables.ToArray();
			}
		}

		/// <summary>The whole state as JSON text (GameServer keeps it in a file when given one).</summary>
		public string Save()
		{
			Dictionary<string, object> state = new Dictionary<string, object>();
			foreach (Table t in Tables) state[t.Name] = t.All();
			state["presents"] = Presents;
			state["infos"] = Infos;
			state["others"] = Others;
			state["drops"] = Drops;
			state["member_id"] = MemberId;
			state["next_present_id"] = NextPresentId;
			state["stage_under_way"] = StageUnderWay;
			state["secret_code"] = SecretCode;
			state["partner_id"] = PartnerId;
			state["records"] = new long[] { MaxCombo, TotalCombo, MaxAttack, TotalOverkill };
			state["requests"] = Requests;
			state["sent_requests"] = SentRequests;
			state["misc"] = Misc;
			state["orders"] = Orders;
			return System.Text.Json.JsonSerializer.Serialize(state);
		}

		/// <summary>A player as Save wrote it.</summary>
		public static Player Restore(Master master, string json)
		{
			Player p = new Player(master);
			Dictionary<string, object> state = (Dictionary<string, object>)Value(System.Text.Json.JsonDocument.Parse(json).RootElement);
			foreach (Table t in p.Tables) {
				foreach (object row in (List<object>)state[t.Name]) t.Put((Dictionary<string, object>)row);
			}
			foreach (object o in (List<object>)state["presents"]) p.Presents.Add((Dictionary<string, object>)o);
			foreach (object o in (List<object>)state["infos"]) p.Infos.Add((Dictionary<string, object>)o);
			foreach (object o in (List<object>)state["others"]) p.Others.Add((Dictionary<string, object>)o);
			foreach (object o in (List<object>)state["drops"]) p.Drops.Add((Dictionary<string, object>)o);
			p.MemberId = L(state["member_id"]);
			p.NextPresentId = L(state["next_present_id"]);
			p.StageUnderWay = L(state["stage_under_way"]);
			p.SecretCode = (string)state["secret_code"];
			p.PartnerId = L(state["partner_id"]);
			foreach (object o in (List<object>)state["requests"]) p.Requests.Add((Dictionary<string, object>)o);
			p.SentRequests.AddRange((List<object>)state["sent_requests"]);
			foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)state["misc"]) p.Misc[kv.Key] = kv.Value;
			p.Orders.AddRange((List<object>)state["orders"]);
			List<object> records = (List<object>)state["records"];
			p.MaxCombo = L(records[0]);
			p.TotalCombo = L(records[1]);
			p.MaxAttack = L(records[2]);
			p.TotalOverkill = L(records[3]);
			return p;
		}

		// JSON -> the values the rows hold: long, double, string, bool, null, lists and dictionaries
		static object Value(System.Text.Json.JsonElement e)
		{
			switch (e.ValueKind) {
			case System.Text.Json.JsonValueKind.Object:
				Dictionary<string, object> d = new Dictionary<string, object>();
				foreach (System.Text.Json.JsonProperty p in e.EnumerateObject()) d[p.Name] = Value(p.Value);
				return d;
			case System.Text.Json.JsonValueKind.Array:
				List<object> l = new List<object>();
				foreach (System.Text.Json.JsonElement i in e.EnumerateArray()) l.Add(Value(i));
				return l;
			case System.Text.Json.JsonValueKind.Number:
				long n;
				return e.TryGetInt64(out n) ? (object)n : e.GetDouble();
			case System.Text.Json.JsonValueKind.String: return e.GetString();
			case System.Text.Json.JsonValueKind.True: return true;
			case System.Text.Json.JsonValueKind.False: return false;
			default: return null;
			}
		}

		public Dictionary<string, object> Member { get { return Members.Get(MemberId); } }
		public long MemberId;

		public static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		static string DeckColumns()
		{
			StringBuilder sb = new StringBuilder("id,t_member_id,total_power,total_hp,created");
			for (int n = 1; n <= 7; n++) {
				sb.Append(",t_unit_id_").Append(n);
				for (int e = 1; e <= 6; e++) sb.Append(",t_equip_id_").Append(n).Append('_').Append(e);
				sb.Append(",equip_cost_").Append(n).Append(",total_hp_").Append(n).Append(",total_atk_").Append(n);
			}
			return sb.ToString();
		}

		public static long L(object v)
		{
			if (v == null) return 0;
			if (v is long) return (long)v;
			if (v is int) return (int)v;
			if (v is double) return (long)(double)v;
			long r;
			return long.TryParse(v.ToString(), out r) ? r : 0;
		}

		/// <summary>A unit of master id mUnitId at level 1, as the unit master gives it.</summary>
		public Dictionary<string, object> GiveUnit(long mUnitId)
		{
			Dictionary<string, string> m = Master.Find("m_units", mUnitId);
			Dictionary<string, object> u = Units.Add(Units.NextKey());
			u["m_unit_id"] = mUnitId;
			u["nature_type"] = Master.Int(m, "nature_type");
			u["rare"] = Master.Int(m, "rare");
			u["cost"] = Master.Int(m, "cost");
			u["lv"] = 1L;
			u["max_lv"] = Master.Int(m, "max_lv_min");
			u["hp"] = Master.Int(m, "hp_default");
			u["atk"] = Master.Int(m, "atk_default");
			u["skill_lv"] = 1L;
			u["created"] = Now();
			AddToBook(UnitBooks, "m_unit_ids", mUnitId);
			return u;
		}

		/// <summary>An equipment of master id mEquipId at level 1.</summary>
		public Dictionary<string, object> GiveEquip(long mEquipId)
		{
			Dictionary<string, string> m = Master.Find("m_equips", mEquipId);
			Dictionary<string, object> e = Equips.Add(Equips.NextKey());
			e["m_equip_id"] = mEquipId;
			e["rare"] = Master.Int(m, "rare");
			e["cost"] = Master.Int(m, "cost");
			e["lv"] = 1L;
			e["max_lv"] = Master.Int(m, "max_lv_min");
			e["hp"] = Master.Int(m, "hp_default");
			e["atk"] = Master.Int(m, "atk_default");
			e["created"] = Now();
			AddToBook(EquipBooks, "m_equip_ids", mEquipId);
			return e;
		}

		static void AddToBook(Table book, string column, long id)
		{
			Dictionary<string, object> row = book.Get(1) ?? book.Add(1);
			string ids = (string)row[column];
			foreach (string s in ids.Split(',')) if (s == id.ToString()) return;
			row[column] = ids.Length == 0 ? id.ToString() : ids + "," + id;
		}

		/// <summary>The deck's totals from its units (and their equipment): total_hp_n, total_atk_n, total_hp, total_power.</summary>
		public void Total(Dictionary<string, object> deck)
		{
			long hp = 0, power = 0;
			for (int n = 1; n <= 7; n++) {
				Dictionary<string, object> u = Units.Get(L(deck["t_unit_id_" + n]));
				long uhp = 0, uatk = 0, cost = 0;
				if (u != null) {
					uhp = L(u["hp"]);
					uatk = L(u["atk"]);
					for (int e = 1; e <= 6; e++) {
						Dictionary<string, object> eq = Equips.Get(L(deck["t_equip_id_" + n + "_" + e]));
						if (eq != null) { uhp += L(eq["hp"]); uatk += L(eq["atk"]); cost += L(eq["cost"]); }
					}
				}
				deck["total_hp_" + n] = uhp;
				deck["total_atk_" + n] = uatk;
				deck["equip_cost_" + n] = cost;
				hp += uhp;
				power += uhp + uatk;
			}
			deck["total_hp"] = hp;
			deck["total_power"] = power;
		}

		/// <summary>act_max and cost_max as the rank and level masters give them.</summary>
		public void Maxima()
		{
			Dictionary<string, object> m = Member;
			foreach (Dictionary<string, string> r in Master.Rows("m_ranks")) if (Master.Int(r, "id") == L(m["rank"])) m["act_max"] = Master.Int(r, "act");
			foreach (Dictionary<string, string> l in Master.Rows("m_levels")) if (Master.Int(l, "lv") == L(m["lv"])) m["cost_max"] = Master.Int(l, "cost");
		}
	}
}

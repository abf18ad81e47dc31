// Stands in for the game server's API of awakening (kakusei) and the Dekirumon event: the
// awakening points by attribute that the event's battles give, the points each unit has taken,
// the awakening itself, and the event's dungeon and ranking. Same rules as Api.cs: the state
// changes as the endpoint's name says, and the answer carries what the caller reads and the
// changed rows.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace ServerStandIn
{
	public sealed partial class Api
	{
		/// <summary>The attributes of the points, in POINT_TYPE's order (fire: attack, water: HP, earth: rarity, wind: skill).</summary>
		static readonly string[] PointNames = { "flame", "water", "ground", "wind" };
		/// <summary>The ranked records, as the keys of events/dekirumon_ranking/index name them.</summary>
		static readonly string[] EventRecords = { "max_combo", "total_combo", "max_attack", "total_overkill" };

		/// <summary>The event's dungeon: a party of 1 and 2 stars only (the rule that DungeonSelect's texts of 0222 and 0223 state).</summary>
		Course Dekirumon { get { return new Course { StageKey = "m_e_dekirumon_stage_id", Stages = "m_e_dekirumon_stages", GroupColumn = "m_e_dekirumon_monster_group_id", Groups = "m_e_dekirumon_monster_groups", Records = Player.EventStages, MaxRare = 2 }; } }

		/// <summary>Four counts kept in Misc under key: the player's points ("mana_points"), those a unit has taken ("kakusei_used_" and its id), or the player's records in the event's battles ("dekirumon_records", in EventRecords' order).</summary>
		List<object> Points(string key)
		{
			if (!Player.Misc.ContainsKey(key)) Player.Misc[key] = new List<object> { 0L, 0L, 0L, 0L };
			return (List<object>)Player.Misc[key];
		}

		/// <summary>The clear of an event stage adds its points to the attribute of its dungeon: mana_point is the count before, mana_point_get the points got.</summary>
		Answer DekirumonClear(NameValueCollection form)
		{
			Answer a = DungeonClear(form, Dekirumon);
			if (a.Code != "0200") return a;
			long stageId = F(form, "m_e_dekirumon_stage_id");
			long get = Master.Int(Master.Find("m_e_dekirumon_stages", stageId), "point");
			foreach (Dictionary<string, string> d in Master.Rows("m_e_dekirumon_dungeons")) {
				long first = Master.Int(d, "stage_id");
				if (stageId < first || stageId >= first + Master.Int(d, "stage_num")) continue;
				List<object> points = Points("mana_points");
				int n = (int)Master.Int(d, "nature_type") - 1;
				a["mana_point"] = L(points[n]);
				points[n] = L(points[n]) + get;
			}
			a["mana_point_get"] = get;
			// The event's own records, which its ranking counts.
			List<object> records = Points("dekirumon_records");
			records[0] = Math.Max(L(records[0]), F(form, "max_combo"));
			records[1] = L(records[1]) + F(form, "total_combo");
			records[2] = Math.Max(L(records[2]), F(form, "max_attack"));
			records[3] = L(records[3]) + F(form, "total_overkill");
			return a;
		}

		/// <summary>The player's points, those the unit has taken, and the awakening tiers of the posted kakusei_id (one a rarity).</summary>
		Answer KakuseiIndex(NameValueCollection form)
		{
			List<object> points = Points("mana_points");
			List<object> used = Points("kakusei_used_" + F(form, "base_t_unit_id"));
			Answer a = new Answer();
			for (int i = 0; i < PointNames.Length; i++) {
				a["point_" + PointNames[i]] = L(points[i]);
				a["use_point_" + PointNames[i]] = L(used[i]);
			}
			List<Dictionary<string, string>> tiers = Master.Rows("m_kakuseis").FindAll(k => Master.Int(k, "kakusei_id") == F(form, "kakusei_id"));
			tiers.Sort((x, y) => Master.Int(x, "rare").CompareTo(Master.Int(y, "rare")));
			List<object> list = new List<object>();
			foreach (Dictionary<string, string> k in tiers) {
				Dictionary<string, object> tier = new Dictionary<string, object>();
				foreach (string column in new string[] { "atk_max", "hp_max", "rare_max", "skill_max", "atk_offset", "hp_offset" }) tier[column] = Master.Int(k, column);
				list.Add(tier);
			}
			a["m_kakusei"] = list;
			return a;
		}

		/// <summary>
		/// The unit takes the posted totals of points (the player pays the difference) and the posted
		/// attack, HP, rarity and skill level; a new rarity makes it its group's unit of that rarity.
		/// </summary>
		Answer KakuseiExec(NameValueCollection form)
		{
			long unitId = F(form, "base_t_unit_id");
			Dictionary<string, object> unit = Player.Units.Get(unitId);
			if (unit == null) return new Answer("0503");
			List<object> points = Points("mana_points");
			List<object> used = Points("kakusei_used_" + unitId);
			for (int i = 0; i < PointNames.Length; i++) {
				long total = F(form, "point_" + PointNames[i]);
				points[i] = L(points[i]) - (total - L(used[i]));
				used[i] = total;
			}
			unit["atk"] = F(form, "base_unit_atk");
			unit["hp"] = F(form, "base_unit_hp");
			unit["skill_lv"] = F(form, "base_unit_skill_lv");
			long rare = F(form, "base_unit_rare");
			long group = Master.Int(Master.Find("m_units", L(unit["m_unit_id"])), "kakusei_id");
			Dictionary<string, string> next = Master.Rows("m_units").Find(m => Master.Int(m, "kakusei_id") == group && Master.Int(m, "rare") == rare);
			if (rare != L(unit["rare"]) && next != null) {
				unit["m_unit_id"] = Master.Int(next, "id");
				unit["cost"] = Master.Int(next, "cost");
			}
			unit["rare"] = rare;
			Answer a = new Answer();
			a.Row(Player.Units, unit);
			return a;
		}

		/// <summary>The player's records in the event's battles, their places, and the next place up with its record (0 and 0 for the first).</summary>
		Answer DekirumonRanking(NameValueCollection form)
		{
			Answer a = new Answer();
			List<object> records = Points("dekirumon_records");
			for (int i = 0; i < EventRecords.Length; i++) {
				string type = EventRecords[i];
				List<Dictionary<string, object>> rows = RankRows(type, false, L(records[i]));
				int me = rows.FindIndex(x => L(x["id"]) == Player.MemberId);
				a[type] = rows[me][type];
				a["ranking_" + type] = rows[me]["ranking"];
				a["ranking_next_rank_" + type] = me > 0 ? rows[me - 1]["ranking"] : 0L;
				a["next_rank_" + type] = me > 0 ? rows[me - 1][type] : 0L;
			}
			return a;
		}
	}
}

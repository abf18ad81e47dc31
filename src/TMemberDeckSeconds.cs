/*
 * Reads and writes rows of local SQL tables through the inherited query object qr, and turns each
 * result row into a plain object whose constructor copies columns by name. Every query method here
 * keeps the same order on qr: Execute the statement, Bind any ? parameters in placeholder order,
 * Step through the rows, then Release, which must run before qr is used again. Downloads are keyed
 * by asset bundle name and equipment by row id. Equipment reads join member rows with master rows,
 * so one object carries both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one deck row: overall totals, then seven numbered groups, each with a unit id, six equip
/// ids, an equip cost and per-group hp and atk totals. Property names match column names exactly,
/// so renaming a column means changing both the property and its GetInteger key.
/// </summary>
public class t_member_deck_seconds {
     
	/// <summary>
	/// Every column is read with GetInteger, so all of them must hold integers. In t_equip_id_n_m,
	/// n is the group and m the position within it; for example, t_equip_id_3_2 sits in group 3
	/// next to t_unit_id_3.
	/// </summary>
	public t_member_deck_seconds(SQLiteQuery qr) {
		id = qr.GetInteger("id");
		t_member_id = qr.GetInteger("t_member_id");
		total_power = qr.GetInteger("total_power");
		total_hp = qr.GetInteger("total_hp");
		t_unit_id_1 = qr.GetInteger("t_unit_id_1");
		t_equip_id_1_1 = qr.GetInteger("t_equip_id_1_1");
		t_equip_id_1_2 = qr.GetInteger("t_equip_id_1_2");
		t_equip_id_1_3 = qr.GetInteger("t_equip_id_1_3");
		t_equip_id_1_4 = qr.GetInteger("t_equip_id_1_4");
		t_equip_id_1_5 = qr.GetInteger("t_equip_id_1_5");
		t_equip_id_1_6 = qr.GetInteger("t_equip_id_1_6");
		equip_cost_1 = qr.GetInteger("equip_cost_1");
		total_hp_1 = qr.GetInteger("total_hp_1");
		total_atk_1 = qr.GetInteger("total_atk_1");
		t_unit_id_2 = qr.GetInteger("t_unit_id_2");
		t_equip_id_2_1 = qr.GetInteger("t_equip_id_2_1");
		t_equip_id_2_2 = qr.GetInteger("t_equip_id_2_2");
		t_equip_id_2_3 = qr.GetInteger("t_equip_id_2_3");
		t_equip_id_2_4 = qr.GetInteger("t_equip_id_2_4");
		t_equip_id_2_5 = qr.GetInteger("t_equip_id_2_5");
		t_equip_id_2_6 = qr.GetInteger("t_equip_id_2_6");
		equip_cost_2 = qr.GetInteger("equip_cost_2");
		total_hp_2 = qr.GetInteger("total_hp_2");
		total_atk_2 = qr.GetInteger("total_atk_2");
		t_unit_id_3 = qr.GetInteger("t_unit_id_3");
		t_equip_id_3_1 = qr.GetInteger("t_equip_id_3_1");
		t_equip_id_3_2 = qr.GetInteger("t_equip_id_3_2");
		t_equip_id_3_3 = qr.GetInteger("t_equip_id_3_3");
		t_equip_id_3_4 = qr.GetInteger("t_equip_id_3_4");
		t_equip_id_3_5 = qr.GetInteger("t_equip_id_3_5");
		t_equip_id_3_6 = qr.GetInteger("t_equip_id_3_6");
		equip_cost_3 = qr.GetInteger("equip_cost_3");
		total_hp_3 = qr.GetInteger("total_hp_3");
		total_atk_3 = qr.GetInteger("total_atk_3");
		t_unit_id_4 = qr.GetInteger("t_unit_id_4");
		t_equip_id_4_1 = qr.GetInteger("t_equip_id_4_1");
		t_equip_id_4_2 = qr.GetInteger("t_equip_id_4_2");
		t_equip_id_4_3 = qr.GetInteger("t_equip_id_4_3");
		t_equip_id_4_4 = qr.GetInteger("t_equip_id_4_4");
		t_equip_id_4_5 = qr.GetInteger("t_equip_id_4_5");
		t_equip_id_4_6 = qr.GetInteger("t_equip_id_4_6");
		equip_cost_4 = qr.GetInteger("equip_cost_4");
		total_hp_4 = qr.GetInteger("total_hp_4");
		total_atk_4 = qr.GetInteger("total_atk_4");
		t_unit_id_5 = qr.GetInteger("t_unit_id_5");
		t_equip_id_5_1 = qr.GetInteger("t_equip_id_5_1");
		t_equip_id_5_2 = qr.GetInteger("t_equip_id_5_2");
		t_equip_id_5_3 = qr.GetInteger("t_equip_id_5_3");
		t_equip_id_5_4 = qr.GetInteger("t_equip_id_5_4");
		t_equip_id_5_5 = qr.GetInteger("t_equip_id_5_5");
		t_equip_id_5_6 = qr.GetInteger("t_equip_id_5_6");
		equip_cost_5 = qr.GetInteger("equip_cost_5");
		total_hp_5 = qr.GetInteger("total_hp_5");
		total_atk_5 = qr.GetInteger("total_atk_5");
		t_unit_id_6 = qr.GetInteger("t_unit_id_6");
		t_equip_id_6_1 = qr.GetInteger("t_equip_id_6_1");
		t_equip_id_6_2 = qr.GetInteger("t_equip_id_6_2");
		t_equip_id_6_3 = qr.GetInteger("t_equip_id_6_3");
		t_equip_id_6_4 = qr.GetInteger("t_equip_id_6_4");
		t_equip_id_6_5 = qr.GetInteger("t_equip_id_6_5");
		t_equip_id_6_6 = qr.GetInteger("t_equip_id_6_6");
		equip_cost_6 = qr.GetInteger("equip_cost_6");
		total_hp_6 = qr.GetInteger("total_hp_6");
		total_atk_6 = qr.GetInteger("total_atk_6");
		t_unit_id_7 = qr.GetInteger("t_unit_id_7");
		t_equip_id_7_1 = qr.GetInteger("t_equip_id_7_1");
		t_equip_id_7_2 = qr.GetInteger("t_equip_id_7_2");
		t_equip_id_7_3 = qr.GetInteger("t_equip_id_7_3");
		t_equip_id_7_4 = qr.GetInteger("t_equip_id_7_4");
		t_equip_id_7_5 = qr.GetInteger("t_equip_id_7_5");
		t_equip_id_7_6 = qr.GetInteger("t_equip_id_7_6");
		equip_cost_7 = qr.GetInteger("equip_cost_7");
		total_hp_7 = qr.GetInteger("total_hp_7");
		total_atk_7 = qr.GetInteger("total_atk_7");
		created = qr.GetInteger("created");
	}
	
	public int id {get; set;}
	public int t_member_id {get; set;}
	public int total_power {get; set;}
	public int total_hp {get; set;}
	public int t_unit_id_1 {get; set;}
	public int t_equip_id_1_1 {get; set;}
	public int t_equip_id_1_2 {get; set;}
	public int t_equip_id_1_3 {get; set;}
	public int t_equip_id_1_4 {get; set;}
	public int t_equip_id_1_5 {get; set;}
	public int t_equip_id_1_6 {get; set;}
	public int equip_cost_1 {get; set;}
	public int total_hp_1 {get; set;}
	public int total_atk_1 {get; set;}
	public int t_unit_id_2 {get; set;}
	public int t_equip_id_2_1 {get; set;}
	public int t_equip_id_2_2 {get; set;}
	public int t_equip_id_2_3 {get; set;}
	public int t_equip_id_2_4 {get; set;}
	public int t_equip_id_2_5 {get; set;}
	public int t_equip_id_2_6 {get; set;}
	public int equip_cost_2 {get; set;}
	public int total_hp_2 {get; set;}
	public int total_atk_2 {get; set;}
	public int t_unit_id_3 {get; set;}
	public int t_equip_id_3_1 {get; set;}
	public int t_equip_id_3_2 {get; set;}
	public int t_equip_id_3_3 {get; set;}
	public int t_equip_id_3_4 {get; set;}
	public int t_equip_id_3_5 {get; set;}
	public int t_equip_id_3_6 {get; set;}
	public int equip_cost_3 {get; set;}
	public int total_hp_3 {get; set;}
	public int total_atk_3 {get; set;}
	public int t_unit_id_4 {get; set;}
	public int t_equip_id_4_1 {get; set;}
	public int t_equip_id_4_2 {get; set;}
	public int t_equip_id_4_3 {get; set;}
	public int t_equip_id_4_4 {get; set;}
	public int t_equip_id_4_5 {get; set;}
	public int t_equip_id_4_6 {get; set;}
	public int equip_cost_4 {get; set;}
	public int total_hp_4 {get; set;}
	public int total_atk_4 {get; set;}
	public int t_unit_id_5 {get; set;}
	public int t_equip_id_5_1 {get; set;}
	public int t_equip_id_5_2 {get; set;}
	public int t_equip_id_5_3 {get; set;}
	public int t_equip_id_5_4 {get; set;}
	public int t_equip_id_5_5 {get; set;}
	public int t_equip_id_5_6 {get; set;}
	public int equip_cost_5 {get; set;}
	public int total_hp_5 {get; set;}
	public int total_atk_5 {get; set;}
	public int t_unit_id_6 {get; set;}
	public int t_equip_id_6_1 {get; set;}
	public int t_equip_id_6_2 {get; set;}
	public int t_equip_id_6_3 {get; set;}
	public int t_equip_id_6_4 {get; set;}
	public int t_equip_id_6_5 {get; set;}
	public int t_equip_id_6_6 {get; set;}
	public int equip_cost_6 {get; set;}
	public int total_hp_6 {get; set;}
	public int total_atk_6 {get; set;}
	public int t_unit_id_7 {get; set;}
	public int t_equip_id_7_1 {get; set;}
	public int t_equip_id_7_2 {get; set;}
	public int t_equip_id_7_3 {get; set;}
	public int t_equip_id_7_4 {get; set;}
	public int t_equip_id_7_5 {get; set;}
	public int t_equip_id_7_6 {get; set;}
	public int equip_cost_7 {get; set;}
	public int total_hp_7 {get; set;}
	public int total_atk_7 {get; set;}
	public int created {get; set;}
	public int modified {get; set;}

}
/// <summary>
/// Keeps one t_member_downloads row per asset bundle name, with its version and crc32 stored as
/// strings.
/// </summary>
public class TMemberDownload : BaseModel {

	public TMemberDownload() : base() {}

	/// <summary>
	/// Returns the row with this id. When no row matches, it returns the empty object made by the
	/// parameterless constructor, not null. If several rows matched, the last one stepped would
	/// replace the earlier ones.
	/// </summary>
	public t_member_downloads getData(int id) {
		this.qr.Execute("SELECT * FROM t_member_downloads WHERE id=?;");
		this.qr.Bind(id);
		var rtn = new t_member_downloads();
		while (this.qr.Step()) {
			rtn = new t_member_downloads(this.qr);
		}
		this.qr.Release();
		return rtn;
	}
	
	// 全取得
	public Dictionary<string, t_member_downloads> getAllData() {
		// Maps assetbundle_name to its row. When two rows share a name, the later row overwrites
		// the earlier one instead of throwing, so the result has one entry per distinct name.
		var dicDownloaded = new Dictionary<string, t_member_downloads>();
		this.qr.Execute("SELECT * FROM t_member_downloads;");
		t_member_downloads t = null;
		while (this.qr.Step()) {
			t = new t_member_downloads(this.qr);
			if (dicDownloaded.ContainsKey(t.assetbundle_name)) {
				dicDownloaded[t.assetbundle_name] = t;
			} else {
				dicDownloaded.Add(t.assetbundle_name, t);
			}
		}
		this.qr.Release();
		return dicDownloaded;
	}

	// Insert・Update
	public void SetRecord(string assetBundleName, string version, string crc32, bool isInsert = true) {
		// isInsert picks the statement: true adds a new row, and false rewrites the row whose
		// assetbundle_name equals assetBundleName. Both statements take the same three values
		// first, so the Bind calls below must stay in placeholder order.
		var sqlStr = string.Empty;
		if (isInsert) {
			sqlStr = "INSERT INTO t_member_downloads(assetbundle_name, version, crc32) VALUES (?,?,?);";
		} else {
			sqlStr = "UPDATE t_member_downloads SET assetbundle_name = ?,version = ?, crc32 = ? WHERE assetbundle_name = ? ";
		}
		this.qr.Execute(sqlStr);
		this.qr.Bind(assetBundleName);
		this.qr.Bind(version);
		this.qr.Bind(crc32);
		// Only the UPDATE has a fourth placeholder, in its WHERE clause, so the name is bound a
		// second time on that path alone; the INSERT has exactly three.
		if (!isInsert) {
			this.qr.Bind(assetBundleName);
		}
		// A single Step runs the write, and its return value is not used.
		this.qr.Step();
		this.qr.Release();
	}
}
public class t_member_downloads {
	
	public t_member_downloads() {}
	public t_member_downloads(SQLiteQuery qr) {
		id = qr.GetInteger("id");
		assetbundle_name = qr.GetString("assetbundle_name");
		version = qr.GetString("version");
		crc32 = qr.GetString("crc32");
	}
	
	public int id {get; set;}
	public string assetbundle_name {get; set;}
	public string version {get; set;}
	public string crc32 {get; set;}
}
/// <summary>
/// Reads member equipment rows, either alone or joined with m_equips, and marks a row as equipped.
/// </summary>
public class TMemberEquip : BaseModel {

	public TMemberEquip() : base() {}

	/// <summary>
	/// Returns null when no row has this id.
	/// </summary>
	public t_member_equips getForId(int id) {
		t_member_equips result = null;
		this.qr.Execute("SELECT * FROM t_member_equips WHERE id = ?;");
		this.qr.Bind(id);
		while (this.qr.Step()) {
			result = new t_member_equips(this.qr);
		}
		this.qr.Release();
		return result;
	}
	
	/// <summary>
	/// Joins each t_member_equips row to its m_equips row through m_equip_id, so equipment without
	/// a matching master row is left out. Rows arrive in TE.id order and are keyed by the id that
	/// the row object reads. An empty result gives an empty dictionary, and a repeated key makes
	/// Add throw.
	/// </summary>
	public Dictionary<int, t_member_equips_with_master> getAllData() {
		var dicEquips = new Dictionary<int, t_member_equips_with_master>();
		var sqlStr = "SELECT TE.*, ME.*  FROM t_member_equips TE, m_equips ME" +
						" WHERE TE.m_equip_id = ME.id " +
						" ORDER BY TE.id";
		Debug.Log(sqlStr);
		this.qr.Execute(sqlStr);
		t_member_equips_with_master t = null;
		while (this.qr.Step()) {
			t = new t_member_equips_with_master(this.qr);
			dicEquips.Add(t.id, t);
		}
		this.qr.Release();
		return dicEquips;
	}
	
	/// <summary>
	/// Sets equip_flg to 1 on the row with this id; an id with no row changes nothing.
	/// </summary>
	public void SetEquip(int equipId) {
		this.qr.Execute("UPDATE t_member_equips SET equip_flg = 1 WHERE id = ?;");
		this.qr.Bind(equipId);
		this.qr.Step();
		this.qr.Release();
	}
	
	// 指定されたIDのみ返す
	static Converter<int, string> ko;
	/// <summary>
	/// Runs the same join as getAllData, narrowed to the given ids. Ids that have no row, or whose
	/// m_equip_id has no master row, are simply absent from the result.
	/// </summary>
	public Dictionary<int, t_member_equips_with_master> getForIds(int[] ids) {
		var dicEquips = new Dictionary<int, t_member_equips_with_master>();
		// The ids are written into the SQL text instead of being bound. For example, {3, 7}
		// becomes the string "3,7" and then the clause TE.id IN( 3,7). Each element is an int, so
		// its text holds only digits and an optional minus sign.
		var strIDs = Array.ConvertAll(ids, value => value.ToString()); 
		var sqlStr = "SELECT TE.*, ME.*  FROM t_member_equips TE, m_equips ME" +
						" WHERE TE.m_equip_id = ME.id " +
						" AND TE.id IN( " + string.Join(",", strIDs) + ")" +
						" ORDER BY TE.id";
		Debug.Log(sqlStr);
		this.qr.Execute(sqlStr);
		t_member_equips_with_master t = null;
		while (this.qr.Step()) {
			t = new t_member_equips_with_master(this.qr);
			dicEquips.Add(t.id, t);
		}
		this.qr.Release();
		return dicEquips;
	}
}

/// <summary>
/// A plain copy of one t_member_equips row, used by getForId.
/// </summary>
public class t_member_equips {
	public t_member_equips(SQLiteQuery qr) {
		id = qr.GetInteger("id");
		m_equip_id = qr.GetInteger("m_equip_id");
		m_equip_skill_id = qr.GetInteger("m_equip_skill_id");
		rare = qr.GetInteger("rare");
		cost = qr.GetInteger("cost");
		lv = qr.GetInteger("lv");
		max_lv = qr.GetInteger("max_lv");
		exp = qr.GetInteger("exp");
		limit_count = qr.GetInteger("limit_count");
		hp = qr.GetInteger("hp");
		atk = qr.GetInteger("atk");
		equip_flg = qr.GetInteger("equip_flg");
		created = qr.GetInteger("created");
		lock_flg = qr.GetInteger("lock_flg");
	}
	
	public int id {get; set;}
	public int m_equip_id {get; set;}
	public int m_equip_skill_id {get; set;}
	public int rare {get; set;}
	public int cost {get; set;}
	public int lv {get; set;}
	public int max_lv {get; set;}
	public int exp {get; set;}
	public int limit_count {get; set;}
	public int hp {get; set;}
	public int atk {get; set;}
	public int equip_flg {get; set;}
	public int created {get; set;}
	public int lock_flg {get; set;}
}

/// <summary>
/// Carries a member equipment row together with the master columns name, description, skill_group,
/// type, evo_type, sell_point and mix_flg from the joined query. The skill_ fields are not read
/// from the query.
/// </summary>
public class t_member_equips_with_master {
	public t_member_equips_with_master() {}
	public t_member_equips_with_master(SQLiteQuery qr) {
		id = qr.GetInteger("id");
		m_equip_id = qr.GetInteger("m_equip_id");
		// m_equip_skill_id and the skill fields below are set to 0 or an empty string, so callers
		// see these defaults until they assign values themselves.
		m_equip_skill_id = 0;
		rare = qr.GetInteger("rare");
		cost = qr.GetInteger("cost");
		lv = qr.GetInteger("lv");
		max_lv = qr.GetInteger("max_lv");
		exp = qr.GetInteger("exp");
		limit_count = qr.GetInteger("limit_count");
		hp = qr.GetInteger("hp");
		atk = qr.GetInteger("atk");
		equip_flg = qr.GetInteger("equip_flg");
		lock_flg = qr.GetInteger("lock_flg");
		name = qr.GetString("name");
		// The stored text marks line breaks as a backslash followed by n. Replace turns each such
		// pair into a real newline, so "A\nB" from the database shows as two lines.
		description = qr.GetString("description").Replace("\\n", "\n");
		skill_group = qr.GetInteger("skill_group");
		type = qr.GetInteger("type");
		evo_type = qr.GetInteger("evo_type");
		sell_point = qr.GetInteger("sell_point");
		mix_flg = qr.GetInteger("mix_flg");
		skill_name = string.Empty;
		skill_description = string.Empty;
		skill_category = 0;
		skill_require = 0;
		skill_lv = 0;
	}
	
	public int id {get; set;}
	public int m_equip_id {get; set;}
	public int m_equip_skill_id {get; set;}
	public int rare {get; set;}
	public int cost {get; set;}
	public int lv {get; set;}
	public int max_lv {get; set;}
	public int exp {get; set;}
	public int limit_count {get; set;}
	public int hp {get; set;}
	public int atk {get; set;}
	public int equip_flg {get; set;}
	public int lock_flg {get; set;}
	public string name {get; set;}
	public string description {get; set;}
	public int type {get; set;}
	public int skill_group {get; set;}
	public int evo_type {get; set;}
	public int sell_point {get; set;}
	public int mix_flg {get; set;}
	public string skill_name {get; set;}
	public string skill_description {get; set;}  
	public int skill_category {get; set;}  
	public int skill_require {get; set;}  
	public int skill_lv {get; set;} 
}

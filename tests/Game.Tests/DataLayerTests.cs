// Tests of the game's data layer: the models over a copy of the shipped database (StreamingAssets/),
// DataManager.allDataRead, MCampaign's picks, m_dungeons and the joined reads. Each test copies the
// shipped file into its own persistent data folder and puts in the few rows it reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// Each test gets its own instance, so the constructor and Dispose bracket every test: a fresh temp
/// folder, a fresh copy of the shipped database and a new DatabaseManager object, torn down after
/// the test.
/// </summary>
public class DataLayerTests : IDisposable
{
	/// <summary>
	/// A new Guid in "N" form (32 hex digits, no dashes) per instance keeps tests from ever sharing
	/// one folder or database file.
	/// </summary>
	readonly string dataPath;
	/// <summary>
	/// The copy that Sql and Scalar write and read, named by DatabaseManager.DB_FILE inside the
	/// folder set as PersistentDataPath.
	/// </summary>
	readonly string dbFile;

	public DataLayerTests()
	{
		Host.Reset();
		dataPath = Path.Combine(Path.GetTempPath(), "data-layer-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		Host.PersistentDataPath = dataPath;
		Host.StreamingAssetsPath = TestPlaces.StreamingAssets();
		dbFile = Path.Combine(dataPath, DatabaseManager.DB_FILE);
		// File.Copy throws if the target exists; the new Guid folder is always empty, so the copy
		// cannot collide.
		File.Copy(Path.Combine(TestPlaces.StreamingAssets(), DatabaseManager.DB_FILE), dbFile);
		// The component is added only after the copy is in place and both paths point at this
		// test's folders.
		new GameObject("DatabaseManager").AddComponent<DatabaseManager>();
	}

	public void Dispose()
	{
		Host.Reset();
		// Pooled connections can keep the database file open, and an open handle can make the
		// folder delete below fail.
		SqliteConnection.ClearAllPools();
		// Only an IOException from the delete is swallowed; the temp folder then stays behind
		// instead of failing the test.
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}

	void Sql(string sql)
	{
		// Pooling=False closes the file when the connection is disposed; several statements joined
		// in one string run in this one command.
		using (var db = new SqliteConnection("Data Source=" + dbFile + ";Pooling=False"))
		{
			db.Open();
			var cmd = db.CreateCommand();
			cmd.CommandText = sql;
			cmd.ExecuteNonQuery();
		}
	}

	/// <summary>
	/// Gives the first column of the first row; callers cast to long because SQLite integers come
	/// back as Int64.
	/// </summary>
	object Scalar(string sql)
	{
		using (var db = new SqliteConnection("Data Source=" + dbFile + ";Pooling=False"))
		{
			db.Open();
			var cmd = db.CreateCommand();
			cmd.CommandText = sql;
			return cmd.ExecuteScalar();
		}
	}

	/// <summary>
	/// A 24-hour clock (HH) in this fixed order keeps the date strings comparable as text in
	/// m_campaigns.
	/// </summary>
	static string Date(DateTime t)
	{
		return t.ToString("yyyy-MM-dd HH:mm:ss");
	}

	[Fact]
	public void TheShippedDatabaseHasTheTablesAndNoRows()
	{
		string shipped = Path.Combine(TestPlaces.StreamingAssets(), DatabaseManager.DB_FILE);
		// Mode=ReadOnly reads the shipped file in place without changing it.
		using (var db = new SqliteConnection("Data Source=" + shipped + ";Mode=ReadOnly;Pooling=False"))
		{
			db.Open();
			var names = new List<string>();
			var cmd = db.CreateCommand();
			// SQLite's own tables, such as sqlite_sequence, are left out so the row check covers
			// only the game's tables.
			cmd.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%';";
			using (var r = cmd.ExecuteReader())
				while (r.Read()) names.Add(r.GetString(0));
			Assert.Contains("t_members", names);
			Assert.Contains("m_campaigns", names);
			Assert.Contains("m_e_dekirumon_dungeons", names);
			Assert.Contains("t_tutorials", names);
			foreach (string name in names)
			{
				var count = db.CreateCommand();
				count.CommandText = "SELECT count(*) FROM " + name + ";";
				Assert.Equal(0L, (long)count.ExecuteScalar());
			}
		}
	}

	[Fact]
	public void AllDataReadLoadsMasterAndUserRows()
	{
		Sql("INSERT INTO m_items (id, name, message, sort) VALUES (1, 'Potion', 'heals', 1);" +
			"INSERT INTO m_units (id, sort, name, nature_type, rare, cost, description, kakusei_id) VALUES (175, 1, 'Leader', 1, 3, 5, 'a', 0);" +
			"INSERT INTO m_equips (id, sort, name, rare, cost, description) VALUES (7, 1, 'Sword', 4, 9, 'sharp');" +
			"INSERT INTO m_ranks (id, rank, fair_name, act) VALUES (1, 'G-', 1, 20);" +
			"INSERT INTO m_levels (id, lv, exp, cost, friend_num) VALUES (1, 1, 0, 30, 10);" +
			"INSERT INTO m_dungeons (id, name, rank, nature_type, stage_id, stage_num, bgm_num, icon_x, icon_y, icon_layout) VALUES (1, 'Forest', 1, 2, 1, 3, 4, 10, 20, 1);" +
			"INSERT INTO m_e_dekirumon_dungeons (id, name, rank, nature_type, stage_id, stage_num, back, bgm_num, icon_x, icon_y, icon_layout) VALUES (1, 'Fire cave', 1, 1, 1, 2, 2005, 6, 0, 0, 2);" +
			"INSERT INTO m_stages (id, name, act, battle_count, m_monster_group_id) VALUES (1, 'Stage 1', 5, 3, 1);" +
			"INSERT INTO t_members (id, name, lv, rank, act_max, cost_max) VALUES (1, 'Player', 1, 1, 10, 10);" +
			"INSERT INTO t_member_units (id, m_unit_id, rare, lv, created) VALUES (11, 175, 3, 5, 100);" +
			"INSERT INTO t_member_equips (id, m_equip_id, rare, lv, created) VALUES (21, 7, 2, 3, 100);" +
			"INSERT INTO t_member_deck_seconds (id, t_unit_id_1) VALUES (1, 11);");

		// allDataRead is a coroutine: its callback sets done, and the loop steps up to 200 frames,
		// so Assert.True(done) tells a load that never ended from a wrong value.
		var dm = new GameObject("DataManager").AddComponent<DataManager>();
		bool done = false;
		dm.StartCoroutine(dm.allDataRead(() => done = true));
		for (int i = 0; i < 200 && !done; i++)
			Host.Step();

		Assert.True(done);
		Assert.Equal("Potion", dm.GetMItemList()[1].name);
		Assert.Equal("Leader", dm.GetMUnitList()[175].name);
		m_dungeons forest = dm.GetMDungeonList(Dungeon.MAP_TYPE.NORMAL)[1];
		// The normal dungeon row sets no back and reads 0, while the event row's back of 2005
		// comes through.
		Assert.Equal(("Forest", 3, 4, 0), (forest.name, forest.stage_num, forest.bgm_num, forest.back));
		Assert.Equal(2005, dm.GetMDungeonList(Dungeon.MAP_TYPE.DEKIRUMON)[1].back);
		Assert.Equal("Stage 1", dm.GetMStageList(Dungeon.MAP_TYPE.NORMAL)[1].name);
		// The maxima follow the member's rank and level, in memory and in the database.
		Assert.Equal((20, 30), (dm.GetTMember().act_max, dm.GetTMember().cost_max));
		// The inserted act_max and cost_max of 10 become 20 and 30, the act of rank 1 in m_ranks
		// and the cost of lv 1 in m_levels, and act_max is written back to the table.
		Assert.Equal(20L, (long)Scalar("SELECT act_max FROM t_members;"));
		Assert.Equal("Leader", dm.GetTMemberUnitList()[11].name);
		Assert.Equal(11, dm.GetTMemberDecksList()[1].t_unit_id_1);
		Assert.Equal(new[] { 21 }, dm.GetTMemberEquipList().Keys.ToArray());
	}

	[Fact]
	public void TheEquipJoinReadsTheMembersOwnId()
	{
		// SELECT TE.*, ME.*: id, rare and lv stand in both tables; the member's row comes first.
		Sql("INSERT INTO m_equips (id, sort, name, rare, cost, sell_point, description) VALUES (7, 1, 'Sword', 4, 9, 50, 'sharp');" +
			"INSERT INTO t_member_equips (id, m_equip_id, rare, cost, lv, created) VALUES (21, 7, 2, 3, 3, 100);" +
			"INSERT INTO t_member_equips (id, m_equip_id, rare, cost, lv, created) VALUES (22, 7, 5, 3, 8, 101);");

		Dictionary<int, t_member_equips_with_master> equips = new TMemberEquip().getAllData();

		// Both member rows share the master id 7, yet each stays under its own member id.
		Assert.Equal(new[] { 21, 22 }, equips.Keys.ToArray());
		Assert.Equal((21, 7, 2, 3, "Sword", 50), (equips[21].id, equips[21].m_equip_id, equips[21].rare, equips[21].lv, equips[21].name, equips[21].sell_point));
		Assert.Equal((22, 5, 8), (equips[22].id, equips[22].rare, equips[22].lv));
	}

	[Fact]
	public void AnEventIconTakesTheEventRowAndItsCounts()
	{
		Sql("INSERT INTO m_e_dekirumons (id, name, rank, dungeon_id, dungeon_num, icon_x, icon_y, icon_layout, bg_x, bg_y) VALUES (1, 'Dekirumon', 3, 5, 4, 120, 340, 2, 0, 0);");
		var dm = new GameObject("DataManager").AddComponent<DataManager>();
		m_dekirumons ev = dm.GetMDekirumonList()[1];
		// DungeonSelect counts the cleared sub-dungeons into the event row before it builds the icon.
		ev.stage_id = 1;
		ev.stage_num = 4;

		var icon = new m_dungeons(ev);

		Assert.Equal((1, "Dekirumon", 3), (icon.id, icon.name, icon.rank));
		Assert.Equal((1, 4), (icon.stage_id, icon.stage_num));
		Assert.Equal((120, 340, 2), (icon.icon_x, icon.icon_y, icon.icon_layout));
	}

	[Fact]
	public void CampaignsSortAndPickTheRunningRequestAndTheRecentGacha()
	{
		DateTime now = DateTime.Now;
		// The placeholders are id, type, start, end, sort and battle_event_id; each name is c
		// followed by the id.
		string row = "INSERT INTO m_campaigns (id, type, name, start_date, end_date, sort, battle_event_id, build_version, version) VALUES ({0}, {1}, 'c{0}', '{2}', '{3}', {4}, {5}, '', 1);";
		// The sorts are 3, 1, 2, 2, 1, 0 for ids 1 to 6, so sort then id gives 6, 2, 5, 3, 4, 1.
		// Of the type 5 rows, 4 started ten days ago, 5 two days ago and 6 starts tomorrow, so 5
		// is the recent one.
		Sql(string.Format(row, 1, 2, Date(now.AddDays(-1)), Date(now.AddDays(1)), 3, 0) +
			string.Format(row, 2, 4, Date(now.AddDays(-1)), Date(now.AddDays(1)), 1, 3) +
			string.Format(row, 3, 4, Date(now.AddDays(-9)), Date(now.AddDays(-2)), 2, 1) +
			string.Format(row, 4, 5, Date(now.AddDays(-10)), Date(now.AddDays(5)), 2, 0) +
			string.Format(row, 5, 5, Date(now.AddDays(-2)), Date(now.AddDays(5)), 1, 0) +
			string.Format(row, 6, 5, Date(now.AddDays(1)), Date(now.AddDays(5)), 0, 0));

		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, new MCampaign().getAllData().Keys.OrderBy(k => k).ToArray());
		// By sort, then id.
		Assert.Equal(new[] { 6, 2, 5, 3, 4, 1 }, new MCampaign().getAllDataSort().Keys.ToArray());
		// Running event quests only: 3 has ended, 1 is another type.
		Dictionary<int, m_campaigns> request = new MCampaign().getRequestCampaign();
		Assert.Equal(new[] { 2 }, request.Keys.ToArray());
		Assert.Equal(3, request[2].battle_event_id);
		// The gacha campaign that started last; 6 has not started yet.
		Assert.Equal(5, new MCampaign().getRecentCampaign().id);
		// DataManager keeps the same rows.
		var dm = new GameObject("DataManager").AddComponent<DataManager>();
		Assert.Equal(6, dm.GetMCampaign().Count);
	}

	[Fact]
	public void NoGachaCampaignGivesNoRecentOne()
	{
		// The only row is of type 4, the request type above, so no row can be picked as a gacha
		// campaign.
		Sql("INSERT INTO m_campaigns (id, type, name, start_date, end_date, sort) VALUES (1, 4, 'quest', '2000-01-01 00:00:00', '2100-01-01 00:00:00', 1);");

		Assert.Null(new MCampaign().getRecentCampaign());
	}

	[Fact]
	public void TheFirstTutorialIsTheRowTheScreensRead()
	{
		// The reads below ask for type 1 with id 1, so the row written for PointB is that one; a
		// type with no row reads as step 0.
		new TTutorial().insert(TTutorial.TYPE.PointB, 2);

		Assert.Equal(2, new TTutorial().getStep(1));
		Assert.Equal(2L, (long)Scalar("SELECT step FROM t_tutorials WHERE id = 1 AND type = 1;"));
		Assert.Equal(0, new TTutorial().getStep(TTutorial.TYPE.Gacha));
	}
}

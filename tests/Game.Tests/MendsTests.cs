// Tests of the game's code mended to the form its callers use: the skill effect that
// BattleEffect picks for each attribute, and the rounded-down gauge of the training preview.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Data.Sqlite;
using UnityEngine;

public class MendsTests : System.IDisposable
{
	// The host settings these tests change, given back after each test.
	readonly System.Action<string> savedLog = Host.Log;
	readonly string savedDataPath = Host.PersistentDataPath;

	public void Dispose()
	{
		Host.Reset();
		Host.Log = savedLog;
		if (Host.PersistentDataPath != savedDataPath)
		{
			SqliteConnection.ClearAllPools();
			try { Directory.Delete(Host.PersistentDataPath, true); } catch (IOException) { }
		}
		Host.PersistentDataPath = savedDataPath;
	}

	// A BattleEffect whose skillList holds 56 effects named Effect0..Effect55, the size that its
	// table of effect rows points into.
	static BattleEffect NewBattleEffect(List<string> log)
	{
		Host.Reset();
		Host.Log = log.Add;
		GameObject go = new GameObject("BattleEffect");
		BattleEffect effect = go.AddComponent<BattleEffect>();
		GameObject[] skillList = new GameObject[56];
		for (int i = 0; i < skillList.Length; i++)
		{
			skillList[i] = new GameObject("Effect" + i);
		}
		typeof(BattleEffect).GetField("skillList", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(effect, skillList);
		return effect;
	}

	// Plays the skill and returns the effect that its first stage shows.
	static string PlayedEffect(SKILL.TYPE type, SKILL.RANGE range, int attrib, int maxTurn = 1)
	{
		List<string> log = new List<string>();
		BattleEffect effect = NewBattleEffect(log);
		SKILL.DATA data = new SKILL.DATA();
		data.type = type;
		data.effRange = range;
		data.effAttrib = (ATTRIBUTE)attrib;
		data.maxTurn = maxTurn;
		effect.skillEffect(data, new Vector3(10, 20, 0));

		Transform shown = effect.transform.Find("Skill");
		Assert.NotNull(shown);
		Assert.Equal(new Vector3(10, 20, 0), shown.localPosition);
		Assert.False(effect.isSkillFinished);
		// BattleEffect logs the name of the effect it shows.
		Assert.Contains(log, line => line.StartsWith("Effect"));
		return log.FindLast(line => line.StartsWith("Effect"));
	}

	[Theory]
	[InlineData(1, "Effect0")]   // fire: the FIRE1 row
	[InlineData(2, "Effect8")]   // ice: four rows on, WATER1
	[InlineData(3, "Effect16")]  // earth: EARTH1
	[InlineData(4, "Effect23")]  // wind: WIND1
	public void AttackEffectFollowsTheAttribute(int attrib, string expected)
	{
		Assert.Equal(expected, PlayedEffect(SKILL.TYPE.ATTACK_DAMAGE, SKILL.RANGE.NONE, attrib));
	}

	[Theory]
	[InlineData(SKILL.TYPE.DAMAGE_UP, SKILL.RANGE.WIND, "Effect39")]
	[InlineData(SKILL.TYPE.DAMAGE_UP, SKILL.RANGE.ALL, "Effect40")]
	[InlineData(SKILL.TYPE.SEALED, SKILL.RANGE.ICE, "Effect47")]
	[InlineData(SKILL.TYPE.SEALED, SKILL.RANGE.ALL, "Effect50")]
	[InlineData(SKILL.TYPE.DAMAGE_REPEL, SKILL.RANGE.EARTH, "Effect53")]
	[InlineData(SKILL.TYPE.DAMAGE_REPEL, SKILL.RANGE.ALL, "Effect55")]
	public void RangedEffectFollowsTheRange(SKILL.TYPE type, SKILL.RANGE range, string expected)
	{
		Assert.Equal(expected, PlayedEffect(type, range, 0));
	}

	[Theory]
	[InlineData(SKILL.TYPE.DAMAGE_CUT, 1, "Effect41")]
	[InlineData(SKILL.TYPE.DAMAGE_CUT, 3, "Effect42")]
	[InlineData(SKILL.TYPE.EXTEND_TIME, 1, "Effect43")]
	[InlineData(SKILL.TYPE.EXTEND_TIME, 2, "Effect44")]
	public void TurnEffectFollowsTheTurns(SKILL.TYPE type, int maxTurn, string expected)
	{
		Assert.Equal(expected, PlayedEffect(type, SKILL.RANGE.NONE, 0, maxTurn));
	}

	[Fact]
	public void AttackEffectHasTwoStagesPerAttribute()
	{
		BattleEffect effect = NewBattleEffect(new List<string>());
		SKILL.DATA data = new SKILL.DATA();
		data.type = SKILL.TYPE.ATTACK_DAMAGE;
		for (int attrib = 1; attrib <= 4; attrib++)
		{
			data.effAttrib = (ATTRIBUTE)attrib;
			eSKILL skill = effect.skillFileNameByType(data);
			Assert.Equal(eSKILL.FIRE1 + (attrib - 1) * 4, skill);
			int[] index = effect.getSkillEffectIndex(skill);
			Assert.Equal(new[] { new[] { 0, 1 }, new[] { 8, 9 }, new[] { 16, -1 }, new[] { 23, 24 } }[attrib - 1], index);
		}
	}

	// A world with the local database of level rows that the preview reads: level 1 at 0 exp,
	// level 2 at 100, level 3 at 220.
	static UnitTrainingManager NewTrainingPreview()
	{
		Host.Reset();
		Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "mends-" + System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Host.PersistentDataPath);
		using (SqliteConnection db = new SqliteConnection("Data Source=" + Path.Combine(Host.PersistentDataPath, DatabaseManager.DB_FILE) + ";Pooling=False"))
		{
			db.Open();
			foreach (string table in new[] { "m_level_units", "m_level_equips" })
			{
				SqliteCommand create = db.CreateCommand();
				create.CommandText = "CREATE TABLE " + table + " (id INTEGER PRIMARY KEY, lv INTEGER, exp INTEGER)";
				create.ExecuteNonQuery();
				int[] exps = { 0, 100, 220 };
				for (int lv = 1; lv <= exps.Length; lv++)
				{
					SqliteCommand insert = db.CreateCommand();
					insert.CommandText = "INSERT INTO " + table + " (id, lv, exp) VALUES ($id, $lv, $exp)";
					insert.Parameters.AddWithValue("$id", lv);
					insert.Parameters.AddWithValue("$lv", lv);
					insert.Parameters.AddWithValue("$exp", exps[lv - 1]);
					insert.ExecuteNonQuery();
				}
			}
		}
		new GameObject("DatabaseManager").AddComponent<DatabaseManager>();
		new GameObject("DataManager").AddComponent<DataManager>();
		return new GameObject("UnitTraining").AddComponent<UnitTrainingManager>();
	}

	[Fact]
	public void UnitGaugeIsRoundedDownToHundredths()
	{
		UnitTrainingManager manager = NewTrainingPreview();
		t_member_units_with_master unit = new t_member_units_with_master();
		unit.lv = 2;
		unit.max_lv = 10;
		// 37 of the 120 exp of level 2: 0.308 is cut to 0.30, and 178 * 0.30 gives 53 (not 54).
		unit.exp = 137;
		Assert.Equal(53, manager.GetUnitExpGageWidth(unit, 178));
		// No exp in the level yet gives a sliver of 0.001 (under one pixel here); the top level the
		// whole gauge.
		unit.exp = 100;
		Assert.Equal(0, manager.GetUnitExpGageWidth(unit, 178));
		unit.lv = 10;
		Assert.Equal(178, manager.GetUnitExpGageWidth(unit, 178));
	}

	[Fact]
	public void EquipGaugeIsRoundedDownToHundredths()
	{
		UnitTrainingManager manager = NewTrainingPreview();
		t_member_equips_with_master equip = new t_member_equips_with_master();
		equip.lv = 2;
		equip.max_lv = 10;
		// 119 of 120: 0.9916 is cut to 0.99, and 1000 * 0.99 gives 990 (not 991).
		equip.exp = 219;
		Assert.Equal(990, manager.GetEquipExpGageWidth(equip, 1000));
	}
}

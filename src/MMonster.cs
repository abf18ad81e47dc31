/*
 * Builds monster master data and monster groups from the database. getAllData reads m_monsters
 * through a fixed column list into m_monster objects, each with six drop items and three skills.
 * getAllGroup reads the group table for a map type. Each m_monster_group first holds monsters with
 * only an id set, and these are swapped for full entries from DataManager's monster list when that
 * list has the id.
 */
using System.Collections.Generic;

public class MMonster : BaseModel
{
	/// <summary>
	/// The rare drop columns are aliased to item_type4 through item_rate6, so m_monster_item can
	/// read all six drops with one numbered naming scheme; rare slot 1 becomes item 4.
	/// </summary>
	const string columns = "id,name,size,nature_type,anim_type,del_flg,hp,atk,def,exp,fair_name,money,item_type1,m_item_id1,item_num1,item_rate1,item_type2,m_item_id2,item_num2,item_rate2,item_type3,m_item_id3,item_num3,item_rate3,skill_name1,skill_id1,skill_num1,skill_atk1,skill_name2,skill_id2,skill_num2,skill_atk2,skill_name3,skill_id3,skill_num3,skill_atk3,rare_item_type1 as item_type4,rare_m_item_id1 as m_item_id4,rare_item_num1 as item_num4,rare_item_rate1 as item_rate4,rare_item_type2 as item_type5,rare_m_item_id2 as m_item_id5,rare_item_num2 as item_num5,rare_item_rate2 as item_rate5,rare_item_type3 as item_type6,rare_m_item_id3 as m_item_id6,rare_item_num3 as item_num6,rare_item_rate3 as item_rate6";

	public MMonster()
	{
	}

	// 全データ取得
	public Dictionary<int, m_monster> getAllData()
	{
	    qr.Execute("SELECT "+columns+" FROM m_monsters WHERE (del_flg=0);");
		Dictionary<int, m_monster> table = new Dictionary<int, m_monster>();
		while (qr.Step()) {
			m_monster monster = new m_monster(qr);
			table.Add(monster.id, monster);
		}
		qr.Release();
		return table;
	}
	public Dictionary<int, m_monster_group> getAllGroup(Dungeon.MAP_TYPE type)
	{
		string strsql = string.Empty;
		
		switch (type) {
		case Dungeon.MAP_TYPE.NORMAL: strsql = "SELECT * FROM m_monster_groups WHERE (del_flg=0)"; break;
		case Dungeon.MAP_TYPE.DAY: strsql = "SELECT * FROM m_day_monster_groups WHERE (del_flg=0)"; break;
		case Dungeon.MAP_TYPE.DEKIRUMON: strsql = "SELECT * FROM m_e_dekirumon_monster_groups WHERE (del_flg=0);"; break;
		}

		// Any map type other than NORMAL, DAY and DEKIRUMON leaves the query empty and returns
		// null instead of a dictionary.
		if (strsql == string.Empty) {
			return null;
		}

		qr.Execute(strsql);
		Dictionary<int, m_monster_group> table = new Dictionary<int, m_monster_group>();
		while (qr.Step()) {
			m_monster_group data = new m_monster_group(qr);
			for (int i = 0; i < data.count; ++i) {
				int monsterID = data.monsters[i].id;
				// マスターに登録されている情報を優先する
				if (DataManager.Instance.GetMMonsterList().ContainsKey(monsterID)) {
					data.monsters[i] = DataManager.Instance.GetMMonsterList()[monsterID];
				}
			}
			
			table.Add(data.id, data);
		}
		qr.Release();
		return table;
	}

}
public class m_monster_item
{
	public m_monster_item(SQLiteQuery qr, int idx)
	{
		// Callers pass a zero-based slot, so idx 0 reads the columns suffixed 1.
		idx++;
		type = qr.GetInteger("item_type" + idx);	// アイテム種類
		id = qr.GetInteger("m_item_id" + idx);		// アイテムID
		num = qr.GetInteger("item_num" + idx);		// アイテム個数
		rate = (float)qr.GetDouble("item_rate" + idx);		// ドロップ確率(%)
	}
	public int type { get; set; }			// アイテム種類（通常アイテム、コイン、ピース）
	public int id { get; set; }			// アイテムID
	public int num { get; set; }			// アイテム個数
	public float rate { get; set; }			// ドロップ確率(%)
}

// モンスターのスキル
public class m_monster_skill {
	public m_monster_skill()
	{
		id = 0;
		num = 0;
		atk = 1.0f;
		// id is set first, so the default name is ID=0.
		name = "ID=" + id;
	}
	public m_monster_skill(SQLiteQuery qr, int idx)
	{
		idx++;
		id = qr.GetInteger("skill_id" + idx);
		num = qr.GetInteger("skill_num" + idx);
		atk = (float)qr.GetDouble("skill_atk" + idx);
		name = qr.GetString("skill_name" + idx);
		// An empty skill_name is replaced by a built-in name chosen by id; ids outside 1 to 6 keep
		// the empty name.
		if (name == string.Empty) {
			switch (id) {
			case 1: name = "手札封印"; break;
			case 2: name = "山札封印"; break;
			case 3: name = "連続攻撃"; break;
			case 4: name = "タイマーカット"; break;
			case 5: 
				string[] s = new string[] { "属性封印", 
												"火属性封印",
												"水属性封印",
												"地属性封印",
												"風属性封印",
												"ハート封印" };
				// For id 5, num picks one of six names. A num below 0 or above 5 is reset to 0,
				// which also changes the stored num. Example: num 7 becomes 0 and the first name
				// is used.
				if (num < 0 || 5 < num) {
					num = 0;
				}
				name = s[num];
				break;
			case 6: name = "ダメージカット"; break;
			}
		}
	}
	public int id { get; set; }			// ID
	public int num { get; set; }		// 個数
	public float atk { get; set; }		// 攻撃力倍率
	public string name { get; set; }	// 名前
}

// モンスター
public class m_monster
{
	public m_monster( int monsterId )
	{
		id = monsterId;
	}
	public m_monster(SQLiteQuery qr)
	{
		id = qr.GetInteger("id");				// ID
		name = qr.GetString("name");			// 名前
		size = qr.GetInteger("size");			// サイズ
		nature_type = qr.GetInteger("nature_type");		// 性格タイプ（怒り、恐怖、混乱、呪い）
		hp = qr.GetInteger("hp");				// HP
		atk = qr.GetInteger("atk");				// ATK
		def = qr.GetInteger("def");				// DEF
		exp = qr.GetInteger("exp");				// 報酬EXP
		fair_name = qr.GetInteger("fair_name");	// 交渉人物名
		money = qr.GetInteger("money");			// 報酬お金
		// The stored value is shifted down by one and later clamped below at 0. So stored values 0
		// and 1 both give 0, and 3 gives 2.
		anim_type = qr.GetInteger("anim_type") - 1;		// アニメーションタイプ

		// ドロップアイテム
		items = new m_monster_item[6];		// ドロップアイテムの最大数は6
		for (int i = 0; i < 6; i ++) {
			items[i] = new m_monster_item(qr, i);
		}
		if (anim_type < 0) anim_type = 0;
		// モンスターのスキル
		skills = new m_monster_skill[3];
		for (int i = 0; i < 3; i ++) {
			skills[i] = new m_monster_skill(qr, i);
		}
	}
	public int id { get; set; }						// ID
	public string name { get; set; }				// 名前
	public int size { get; set; }					// サイズ
	public int nature_type { get; set; }			// 性格
	public int hp { get; set; }						// HP
	public int atk { get; set; }					// ATK
	public int def { get; set; }					// DEF
	public int exp { get; set; }					// 報酬EXP
	public int fair_name { get; set; }				// 交渉人物名
	public int money { get; set; }					// 報酬お金
	public int anim_type { get; set; }				// アニメーションタイプ
	public m_monster_item[] items { get; set; }		// ドロップアイテム
	public m_monster_skill[] skills { get; set; }	// モンスターのスキル
}
// モンスター・グループ
public class m_monster_group
{
	public m_monster_group(SQLiteQuery qr)
	{
		id = qr.GetInteger("id");		// ID
		layout = qr.GetInteger("layout_type");		// レイアウト
		count = 0;
		// Reads m_monster_id1 to m_monster_id4 and packs the non-zero ids to the front, so count
		// is the number of non-zero ids. Example: ids 10, 0, 12, 0 give count 2 and monsters for
		// 10 and 12.
		int[] monsterIds = new int[4];
		for (int i = 1; i <= 4; i++) {
			int mid = qr.GetInteger("m_monster_id" + i);
			if (mid != 0) {
				monsterIds[count++] = mid;
			}
		}
		monsters = new m_monster[count];
		for (int i = 0; i < count; ++i) {
			monsters[i] = new m_monster(monsterIds[i]);
		}
	}
	public int id { get; set; }							// ID
	public int layout { get; set; }						// レイアウト番号
	public int count { get; set; }						// パターン数
	public m_monster[] monsters { get; set; }	// モンスター
}

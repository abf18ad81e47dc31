/*
 * Holds what a battle needs at start: the member record, a copy of the member's units and, for map
 * battles, a parsed payload with the drop schedule, rare round and index, and a partner leader
 * unit. The map-type constructor takes its JSON from a built-in sample when tutorialFlg is set,
 * otherwise from the local t_member_battles table after Base64 decoding, and setBattleData parses
 * it. The event constructor reads no payload and only resets the rare and partner flags. The
 * partner leader goes into the unit copy under key -1, which the indexer and partner read back,
 * and setQuestBoss must run before questBossName is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleMember
{
	/// <summary>
	/// One scheduled drop: unit_number names the unit that drops it, which getDropItem compares
	/// with the caller's index.
	/// </summary>
	public class DropItem {
		public int unit_number;
		public int item_number;
		public ITEM.TYPE type;
		public int id;
		public int num;

		/// <summary>
		/// Builds a default entry for the given unit number: item_number 1 and a UNIT drop with id
		/// 1 and num 1.
		/// </summary>
		public DropItem(int index) {
			this.unit_number = index;
			this.item_number = 1;
			this.type = ITEM.TYPE.UNIT;
			this.id = 1;
			this.num = 1;
		}

		/// <summary>
		/// Reads the server keys item_type, m_item_id and m_item_num; any that are missing become
		/// 0.
		/// </summary>
		public DropItem(IDictionary item) {
			this.unit_number = Convert.ToInt32(item["unit_number"]);
			this.item_number = Convert.ToInt32(item["item_number"]);
			
			this.type = (ITEM.TYPE)Convert.ToInt32(item["item_type"]);
			
			this.id = Convert.ToInt32(item["m_item_id"]);
			
			this.num = Convert.ToInt32(item["m_item_num"]);
		}
	}

	internal class TMemberBattles : BaseModel
	{
		public TMemberBattles() {}
		
		/// <summary>
		/// Reads the tmp column of the first row in t_member_battles, or an empty string when there
		/// is no row; the query is released before returning.
		/// </summary>
		public string getData(int id) {
			qr.Execute("SELECT tmp FROM t_member_battles LIMIT 1;", true);
			string json = qr.Step() ? qr.GetString("tmp") : string.Empty;
			qr.Release(true);
			return json;
		}
	}
	
	
	public bool isSuccess;							//成功したら true
	
	//ユニット・装備データなどを含む
	//比較などに使用するので公開
	public string secret_code;

	private t_members tmember;						//プレー前のメンバーデータ
	/// <summary>
	/// Unit copy keyed by unit id, which after setBattleData also holds the partner leader under
	/// key -1.
	/// </summary>
	private Dictionary<int, t_member_units_with_master> tmUnits;
	
	public Dictionary<int, t_member_equips_with_master> tmEquip;




	/// <summary>
	/// Dropping data
	/// </summary>
	public Dictionary<int, int> group_ids;

	/// <summary>
	/// Drops keyed by turn number from the payload; each value names the unit that drops it.
	/// </summary>
	public Dictionary<int, DropItem> drop_flgs;
	public int rareBattleRound;
	public int rareMonsterIndex;

	public m_request_bosses questBoss;

	public string partnerName;
	public bool friend_flg;
	public bool leader_killer_flg;

	public int hpTotal;
	public int atkTotal;
	public int equip_hp;
	public int equip_atk;
	public BattleMember(Dungeon.EVENT eventId) {
		SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
		
		this.tmember = SingletonMonoBehaviour<DataManager>.Instance.GetTMember();
		// The Dictionary constructor copies the entries, so adding the partner at key -1 changes
		// only this copy, not DataManager's list.
		this.tmUnits = new Dictionary<int, t_member_units_with_master>(SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList());
		this.tmEquip = null;

		// setQBattleData only resets fields and returns true, so this form always reports success.
		this.isSuccess = this.setQBattleData(eventId);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BattleMember"/> class.
	/// </summary>
	/// <param name='dungeonType'>
	/// Dungeon type.
	/// </param>
	/// <param name='tutorialFlg'>
	/// If set to <c>true</c> tutorial flg.
	/// </param>
	public BattleMember(Dungeon.MAP_TYPE dungeonType, bool tutorialFlg)
	{
		SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
		
		this.tmember = SingletonMonoBehaviour<DataManager>.Instance.GetTMember();
		this.tmUnits = new Dictionary<int, t_member_units_with_master>(SingletonMonoBehaviour<DataManager>.Instance.GetTMemberUnitList());
		this.tmEquip = null;
		
		string json = string.Empty;
		if (tutorialFlg) {
			// チュートリアル中
			json = "{\"secret_code\":\"cbece01f5bf11528a0e43da4dbc2ce18\",\"rare\":{\"battle_round\":0,\"unit_number\":0},\"drop_flgs\":{\"1\":{\"unit_number\":1,\"item_number\":2},\"2\":{\"unit_number\":1,\"item_number\":3},\"3\":{\"unit_number\":4,\"item_number\":2}},\"partner_t_member\":{\"id\":\"1\",\"name\":\"@NAME@\",\"lv\":\"4\",\"fair_name\":\"171\",\"rank\":\"2\",\"main_t_member_deck_id\":\"1\",\"main_t_member_deck_second_id\":\"1\",\"invite_id\":\"252235222\",\"modified\":\"2014-03-06 23:31:28\",\"friend_flg\":false,\"leader_killer_flg\":false,\"leader_unit\":{\"t_member_name\":\"@NAME@\",\"t_member_lv\":4,\"t_member_unit_id\":\"1\",\"m_unit_id\":\"96\",\"lv\":\"11\",\"max_lv\":\"50\",\"hp\":\"200\",\"atk\":\"500\",\"limit_count\":\"0\",\"equip_hp\":0,\"equip_atk\":500,\"equips\":{}}}}";
			// The placeholder is replaced before parsing; the member fields below are then
			// overwritten on the record held in tmember, with cost_max taken from the level-1
			// entry of the level master.
			json = json.Replace("@NAME@", "ココ");

			// チュートリアルなのでプレイヤーステータスをセット
			tmember.lv = 1;
			tmember.rank = 1;
			tmember.fair_name = 0;
			tmember.exp = 0;
			tmember.money = 0;
			tmember.cost_max = SingletonMonoBehaviour<DataManager>.Instance.GetMLevelList()[1].cost;
		} else {
			// バトルデータ取得
			TMemberBattles tmp = new TMemberBattles();
			json = tmp.getData(memberId);
			if (json != string.Empty) {
				// The stored value is Base64 text decoded as UTF-8 JSON; an empty result skips
				// decoding and leaves isSuccess false.
				json = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(json));
				Debug.Log(json);
			}
		}
		this.isSuccess = json == string.Empty ? false : setBattleData(dungeonType, json);
	}
	
	public int memberId		{ get { return tmember.id; } }
	public int memberLv		{ get { return tmember.lv; } }
	public int memberExp	{ get { return tmember.exp; } }
	public int memberRank	{ get { return tmember.rank; } }
	public int memberFair	{ get { return tmember.fair_name; } }
	public int memberCoin	{ get { return tmember.money; } }
	public int memberAct	{ get { return tmember.act_max; } }
	public int memberCost	{ get { return tmember.cost_max; } }

	public int memberGacha	{ get { return tmember.gacha_point; } }
	public t_member_units_with_master this[int unitId]
	{
		// Returns null instead of throwing for an unknown id; the -1 entry used by partner exists
		// only after setBattleData has run.
		get { return tmUnits.ContainsKey(unitId) ? tmUnits[unitId] : null; }
	}

	public t_member_units_with_master partner { get { return this[-1]; } }

	public string questBossName	{ get { return questBoss.monster.name; } }

	public DropItem getDropItem(int turn, int index) {
		// With turn 1 scheduled for unit 1, getDropItem(1, 1) returns that drop and getDropItem(1,
		// 2) returns null; null is also returned before setBattleData or for an unscheduled turn.
		if (drop_flgs == null || !drop_flgs.ContainsKey(turn)) { return null; }
		return drop_flgs[turn].unit_number == index ? drop_flgs[turn] : null;
	}

	/// <summary>
	/// QBホームのバトル開始データをセットする
	/// サーバーからの一括データを使わず、DBから直接取る
	/// </summary>
	/// <param name='eventId'>
	/// イベントID
	/// </param>
	private bool setQBattleData(Dungeon.EVENT eventId) {
		// レア演出
		rareBattleRound = 0;
		rareMonsterIndex = 0;

		// マルチステータス
        friend_flg = false;
        leader_killer_flg = false;

		return true;
	}

	/// <summary>
	/// QBホーム、ボス戦のボスデータを設定する
	/// </summary>
	/// <param name='bossId'>
	/// ボスID
	/// </param>
	public void setQuestBoss(Dungeon.EVENT eventId, int bossId) {
		// questBossName reads questBoss.monster, so this has to run before that property is used.
		questBoss = new MRequestBosses(eventId).getForId(bossId);
	}

	/// <summary>
	/// JSONデータをパースする
	/// </summary>
	/// <returns>
	/// 成否
	/// </returns>
	/// <param name='json'>
	/// JSONデータ.
	/// </param>
	private bool setBattleData(Dungeon.MAP_TYPE dungeonType, string json) {

		//JSONから取り出した値を保持するDictionary
		IDictionary dictionary = MiniJSON.Json.Deserialize(json) as IDictionary;

		if(dictionary == null){
			Debug.Log("failed deserializedJson");
			return false;
		}
		
		// secret_code and rare are read without checks, so the payload must contain both.
		secret_code = dictionary["secret_code"].ToString();
	
		// 開始時レア演出
		IDictionary rare = dictionary["rare"] as IDictionary;
		rareBattleRound = Convert.ToInt32(rare["battle_round"]);
		rareMonsterIndex = Convert.ToInt32(rare["unit_number"]);

		// 取得アイテム（ターン順）
		drop_flgs = new Dictionary<int, DropItem>();
		// drop_flgs is always replaced with a new dictionary, so a payload without drop_flgs
		// leaves it empty rather than null.
		IDictionary flg = dictionary["drop_flgs"] as IDictionary;
		if (flg != null) {
			foreach (DictionaryEntry t in flg)
			{
				// JSON object keys are strings, so each key is converted to the turn number.
				drop_flgs.Add(Convert.ToInt32(t.Key), new DropItem(t.Value as IDictionary));
			}
		}

		// 協力プレイヤー
		IDictionary partner = dictionary["partner_t_member"] as IDictionary;
		// partner_t_member and its leader_unit are required; the leader record combines the unit
		// master's name, type, rarity, skill and animation with the payload's lv, hp, atk and
		// limits.
		IDictionary leader_unit = partner["leader_unit"] as IDictionary;

		partnerName = (string)partner["name"];
		
		// リーダーユニットのマスターデータ
		int mUnitId = Convert.ToInt32(leader_unit["m_unit_id"]);
		m_units mUnit =  SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList()[mUnitId];
		
		// リーダーユニットの作成
		t_member_units_with_master partnerLeader = new t_member_units_with_master();
		partnerLeader.id				= Convert.ToInt32(partner["id"]);
		partnerLeader.name 				= mUnit.name;
		friend_flg 						= Convert.ToBoolean(partner ["friend_flg"]);
		leader_killer_flg 				= Convert.ToBoolean(partner ["leader_killer_flg"]);
		partnerLeader.m_unit_id 		= mUnitId;
		partnerLeader.nature_type 	    = mUnit.nature_type;
		partnerLeader.rare 				= mUnit.rare;
		partnerLeader.lv 				= Convert.ToInt32(leader_unit["lv"]);
		partnerLeader.max_lv 			= Convert.ToInt32(leader_unit["max_lv"]);
		partnerLeader.hp 				= Convert.ToInt32(leader_unit["hp"]);
		partnerLeader.atk 				= Convert.ToInt32(leader_unit["atk"]);
		partnerLeader.limit_count 		= Convert.ToInt32(leader_unit["limit_count"]);
		partnerLeader.m_skill_id 		= mUnit.m_skill_id;
		// The partner's skill level is fixed at 1 whatever the payload holds.
		partnerLeader.skill_lv 		    = 1;
		equip_hp            			= Convert.ToInt32(leader_unit["equip_hp"]);
		equip_atk 						= Convert.ToInt32(leader_unit["equip_atk"]);
		partnerLeader.anim_type			= mUnit.anim_type;

		tmUnits.Add(-1, partnerLeader);

		// Totals add the leader's own stats to the equipment bonus, so hp 200 with equip_hp 50
		// gives hpTotal 250.
		hpTotal = partnerLeader.hp + equip_hp;
		atkTotal = partnerLeader.atk + equip_atk;

		IDictionary equips = leader_unit["equips"] as IDictionary;
		// tmEquip stays null when the equips key is missing; an empty equips object gives an empty
		// dictionary.
		if (equips != null) {
			tmEquip = new Dictionary<int, t_member_equips_with_master>();
			foreach (DictionaryEntry e in equips)
			{
				t_member_equips_with_master tEquip = new t_member_equips_with_master();
				IDictionary equip = e.Value as IDictionary;
				tEquip.id = Convert.ToInt32(e.Key);
				tEquip.m_equip_id = Convert.ToInt32(equip["m_equip_id"]);

				Debug.Log("Equip:"+ tEquip.m_equip_id);
				// Any failure while building one equip, in the master lookup or a field
				// conversion, is logged and that equip is skipped while the loop continues.
				try{
					m_equips mEquip = SingletonMonoBehaviour<DataManager>.Instance.GetMEquipsList()[tEquip.m_equip_id];
					tEquip.rare = mEquip.rare;
					tEquip.cost = mEquip.cost;
					tEquip.lv = Convert.ToInt32(equip["lv"]);
					tEquip.max_lv = Convert.ToInt32(equip["max_lv"]);
					tEquip.exp = 0;
					tEquip.limit_count = Convert.ToInt32(equip["limit_count"]);
					tEquip.hp = Convert.ToInt32(equip["hp"]);
					tEquip.atk = Convert.ToInt32(equip["atk"]);
					tEquip.equip_flg = 0;
					tEquip.name = mEquip.name;
					tEquip.description = mEquip.description;
					tEquip.skill_group = mEquip.skill_group;
					tEquip.m_equip_skill_id = 0;
					tEquip.skill_name = String.Empty;
					tEquip.skill_description = String.Empty;
					tmEquip.Add(tEquip.id, tEquip);
				}
				catch{
					Debug.Log("Unknown Equip ID. (" + tEquip.m_equip_id + ")");
				}
			}
		}

        group_ids = null;
		// Area drop groups are read only for DAY maps, where the group_ids key must be present;
		// for other types group_ids stays null.
		if (dungeonType == Dungeon.MAP_TYPE.DAY)
		{
			// エリアドロップ情報
			group_ids = new Dictionary<int, int>();
			IDictionary group = dictionary["group_ids"] as IDictionary;
			foreach (DictionaryEntry g in group) { group_ids.Add(Convert.ToInt32(g.Key), Convert.ToInt32(g.Value)); }
		}

		return true;
	}
}

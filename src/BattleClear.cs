/*
 * Turns a battle-clear response in JSON into reward fields, item lists and a set of master-data
 * rows for the items won. Both constructors ask DataManager to refresh member, unit and equipment
 * data, keep the member record behind the member* properties, then pass the JSON to one parser
 * picked by overload: setClearDataQB for the event form, setClearData for the map-type form. Each
 * parser copies scalar values straight from the MiniJSON dictionary and hands the lists to helpers
 * that build DropItem and Contribute values and fill the master dictionaries. isSuccess is false
 * only when the text does not parse to a JSON object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleClear
{
	public bool isSuccess;							//成功したら true
	private t_members tmember;						//プレー前のメンバーデータ
	public int exp;
	public int fair_name;
	public int rank;
	public int money;
	public int bonus;
	public int gacha_point_get;
	public int mana_point;							//マナポイント（総数）QBホーム
	public int mana_point_get;						//マナポイント（獲得数）
	public int partner_id;
	public bool gift_flg;
	public bool mission_clear;						//デイリーミッション（全クリ報酬）
	public bool clear_flg;							//クリア有無
	public bool first_flg;							//新規開放
	public int contribute_point;
	public int m_request_id;
	public int damage;
	public int max_combo;
	public int req_member_id;

	public List<DropItem> drop_items ;              //取得アイテム
	public List<DropItem> clear_items;              //クリア報酬
	public List<DropItem> first_item;               //初クリア報酬
	public List<Contribute> contributes;			//貢献プレイヤー（勇者）

	/// <summary>
	/// Master rows for the units, skills, equipment and items that appear in the rewards, keyed by
	/// master id; setDropItem, setClearItems and setFirstItems add each id at most once, guarded by
	/// ContainsKey.
	/// </summary>
	public Dictionary<int, m_units> mUnits = new Dictionary<int, m_units>();
	public Dictionary<int, m_skills> mSkills = new Dictionary<int, m_skills>();
	public Dictionary<int, m_equips> mEquips = new Dictionary<int, m_equips>();
	public Dictionary<int, m_items> mItems = new Dictionary<int, m_items>();

	/// <summary>
	/// Initializes a new instance of the <see cref="BattleClear"/> class.
	/// 
	/// MyIdが未設定の可能性もあるので、クリア報酬処理の前にGetPlayerId()でIDを再設定すること
	/// 同様に再戦アイテムなどのTChangeGarisonの処理も伴う
	/// </summary>
	/// <param name='json'>
	/// クリア報酬のJSONデータ.
	/// </param>
	/// <param name='eventId'>
	/// イベントID.
	/// </param>
	public BattleClear(string json, Dungeon.EVENT eventId)
	{
		// The three Set calls run before GetTMember, so the member record read below is taken
		// after that refresh.
		SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
		SingletonMonoBehaviour<DataManager>.Instance.SetTMemberUnitList();
		SingletonMonoBehaviour<DataManager>.Instance.SetTMemberEquipList();

		this.tmember = SingletonMonoBehaviour<DataManager>.Instance.GetTMember();
		this.isSuccess = setClearDataQB(json, eventId);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BattleClear"/> class.
	/// </summary>
	/// <param name='json'>Json.</param>
	public BattleClear(string json, Dungeon.MAP_TYPE dungeonType)
	{
		SingletonMonoBehaviour<DataManager>.Instance.SetTMember();
		SingletonMonoBehaviour<DataManager>.Instance.SetTMemberUnitList();
		SingletonMonoBehaviour<DataManager>.Instance.SetTMemberEquipList();

		this.tmember = SingletonMonoBehaviour<DataManager>.Instance.GetTMember();

        // An empty string is swapped for a built-in sample response so the parser still has an
        // object to read; any other text, even invalid JSON, reaches setClearData unchanged.
        if (json == string.Empty)
        {
            json = "{\"m_stage_id\":\"1\",\"exp\":7,\"fair_name\":14,\"rank\":1,\"money\":140,\"bonus\":0,\"gacha_point\":0,\"gacha_point_get\":50,\"partner_t_member_id\":\"1\",\"gift_flg\":0,\"drop_items\":[{\"index\":\"1\",\"type\":\"1\",\"id\":\"1\",\"num\":\"1\",\"new_flg\":1},{\"index\":\"1\",\"type\":\"1\",\"id\":\"1\",\"num\":\"1\",\"new_flg\":0},{\"index\":\"1\",\"type\":\"1\",\"id\":\"1\",\"num\":\"1\",\"new_flg\":0}],\"clear_items\":[]}";
        }
        Debug.Log(json);
		this.isSuccess = setClearData(json, dungeonType);
	}

	/// <summary>
	/// These read the member record captured in the constructor, not the parsed reward fields;
	/// memberExp is the stored exp, while exp is the amount taken from the response.
	/// </summary>
	public int memberId		{ get { return tmember.id; } }
	public int memberLv		{ get { return tmember.lv; } }
	public int memberExp	{ get { return tmember.exp; } }
	public int memberRank	{ get { return tmember.rank; } }
	public int memberFair	{ get { return tmember.fair_name; } }
	public int memberCoin	{ get { return tmember.money; } }
	public int memberAct	{ get { return tmember.act_max; } }
	public int memberCost	{ get { return tmember.cost_max; } }

	/// <summary>
	/// QBホームのバトルクリアデータをパースする
	/// </summary>
	/// <returns>
	/// 成否
	/// </returns>
	/// <param name='json'>
	/// JSONデータ.
	/// </param>
	/// <param name='eventId'>
	/// イベントID.
	/// </param>
	private bool setClearDataQB(string json, Dungeon.EVENT eventId) {
		
		//JSONから取り出した値を保持するDictionary
		IDictionary dictionary = MiniJSON.Json.Deserialize(json) as IDictionary;
		
		// MiniJSON returns null for text that is not valid JSON, and a top-level array also fails
		// the cast to IDictionary, so both end here with false.
		if(dictionary == null){
			Debug.Log("failed deserializedJson");
			return false;
		}

		// A missing key reads as null through the non-generic IDictionary indexer, and Convert
		// turns null into 0 or false, so absent fields become zero instead of throwing.
		exp = Convert.ToInt32(dictionary["exp"]);

		fair_name = Convert.ToInt32(dictionary["fair_name"]);

		rank = Convert.ToInt32(dictionary["rank"]);

		money = Convert.ToInt32(dictionary["money"]);

		bonus = Convert.ToInt32(dictionary["bonus"]);

		// This form reads the key gacha_point into gacha_point_get, while setClearData reads the
		// key gacha_point_get.
		gacha_point_get = Convert.ToInt32(dictionary["gacha_point"]);

		contribute_point = Convert.ToInt32(dictionary["contribute_point"]);

		partner_id = Convert.ToInt32(dictionary["partner_t_member_id"]);

		gift_flg = Convert.ToBoolean(dictionary["gift_flg"]);

		clear_flg = Convert.ToBoolean(dictionary["clear_flg"]);

		// The key name is built by BattleUtility.GetRequestIdName from the event id and the prefix
		// m.
		m_request_id = Convert.ToInt32(dictionary[BattleUtility.GetRequestIdName(eventId, "m")]);

		damage = Convert.ToInt32(dictionary["damage"]);

		max_combo = Convert.ToInt32(dictionary["max_combo"]);

		IList drop_list = dictionary["drop_items"] as IList;
		this.setDropItems(drop_list);

		IList clear_list = dictionary["clear_items"] as IList;
		this.setClearItemsQB(clear_list);

        // first_item arrives as a single JSON object rather than a list; setFirstItems wraps it in
        // a one-element list.
        IDictionary first_item = dictionary["first_item"] as IDictionary;
        this.setFirstItems(first_item);

		IList contribute_list = dictionary["contributes"] as IList;
		this.setContributes(contribute_list);

		// Here first_flg follows only whether the response carried a first_item object, whatever
		// the item's type.
		first_flg = first_item != null;

		return true;
	}

	/// <summary>
	/// QBホームのクリア報酬をセット
	/// 勝利所得，メダル，真宵ガチャは除外する
	/// </summary>
	/// <param name='items'>
	/// JSONのItemsを持つリスト
	/// </param>
	private void setClearItemsQB(IList items) {
		// Rewards of the four listed types are left out; clear_items is created on the first kept
		// entry, so it stays null when the list is empty or every entry is excluded.
		if (items != null && items.Count > 0) {
			foreach(IDictionary d in items) {
				DropItem item = new DropItem(d);
				if (item.type != ITEM.TYPE.FAIR_NAME &&
				    item.type != ITEM.TYPE.MONEY &&
				    item.type != ITEM.TYPE.GACHA &&
				    item.type != ITEM.TYPE.EVENT_POINT) {
					if (clear_items == null){clear_items = new List<DropItem>(); }
					clear_items.Add(item);
				}
			}
		}
    }

    /// <summary>
    /// Leaves first_item untouched when item is null. Only an EQUIP reward has its master row
    /// cached in mEquips; other types are stored without master data.
    /// </summary>
    private void setFirstItems(IDictionary item)
    {
        if (item != null)
        {
            DropItem dropItem = new DropItem(item);
            first_item = new List<DropItem>();
            first_item.Add(dropItem);

            if (first_item[0].type == ITEM.TYPE.EQUIP)
            {
                if (!mEquips.ContainsKey(first_item[0].id)) { mEquips.Add(first_item[0].id, SingletonMonoBehaviour<DataManager>.Instance.GetMEquipsList()[first_item[0].id]); }
            }
        }
    }

	/// <summary>
	/// A present but empty list still yields an empty contributes list, while a missing key leaves
	/// contributes null.
	/// </summary>
	private void setContributes(IList items) {
		if (items != null) {
			contributes = new List<Contribute>();
			foreach(IDictionary d in items) {
				contributes.Add(new Contribute(d));
			}
		}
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
	private bool setClearData(string json, Dungeon.MAP_TYPE dungeonType) {
	
		//JSONから取り出した値を保持するDictionary
		IDictionary dictionary = MiniJSON.Json.Deserialize(json) as IDictionary;
		
		if(dictionary == null){
			Debug.Log("failed deserializedJson");
			return false;
		}

		exp = Convert.ToInt32(dictionary["exp"]);

		fair_name = Convert.ToInt32(dictionary["fair_name"]);

		rank = Convert.ToInt32(dictionary["rank"]);

		money = Convert.ToInt32(dictionary["money"]);

		bonus = Convert.ToInt32(dictionary["bonus"]);

		gacha_point_get = Convert.ToInt32(dictionary["gacha_point_get"]);

		partner_id = Convert.ToInt32(dictionary["partner_t_member_id"]);

		gift_flg = Convert.ToBoolean(dictionary["gift_flg"]);

		mission_clear = Convert.ToBoolean(dictionary["mission_clear"]);

		// mana_point and mana_point_get are read only when present, so a response without them
		// keeps the earlier values, 0 on a new instance.
		if (dictionary.Contains("mana_point")) {
			mana_point = Convert.ToInt32(dictionary["mana_point"]);
		}
		
		if (dictionary.Contains("mana_point_get")) {
			mana_point_get = Convert.ToInt32(dictionary["mana_point_get"]);
		}
		
		IList drop_list = dictionary["drop_items"] as IList;
		this.setDropItems(drop_list);

		IList clear_list = dictionary["clear_items"] as IList;
		this.setClearItems(clear_list);
		
		// Here first_flg is true whenever setClearItems built a list, which happens only for a
		// non-empty clear_items array.
		first_flg = clear_items != null;
		
		return true;
	}

	/// <summary>
	/// ドロップアイテムの取得
	/// </summary>
	/// <param name='items'>
	/// | The items.
	/// </param>
	private void setDropItems(IList items) {
		// Each entry goes through setDropItem, which may discard it, so drop_items stays null if
		// nothing survives.
		if (items != null && items.Count > 0) {
			foreach(IDictionary d in items) {
				setDropItem(d);
			}
		}
	}
	
	private void setDropItem(IDictionary d) {
		DropItem item = new DropItem(d);
		// NONE entries return before the list is created, so they never appear in drop_items and
		// pull in no master data.
		if (item.type == ITEM.TYPE.NONE) {
			return;
		}
		
		if (drop_items == null) { drop_items = new List<DropItem>(); }
		drop_items.Add(item);
		
		// Master rows are cached only for unit, equip and item drops; any other type is kept in
		// drop_items alone.
		switch (item.type) {
		case ITEM.TYPE.UNIT:
			// ユニットマスター
			if (!mUnits.ContainsKey(item.id)) {
				mUnits.Add( item.id, SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList()[item.id] );
			}
			
			// スキルマスター(持っている場合のみ)
			int skillId = mUnits[item.id].m_skill_id;
			// The skill id comes from the cached unit master row; 0 or less means no skill and
			// nothing is added. Two unit drops sharing m_skill_id 12 add mSkills[12] once.
			if (skillId > 0 && !mSkills.ContainsKey(skillId)) {
				mSkills.Add( skillId, SingletonMonoBehaviour<DataManager>.Instance.GetMSkillList()[skillId] );
			}
			break;
			
		case ITEM.TYPE.EQUIP:
			// 装備マスター
			if (!mEquips.ContainsKey(item.id)) {
				mEquips.Add( item.id, SingletonMonoBehaviour<DataManager>.Instance.GetMEquipsList()[item.id] );
			}
			break;
			
		case ITEM.TYPE.ITEM:
			// アイテムマスター
			if (!mItems.ContainsKey(item.id)) {
				mItems.Add( item.id, SingletonMonoBehaviour<DataManager>.Instance.GetMItemList()[item.id] );
			}
			break;
		}		
	}
	
	/// <summary>
	/// Setups the clear items.		ピース，武器
	/// </summary>
	/// <param name='items'>
	/// JSONのItemsを持つリスト
	/// </param>
	private void setClearItems(IList items) {
		// A fresh list replaces any earlier one, so clear_items holds exactly this response's
		// entries.
		if (items != null && items.Count > 0) {
			clear_items = new List<DropItem>();
			foreach(IDictionary d in items) {
				clear_items.Add(new DropItem(d));
			}
			// Only the first clear item is checked; a unit there gets its master row cached, while
			// later entries and other types add no master data.
			if (clear_items[0].type == ITEM.TYPE.UNIT) {
				if (!mUnits.ContainsKey(clear_items[0].id)) {
					mUnits.Add ( clear_items[0].id, SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList()[clear_items[0].id] );
				}
			}
		}
	}

	/// <summary>
	/// ドロップアイテム.
	/// </summary>
	public struct DropItem {

		public int index;

		public ITEM.TYPE type;
		
		public int id;
		
		public int num;
		
		public bool new_flg;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BattleClear.DropItem"/> struct.
		/// 
		/// IDictionaryをパースして初期化
		/// </summary>
		/// <param name='item'>
		/// パース対象
		/// </param>
		public DropItem(IDictionary item) {
			// index is optional and defaults to 0; the other keys are read unconditionally and
			// become 0 or false when missing.
			index = item.Contains("index") ? Convert.ToInt32(item["index"]) : 0;

			// The integer is cast straight to ITEM.TYPE; a value with no named member still casts
			// without error.
			type = (ITEM.TYPE)Convert.ToInt32(item["type"]);
			
			id = Convert.ToInt32(item["id"]);
			
			num = Convert.ToInt32(item["num"]);
			
			new_flg = Convert.ToBoolean(item["new_flg"]);
		}
	}

	/// <summary>
	/// 貢献データ 
	/// </summary>
	public struct Contribute {

		public string name;

		public int t_member_id;

		public int lv;

		public int rank;

		public int m_unit_id;

		public int leader_lv;

		public int leader_hp;

		public int leader_atk;
		
		public int m_equip_id;
		
		public bool friend_flg;

		public int damage;

		public int point;

		public int last_login;

		public int max_combo;

		/// <summary>
		/// Initializes a new instance of the <see cref="BattleClear.Contribute"/> struct.
		/// IDictionaryをパースして初期化
		/// </summary>
		/// <param name='item'>
		/// パース対象
		/// </param>
		public Contribute(IDictionary item) {
			// The as-cast leaves name null when the value is missing or not a string, instead of
			// throwing.
			name = item ["name"] as System.String;
			t_member_id = Convert.ToInt32(item["t_member_id"]);
			lv = Convert.ToInt32(item["lv"]);
			rank = Convert.ToInt32(item["rank"]);
			m_unit_id = Convert.ToInt32(item["m_unit_id"]);
			leader_lv = Convert.ToInt32(item["leader_lv"]);
			leader_hp = Convert.ToInt32(item["leader_hp"]);
			leader_atk = Convert.ToInt32(item["leader_atk"]);
			m_equip_id = Convert.ToInt32(item["m_equip_id"]);
			friend_flg = Convert.ToBoolean(item["friend_flg"]);
			damage = Convert.ToInt32(item["damage"]);
			point = Convert.ToInt32(item["point"]);
			last_login = Convert.ToInt32(item["last_login"]);
			max_combo = Convert.ToInt32(item["max_combo"]);
		}
	}
}

/*
 * Reads and updates party decks in t_member_deck_seconds, where each row holds seven unit slots
 * with per-slot hp and attack plus party totals. Lookups by deck id return 0 or null when the row
 * is missing. setPartyMember reads the unit through TMemberUnit and the current deck through
 * GetForId. It then recomputes the totals by swapping one slot's contribution and writes the slot
 * and totals in one UPDATE. setPartyEquip writes the equip id together with fixed total and cost
 * numbers.
 */
using System.Collections;
using System.Collections.Generic;

public class TMemberDecks : BaseModel
{

	//===========================================================================
	//コンストラクタ
	//===========================================================================
	public TMemberDecks()
	{
	}
	
	//===========================================================================
	//指定デッキに装備をセットする
	//@param int deckId memberDeckSecondId
	//@param int equipId memberEquipId
	//@return void
	//===========================================================================
	public void SetEquip(int deckId, int equipId)
	{
		// Placeholders bind in order, so equipId goes to the column and deckId to the WHERE
		// clause.
		qr.Execute("UPDATE t_member_deck_seconds SET t_equip_id_1_1 = ? WHERE id=?;");
		qr.Bind(equipId);
		qr.Bind(deckId);
		qr.Step();
		qr.Release();
	}
	
	//===========================================================================
	//指定ユーザのデッキ情報を全て取得
	//@return Dictionary
	//===========================================================================
	public Dictionary<int, t_member_deck_seconds> getAllData()
	{
		Dictionary<int, t_member_deck_seconds> ret = new Dictionary<int, t_member_deck_seconds>();
		
		// ORDER BY id adds rows to the dictionary in ascending id, which
		// TMember.GetMainDeckPosition counts through.
		qr.Execute("SELECT * FROM t_member_deck_seconds ORDER BY id ASC;");

		t_member_deck_seconds data = null;
		while (qr.Step())
		{
			data = new t_member_deck_seconds(qr);
			// Add throws ArgumentException on a repeated id.
			ret.Add(data.id, data);
		}
		
		qr.Release();
		
		return ret;
	}
	
	//===========================================================================
	//指定デッキのユニットIDを取得
	//@param int deckId memberDeckSecondId
	//@return Array
	//===========================================================================
	public ArrayList getPartyUnitIdByDeckId(int deckId)
	{
		// Stays null when no deck has the id; otherwise it holds seven boxed ints, slot 1 first.
		ArrayList ret = null;
		qr.Execute("SELECT t_unit_id_1,t_unit_id_2,t_unit_id_3,t_unit_id_4,t_unit_id_5,t_unit_id_6,t_unit_id_7 FROM t_member_deck_seconds WHERE id=?;");
		qr.Bind(deckId);
		while (qr.Step())
		{
			ret = new ArrayList();
			ret.Add(qr.GetInteger("t_unit_id_1"));
			ret.Add(qr.GetInteger("t_unit_id_2"));
			ret.Add(qr.GetInteger("t_unit_id_3"));
			ret.Add(qr.GetInteger("t_unit_id_4"));
			ret.Add(qr.GetInteger("t_unit_id_5"));
			ret.Add(qr.GetInteger("t_unit_id_6"));
			ret.Add(qr.GetInteger("t_unit_id_7"));
		}
		qr.Release();
		return ret;
	}

	//===========================================================================
	//指定デッキのリーダーユニットIDを取得
	//@param int deckId memberDeckSecondId
	//@return int
	//===========================================================================
	public int getLeaderUnitIdByDeckId(int deckId)
	{
		// Returns 0 when the deck is missing.
		int ret = 0;
		qr.Execute("SELECT t_unit_id_1 FROM t_member_deck_seconds WHERE id=?;");
		qr.Bind(deckId);
		while (qr.Step())
		{
			ret = qr.GetInteger("t_unit_id_1");
		}
		qr.Release();
		return ret;
	}

	public int getLeaderSkillIdByDeckId(int deckId)
	{
		int ret = 0;
		// Reads slot 1's equip column, the one SetEquip and setPartyEquip write.
		qr.Execute("SELECT t_equip_id_1_1 FROM t_member_deck_seconds WHERE id=?;");
		qr.Bind(deckId);
		while (qr.Step())
		{
			ret = qr.GetInteger("t_equip_id_1_1");
		}
		qr.Release();
		return ret;
	}
	
	//===========================================================================
	//指定デッキのIDを取得
	//@param int deckId memberDeckSecondId
	//@return int
	//===========================================================================
	public int getPosByDeckId(int deckId)
	{
		// Returns deckId itself when that row exists, otherwise 0, so it works as an existence
		// check.
		int returnData = 0;
		qr.Execute("SELECT id FROM t_member_deck_seconds WHERE id=?;");
		qr.Bind(deckId);
		while (qr.Step())
		{
			returnData = qr.GetInteger("id");
		}
		qr.Release();
		return returnData;
	}
	
	//===========================================================================
	//指定ユーザのデッキ情報を取得
	//@param string id memberDeckSecondId  
	//@return t_member_deck_seconds
	//===========================================================================
	public t_member_deck_seconds GetForId(string id)
	{
		t_member_deck_seconds returnData = null;
		qr.Execute("SELECT * FROM t_member_deck_seconds WHERE id = ?;");
		// The id is bound as a string; with several matches, the last row stepped is kept.
		qr.Bind(id);
		
		while (qr.Step())
		{
			returnData = new t_member_deck_seconds(qr);
		}
		qr.Release();
		
		return returnData;
	}
	
	//===========================================================================
	//NEWデッキシステム:装備をセットして計算する
	//@param int partyId memberDeckSecondId
	//@param int equipId memberEquipId
	//@return void
	//===========================================================================
	public void setPartyEquip(int partyId, int equipId)
	{
		// These values are written as they stand: total_power 10, total_hp 7, equip_cost_1 5 and
		// total_atk_1 6.
		int equip_cost = 5;
		int total_atk = 6;
		int total_hp = 7;
		int total_power = 10;
		
		qr.Execute("UPDATE t_member_deck_seconds SET total_power = ?, total_hp = ?, t_equip_id_1_1 = ?, equip_cost_1 = ?, total_hp_1 = ?, total_atk_1 = ? WHERE id = ?");
		qr.Bind(total_power);
		qr.Bind(total_hp);
		qr.Bind(equipId);
		qr.Bind(equip_cost);
		// total_hp is bound a second time, so total_hp and total_hp_1 both get 7.
		qr.Bind(total_hp);
		qr.Bind(total_atk);
		qr.Bind(partyId);
		qr.Step();
		qr.Release();
	}
	
	//===========================================================================
	//NEWデッキシステム:ユニットをセットして計算する
	//@param int partyId memberDeckSecondId
	//@param int unitId memberUnitId
	//@param int unitPos t_unit番号(MemberDeckSecondのカラム）
	//@return void
	//===========================================================================
	public void setPartyMember(int partyId, int unitId, int unitPos)
	{
		TMemberUnit tMemberUnit = new TMemberUnit();
		// The unit is looked up by its id as text; if none is found, its atk and hp contribute 0.
		t_member_units unitData = tMemberUnit.getForId(unitId.ToString());
		
		int unit_atk = 0;
		if (unitData != null){
			unit_atk = unitData.atk;
		}
		
		int unit_hp = 0;
		if (unitData != null){
			unit_hp = unitData.hp;
		}
		
		int total_power = 0;
		int total_hp = 0;
		
		// A missing deck leaves partyData null, and the sums below then throw
		// NullReferenceException.
		t_member_deck_seconds partyData = this.GetForId(partyId.ToString());
		
		// These are sums over all seven slots; each case below removes the chosen slot's old value
		// and adds the new unit's. For example, slot attacks totalling 500 with slot 2 at 80 and a
		// new unit at 120 give total_power 540.
		int party_power = partyData.total_atk_1 + partyData.total_atk_2 + partyData.total_atk_3 + partyData.total_atk_4 + partyData.total_atk_5 + partyData.total_atk_6 + partyData.total_atk_7;
		int party_hp = partyData.total_hp_1 + partyData.total_hp_2 + partyData.total_hp_3 + partyData.total_hp_4 + partyData.total_hp_5 + partyData.total_hp_6 + partyData.total_hp_7;
		switch (unitPos)
		{
		case 1:
			total_power = party_power - partyData.total_atk_1 + unit_atk;
			total_hp = party_hp - partyData.total_hp_1 + unit_hp;
			break;
		case 2:
			total_power = party_power - partyData.total_atk_2 + unit_atk;
			total_hp = party_hp - partyData.total_hp_2 + unit_hp;
			break;
		case 3:
			total_power = party_power - partyData.total_atk_3 + unit_atk;
			total_hp = party_hp - partyData.total_hp_3 + unit_hp;
			break;
		case 4:
			total_power = party_power - partyData.total_atk_4 + unit_atk;
			total_hp = party_hp - partyData.total_hp_4 + unit_hp;
			break;
		case 5:
			total_power = party_power - partyData.total_atk_5 + unit_atk;
			total_hp = party_hp - partyData.total_hp_5 + unit_hp;
			break;
		case 6:
			total_power = party_power - partyData.total_atk_6 + unit_atk;
			total_hp = party_hp - partyData.total_hp_6 + unit_hp;
			break;
		case 7:
			total_power = party_power - partyData.total_atk_7 + unit_atk;
			total_hp = party_hp - partyData.total_hp_7 + unit_hp;
			break;
		// Any unitPos outside 1–7 leaves both totals at 0.
		default :
			break;
		}
		// The slot number is spliced into three column names, so unitPos 3 targets t_unit_id_3,
		// total_hp_3 and total_atk_3. The values themselves are bound by placeholder.
		string sql = string.Format ("UPDATE t_member_deck_seconds SET total_power = ?, total_hp = ?, " +
		                            "t_unit_id_{0} = ?, total_hp_{1} = ?, total_atk_{2} = ? WHERE id = ?", unitPos, unitPos, unitPos);
		
		qr.Execute(sql);
		qr.Bind(total_power);
		qr.Bind(total_hp);
		qr.Bind(unitId);
		qr.Bind(unit_hp);
		qr.Bind(unit_atk);
		qr.Bind(partyId);
		qr.Step();
		qr.Release();
	}

}

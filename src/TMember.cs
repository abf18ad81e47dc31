/*
 * Reads and updates the player row in t_members and derives the main deck's id and position. Reads
 * return null or an empty dictionary when the table is empty. Every setter runs an UPDATE with no
 * WHERE clause, so it changes the column on all rows; each binds values in placeholder order,
 * steps once and releases. GetMainDeckPosition relies on GetMainDeckId and
 * TMemberDecks.getAllData.
 */
using UnityEngine;
using System.Collections.Generic;

public class TMember : BaseModel
{

	//===========================================================================
	//コンストラクタ
	//===========================================================================
	public TMember()
	{
	}

	//===========================================================================
	//ユーザデータを取得する
	//===========================================================================
	public t_members getData()
	{
		// Takes whichever row SQLite returns first; null if the table is empty.
		qr.Execute("SELECT * FROM t_members LIMIT 1;");

		t_members ret = qr.Step() ? new t_members(qr) : null;
		qr.Release();
		
		return ret;
	}
	
	//===========================================================================
	//ユーザデータを全て取得する
	//===========================================================================
	public Dictionary<int, t_members> getAllData()
	{
		Dictionary<int, t_members> ret = new Dictionary<int, t_members>();
		
		qr.Execute("SELECT * FROM t_members;");
		
		t_members data = null;
		while (qr.Step())
		{
			data = new t_members(qr);
			// Add throws ArgumentException if two rows share an id.
			ret.Add(data.id, data);
		}
		
		qr.Release();
		
		return ret;
	}
	
	//===========================================================================
	//メインデッキIDを取得する
	//===========================================================================
	public int GetMainDeckId()
	{
		// Stays 0 when there are no rows; with several rows, the value from the last one
		// enumerated is returned.
		int ret = 0;
		
		Dictionary<int, t_members> otherMembers = this.getAllData();
		foreach (int otherKey in otherMembers.Keys)
		{
			t_members otherMember = otherMembers[otherKey];
			ret = otherMember.main_t_member_deck_second_id;
		}
		
		return ret;
	}
	
	//===========================================================================
	//メインデッキの表示位置を取得する
	//===========================================================================
	public int GetMainDeckPosition()
	{
		// The position is 1-based, in the order the deck dictionary enumerates, which is filled by
		// ascending id. Decks 3, 7 and 9 with main id 7 give 2; with no match the loop ends and
		// returns the deck count plus one, here 4.
		int deckId = this.GetMainDeckId();
		
		// A fresh TMemberDecks instance runs its own query.
		Dictionary<int, t_member_deck_seconds> decks = new TMemberDecks().getAllData();
		int count = 1;
		foreach (int key in decks.Keys)
		{
			t_member_deck_seconds member_deck = decks[key];
			if (member_deck.id == deckId)//メインパーティと一致したら
			{
				return count;
			}
			count++;
		}
		
		return count;
	}
	
	//===========================================================================
	//ユーザ名を変更する
	//===========================================================================
	public void SetName(string name)
	{
		// No WHERE clause, so every member row gets the new name.
		qr.Execute("UPDATE t_members SET name = ?;");
		qr.Bind(name);
		qr.Step();
		qr.Release();
	}
	
	//===========================================================================
	//swing起票時のシードを変更する
	//===========================================================================
	public void SetSeed(string seed)
	{
		qr.Execute("UPDATE t_members SET seed = ?;");
		qr.Bind(seed);
		qr.Step();
		qr.Release();
	}
	
	//===========================================================================
	//メインデッキIDをセットする
	//===========================================================================
	public void SetMainDeckId(int deckId)
	{
		qr.Execute("UPDATE t_members SET main_t_member_deck_second_id = ?;");
		qr.Bind(deckId);
		qr.Step();
		qr.Release();
	}
	
	//===========================================================================
	//バージョンをセットする
	//===========================================================================
	public void SetVersion(string version)
	{
		qr.Execute("UPDATE t_members SET version = ?;");
		qr.Bind(version);
		qr.Step();
		qr.Release();
	}
	
	//===========================================================================
	//データバージョンをセットする
	//===========================================================================
	public void SetDataVersion(string dataVersion)
	{
		qr.Execute("UPDATE t_members SET data_version = ?;");
		qr.Bind(dataVersion);
		qr.Step();
		qr.Release();
	}
	
	//===========================================================================
	//キャンペーンバージョンをセットする
	//===========================================================================
	public void SetCampaignVersion(int campaignVersion)
	{
		qr.Execute("UPDATE t_members SET campaign_version = ?;");
			qr.Bind(campaignVersion);
		qr.Step();
		qr.Release();
	}
	
	//===========================================================================
	//ガチャバージョンをセットする
	//===========================================================================
	public void SetGachaVersion(int gachaVersion)
	{
		qr.Execute("UPDATE t_members SET gacha_version = ?;");
		qr.Bind(gachaVersion);
		qr.Step();
		qr.Release();
	}
	
	//===========================================================================
	//プレイヤーゲージのMAX値をセットする
	//===========================================================================
	public void SetMaxValue(int act_max, int cost_max)
	{
		// Bound in placeholder order: act_max first, then cost_max.
		qr.Execute("UPDATE t_members SET act_max=?, cost_max=?;");
		qr.Bind(act_max);
		qr.Bind(cost_max);
		qr.Step();
		qr.Release();
	}

}

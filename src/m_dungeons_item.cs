/*
 * Reads one numbered drop slot from a row: idx counts from 0, so idx 0 reads item_type1,
 * m_item_id1 and item_num1.
 */
using UnityEngine;

public class m_dungeons_item
{
	public m_dungeons_item (SQLiteQuery qr, int idx)
	{
		idx++;
		this.type = qr.GetInteger (string.Format("item_type{0}", idx));
		this.id = qr.GetInteger (string.Format("m_item_id{0}", idx));
		this.num = qr.GetInteger (string.Format("item_num{0}", idx));
	}

	//ドロップアイテムの情報を保持する
	public int type { get; set; }
	public int id { get; set; }
	public int num { get; set; }
}

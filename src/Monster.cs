// 1~10の配列になっているモンスターテーブルだめなときのためのクラス


public class mi_monster {
	/// <summary>
	/// idx is zero-based, and the increment maps it to the one-based column suffix: idx 0 reads
	/// item_type1, m_item_id1, item_num1 and item_rate1.
	/// </summary>
	public mi_monster(SQLiteQuery qr, int idx){
		idx ++;
		type	= qr.GetInteger("item_type"   + idx);
		id      = qr.GetInteger("m_item_id" + idx);
		num     = qr.GetInteger("item_num"   + idx);
		rate     = qr.GetDouble("item_rate"   + idx);
	}
	
	public int type {get;set;}
	public int   id {get;set;}
	public int   num {get;set;}
	public double rate {get;set;}
}

public class m_bosses_item {

	/// <summary>
	/// Unlike mi_monster, index is used as the column suffix directly, so 1 reads item_type1; the
	/// rate is narrowed from double to float.
	/// </summary>
	public m_bosses_item(SQLiteQuery qr,int index){

		item_type = qr.GetInteger("item_type" + index);
		item_id =  qr.GetInteger("m_item_id"+ index);
		item_num = qr.GetInteger("item_num" + index);
		item_rate = (float)qr.GetDouble("item_rate" + index);
	}


	public int item_type {get;set;}
	public int item_id {get;set;}
	public int item_num {get;set;}
	public float item_rate {get;set;}
}

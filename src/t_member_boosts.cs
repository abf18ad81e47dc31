/// <summary>
/// Copies one t_member_boosts row, column by column, into properties. Nothing is converted beyond
/// reading param as a double; end_date and created stay as the stored strings.
/// </summary>
public class t_member_boosts
{
	//===========================================================================
	//コンストラクタ
	//===========================================================================
	public t_member_boosts(SQLiteQuery qr)
	{
		id				= qr.GetInteger("id");
		t_member_id		= qr.GetInteger("t_member_id");
		m_boost_id		= qr.GetInteger("m_boost_id");
		type			= qr.GetInteger("type");
		param			= qr.GetDouble("param");
		time			= qr.GetInteger("time");
		use_item_type	= qr.GetInteger("use_item_type");
		use_item_num	= qr.GetInteger("use_item_num");
		end_date		= qr.GetString("end_date");
		created			= qr.GetString("created");
		// del_flg is copied as it stands; TMemberBoost's queries don't filter on it.
		del_flg			= qr.GetInteger("del_flg");
	}

	//===========================================================================
	//プロパティ
	//===========================================================================
	public int id { get; set; }
	public int t_member_id { get; set; }
	public int m_boost_id { get; set; }
	public int type { get; set; }
	public double param { get; set; }
	public int time { get; set; }
	public int use_item_type { get; set; }
	public int use_item_num { get; set; }
	public string end_date { get; set; }
	public string created { get; set; }
	public int del_flg { get; set; }
}

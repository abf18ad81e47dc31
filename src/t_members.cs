/// <summary>
/// Copies one t_members row into properties, mostly with straight integer and string reads. Two
/// columns are handled specially: data_version is read only when not NULL, and daily_mission_count
/// only when the result contains it. TMember builds it from the first row or from every row.
/// </summary>
public class t_members
{
	//===========================================================================
	//コンストラクタ
	//===========================================================================
	public t_members(SQLiteQuery qr)
	{
		id = qr.GetInteger("id");
		name = qr.GetString("name");
		exp = qr.GetInteger("exp");
		lv = qr.GetInteger("lv");
		fair_name = qr.GetInteger("fair_name");
		rank = qr.GetInteger("rank");
		money = qr.GetInteger("money");
		gacha_point = qr.GetInteger("gacha_point");
		main_t_member_deck_id = qr.GetInteger("main_t_member_deck_id");
		// This is the column TMember.GetMainDeckId reads and SetMainDeckId writes.
		main_t_member_deck_second_id = qr.GetInteger("main_t_member_deck_second_id");
		act_now = qr.GetInteger("act_now");
		act_max = qr.GetInteger("act_max");
		act_date = qr.GetInteger("act_date");
		gp = qr.GetInteger("gp");
		gp_max = qr.GetInteger("gp_max");
		gp_date = qr.GetInteger("gp_date");
		unit_max = qr.GetInteger("unit_max");
		equip_max = qr.GetInteger("equip_max");
		cost_max = qr.GetInteger("cost_max");
		last_login_date = qr.GetString("last_login_date");
		login_gacha_status = qr.GetInteger("login_gacha_status");
		m_gacha_status = qr.GetInteger("m_gacha_status");
		l_gacha_status = qr.GetInteger("l_gacha_status");
		a_gacha_status = qr.GetInteger("a_gacha_status");
		f_gacha_status = qr.GetInteger("f_gacha_status");
		tutorial = qr.GetInteger("tutorial");
		invite_id = qr.GetString("invite_id");
		secret_key = qr.GetString("secret_key");
		// seed is the column SetSeed updates. name, version, data_version, campaign_version,
		// gacha_version, act_max and cost_max likewise each have a TMember setter.
		seed = qr.GetString("seed");
		friend_request_count = qr.GetInteger("friend_request_count");
		present_count = qr.GetInteger("present_count");
		unread_count = qr.GetInteger("unread_count");
		version = qr.GetString("version");
		// A NULL data_version leaves the property null rather than reading it.
		if(!qr.IsNULL("data_version"))
		{
			data_version = qr.GetString("data_version");
		}
		last_charge_date = qr.GetString("last_charge_date");
		platform = qr.GetInteger("platform");
		campaign_version = qr.GetInteger("campaign_version");
		gacha_version = qr.GetInteger("gacha_version");
		message_count = qr.GetInteger("message_count");
		// Results without this column get 0.
		if(qr.Contains("daily_mission_count")) {daily_mission_count = qr.GetInteger("daily_mission_count");}else{daily_mission_count = 0;};
	}

	public int id { get; set; }
	public string name { get; set; }
	public int exp { get; set; }
	public int lv { get; set; }
	public int fair_name { get; set; }
	public int rank { get; set; }
	public int money { get; set; }
	public int gacha_point { get; set; }
	public int main_t_member_deck_id { get; set; }
	public int main_t_member_deck_second_id { get; set; }
	public int act_now { get; set; }
	public int act_max { get; set; }
	public int act_date { get; set; }
	public int gp { get; set; }
	public int gp_max { get; set; }
	public int gp_date { get; set; }
	public int unit_max { get; set; }
	public int equip_max { get; set; }
	public int cost_max { get; set; }
	public string last_login_date { get; set; }
	public int login_gacha_status { get; set; }
	public int m_gacha_status { get; set; }
	public int l_gacha_status { get; set; }
	public int a_gacha_status { get; set; }
	public int f_gacha_status { get; set; }
	public int tutorial { get; set; }
	public string invite_id { get; set; }
	public string secret_key { get; set; }
	public string seed { get; set; }
	public int friend_request_count { get; set; }
	public int present_count { get; set; }
	public int unread_count { get; set; }
	public string version { get; set; }
	public string data_version { get; set; }
	public string last_charge_date { get; set; }
	public int platform { get; set; }
	public int campaign_version { get; set; }
	public int gacha_version { get; set; }
	public int message_count { get; set; }
	public int daily_mission_count { get; set; }
}

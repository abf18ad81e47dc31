/*
 * Copies one m_campaigns row from a query into an object. start_date and end_date stay unparsed
 * strings, and the object holds up to three present entries, each a type, item id and count.
 */
using UnityEngine;

public class m_campaigns
{
	public m_campaigns (SQLiteQuery qr)
	{
		this.id = qr.GetInteger ("id");
        this.type  = qr.GetInteger ("type");
		this.name = qr.GetString ("name");
        // The dates are left as text, so any comparison with a clock must parse them first.
        this.start_date = qr.GetString("start_date");
        this.end_date = qr.GetString("end_date");
        this.sort = qr.GetInteger("sort");
        this.popup_step = qr.GetInteger("popup_step");
        this.present_level_over = qr.GetInteger("present_level_over");
        this.page_url = qr.GetString("page_url");
        // The present columns end in _1, _2 and _3; the properties drop that underscore and read
        // present_item_id_N into present_m_item_idN, so present_item_id_2 fills
        // present_m_item_id2.
        this.present_item_type1 = qr.GetInteger("present_item_type_1");
        this.present_m_item_id1 = qr.GetInteger("present_item_id_1");
        this.present_item_num1 = qr.GetInteger("present_item_num_1");
        this.present_item_type2 = qr.GetInteger("present_item_type_2");
        this.present_m_item_id2 = qr.GetInteger("present_item_id_2");
        this.present_item_num2 = qr.GetInteger("present_item_num_2");
        this.present_item_type3 = qr.GetInteger("present_item_type_3");
        this.present_m_item_id3 = qr.GetInteger("present_item_id_3");
        // Each assignment reads its column by name, so banner_count sitting between the third
        // entry's fields does not change what either reads.
        this.banner_count = qr.GetInteger("banner_count");
        this.present_item_num3 = qr.GetInteger("present_item_num_3");
        this.battle_event_id = qr.GetInteger("battle_event_id");
        this.param = qr.GetInteger("param");
        // build_version is kept as text while version is read as an integer.
        this.build_version = qr.GetString("build_version");
        this.version = qr.GetInteger("version");
	}

	public int id { get; set; }
	public int type { get; set; }
	public string name { get; set; }
    public string start_date { get; set; }
    public string end_date { get; set; }
    public int sort { get; set; }
    public int popup_step { get; set; }
    public int present_level_over { get; set; }
    public string page_url { get; set; }
    public int present_item_type1 { get; set; }
    public int present_m_item_id1 { get; set; }
    public int present_item_num1 { get; set; }
    public int present_item_type2 { get; set; }
    public int present_m_item_id2 { get; set; }
    public int present_item_num2 { get; set; }
    public int present_item_type3 { get; set; }
    public int present_m_item_id3 { get; set; }
    public int banner_count { get; set; }
    public int present_item_num3 { get; set; }
    public int battle_event_id { get; set; }
    public int param { get; set; }
    public string build_version { get; set; }
    public int version { get; set; }
}

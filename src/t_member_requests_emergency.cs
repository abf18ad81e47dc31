/*
 * Copies one t_member_request_emergency row's id, event, boss id and alert flag from the query's
 * current row.
 */
using SQLiteLib;

public class t_member_requests_emergency
{
	public t_member_requests_emergency(SQLiteQuery qr)
	{
		id = qr.GetInteger("id");
		event_id = qr.GetInteger("event_id");
		m_request_boss_id = qr.GetInteger("m_request_boss_id");
		alert_flg = qr.GetInteger("alert_flg");
	}
	
	public int id{get;set;}
	public int event_id{get;set;}
	public int m_request_boss_id{get;set;}
	public int alert_flg{get;set;}
}

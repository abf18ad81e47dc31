/*
 * Reads and flags rows of t_member_request_emergency for one event, chosen at construction (NONE
 * by default). Each query binds the event first, runs on the inherited qr, steps through the rows
 * and releases qr before returning.
 */
using System.Collections.Generic;

public class TMemberRequestEmergency : BaseModel
{
	private Dungeon.EVENT eventId;

	public TMemberRequestEmergency() : this(Dungeon.EVENT.NONE) {}

	public TMemberRequestEmergency(Dungeon.EVENT eventId)
	{
		this.eventId = eventId;
	}

	/// <summary>
	/// Keyed by row id; when no rows match, the dictionary is returned empty, never null.
	/// </summary>
	public Dictionary<int, t_member_requests_emergency> getDataByEventId()
	{
		Dictionary<int, t_member_requests_emergency> result = new Dictionary<int, t_member_requests_emergency>();
		qr.Execute("SELECT * FROM t_member_request_emergency WHERE event_id = ?;", true);
		qr.Bind((int)eventId);

		while (qr.Step())
		{
			t_member_requests_emergency data = new t_member_requests_emergency(qr);
			result.Add(data.id, data);
		}

		qr.Release(true);

		return result;
	}

	/// <summary>
	/// Keyed by 0-based position in read order rather than by id; three matching rows give the keys
	/// 0, 1 and 2.
	/// </summary>
	public Dictionary<int, t_member_requests_emergency> getDataByBossId(int m_request_boss_id)
	{
		Dictionary<int, t_member_requests_emergency> result = new Dictionary<int, t_member_requests_emergency>();
		qr.Execute("SELECT * FROM t_member_request_emergency WHERE event_id = ? and m_request_boss_id = ?;", true);
		qr.Bind((int)eventId);
		qr.Bind(m_request_boss_id);

		int count = 0;
		while (qr.Step())
		{
			t_member_requests_emergency data = new t_member_requests_emergency(qr);
			result.Add(count, data);
			count++;
		}

		qr.Release(true);

		return result;
	}

	/// <summary>
	/// Sets alert_flg to 1 on every row for this event and boss; if no row matches, the table is
	/// left unchanged.
	/// </summary>
	public void SetAlertFlag(int m_request_boss_id)
	{
		qr.Execute("UPDATE t_member_request_emergency SET alert_flg = ? WHERE event_id = ? and m_request_boss_id = ?;", true);
		qr.Bind(1);
		qr.Bind((int)eventId);
		qr.Bind(m_request_boss_id);
		qr.Step();
		qr.Release(true);
	}
}

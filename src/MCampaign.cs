using System;
using System.Collections.Generic;

/// <summary>
/// Reads the campaign master. The dates are strings, compared with the device's local time as
/// the screens do.
/// </summary>
public class MCampaign : BaseModel
{
	public MCampaign() {}

	public Dictionary<int, m_campaigns> getAllData()
	{
		qr.Execute("SELECT * FROM m_campaigns;", true);
		return readAll();
	}

	/// <summary>
	/// The banner order: by sort, then by id. The dictionary keeps the order of the rows.
	/// </summary>
	public Dictionary<int, m_campaigns> getAllDataSort()
	{
		qr.Execute("SELECT * FROM m_campaigns ORDER BY sort, id;", true);
		return readAll();
	}

	/// <summary>
	/// The running event quest campaigns (type 4), whose battle_event_id names the request event.
	/// </summary>
	public Dictionary<int, m_campaigns> getRequestCampaign()
	{
		qr.Execute("SELECT * FROM m_campaigns WHERE type = ? ORDER BY id;", true);
		qr.Bind((int)SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_EVENT_QUEST);
		Dictionary<int, m_campaigns> dic = new Dictionary<int, m_campaigns>();
		DateTime now = DateTime.Now;
		foreach (m_campaigns campaign in readAll().Values) {
			if (DateTime.Parse(campaign.start_date) < now && DateTime.Parse(campaign.end_date) > now) {
				dic.Add(campaign.id, campaign);
			}
		}
		return dic;
	}

	/// <summary>
	/// The event gacha campaign (type 5) that started last, for the item list of the gacha screen;
	/// campaigns that have not started yet are skipped. null when there is none.
	/// </summary>
	public m_campaigns getRecentCampaign()
	{
		qr.Execute("SELECT * FROM m_campaigns WHERE type = ? ORDER BY id;", true);
		qr.Bind((int)SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_EVENT_GACHA);
		m_campaigns recent = null;
		DateTime now = DateTime.Now;
		foreach (m_campaigns campaign in readAll().Values) {
			DateTime start = DateTime.Parse(campaign.start_date);
			if (start < now && (recent == null || start > DateTime.Parse(recent.start_date))) {
				recent = campaign;
			}
		}
		return recent;
	}

	private Dictionary<int, m_campaigns> readAll()
	{
		Dictionary<int, m_campaigns> dic = new Dictionary<int, m_campaigns>();
		while (qr.Step()) {
			m_campaigns data = new m_campaigns(qr);
			dic.Add(data.id, data);
		}
		qr.Release(true);
		return dic;
	}
}

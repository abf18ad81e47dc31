/// <summary>
/// Picks the raid (request) API of each event: the URL, the id form keys and the result codes.
/// The normal raid uses request/..., an event uses events/{event}_request/... with the same paths.
/// </summary>
public class BattleUtility {
	public enum REQ_TYPE {
		RECEIVE,
		RANK_LIST,
		COOPERATION,
		CANCEL,
		HP_RECOVERY,
		WATCH_UPDATE,
		BATTLE_ATTACK,
		BATTLE_BEFORE,
		BATTLE_UPDATE,
		BATTLE_SITUATION,
		BATTLE_LOG,
		BATTLE_DIE_UPDATE,
		BATTLE_REBORN,
		BATTLE_CLEAR,
		BATTLE_TIME_OVER
	}

	// イベントの結果コードは通常の討伐要請のコード+1700
	private const int EVENT_CODE_OFFSET = 1700;
	private const int EVENT_CODE_MIN = 3200;
	private const int EVENT_CODE_MAX = 3399;

	/// <summary>
	/// Full URL of the request API for the event, e.g. events/gorgeous_request_battle/attack.
	/// </summary>
	public static string GetRequestUrl (Dungeon.EVENT eventId, REQ_TYPE type) {
		string path;
		switch (type) {
		case REQ_TYPE.RECEIVE:				path = "request/receive"; break;
		case REQ_TYPE.RANK_LIST:			path = "request/rank_list"; break;
		case REQ_TYPE.COOPERATION:			path = "request/cooperation"; break;
		case REQ_TYPE.CANCEL:				path = "request/cancel"; break;
		case REQ_TYPE.HP_RECOVERY:			path = "request/hp_recovery"; break;
		case REQ_TYPE.WATCH_UPDATE:			path = "request/watch_update"; break;
		case REQ_TYPE.BATTLE_ATTACK:		path = "request_battle/attack"; break;
		case REQ_TYPE.BATTLE_BEFORE:		path = "request_battle/before"; break;
		case REQ_TYPE.BATTLE_UPDATE:		path = "request_battle/update"; break;
		case REQ_TYPE.BATTLE_SITUATION:		path = "request_battle/situation"; break;
		case REQ_TYPE.BATTLE_LOG:			path = "request_battle/battle_log"; break;
		case REQ_TYPE.BATTLE_DIE_UPDATE:	path = "request_battle/die_update"; break;
		case REQ_TYPE.BATTLE_REBORN:		path = "request_battle/reborn"; break;
		case REQ_TYPE.BATTLE_CLEAR:			path = "request_battle/clear"; break;
		default:							path = "request_battle/time_over"; break;
		}
		return SUJDefinition.BASE_URL + GetEventPrefix (eventId) + path;
	}

	/// <summary>
	/// Form key of the request id: prefix "t" gives t_request_id, t_e_gorgeous_request_id or
	/// t_e_quest_2_request_id; prefix "m" gives the m_ keys of the master ids.
	/// </summary>
	public static string GetRequestIdName (Dungeon.EVENT eventId, string prefix) {
		switch (eventId) {
		case Dungeon.EVENT.GORGEOUS:	return prefix + "_e_gorgeous_request_id";
		case Dungeon.EVENT.QUEST_2:		return prefix + "_e_quest_2_request_id";
		default:						return prefix + "_request_id";
		}
	}

	/// <summary>
	/// Form key of the master request id (m_request_id, ...).
	/// </summary>
	public static string GetRequestMasterIdName (Dungeon.EVENT eventId) {
		return GetRequestIdName (eventId, "m");
	}

	/// <summary>
	/// Turns an event's result code back into the normal request code (3302 -> 1602), so the
	/// callers compare one set of codes. Other codes are returned as they are.
	/// </summary>
	public static string GetResultCode (string resultCode) {
		int code;
		if (int.TryParse (resultCode, out code) && code >= EVENT_CODE_MIN && code <= EVENT_CODE_MAX) {
			return (code - EVENT_CODE_OFFSET).ToString ("0000");
		}
		return resultCode;
	}

	private static string GetEventPrefix (Dungeon.EVENT eventId) {
		switch (eventId) {
		case Dungeon.EVENT.GORGEOUS:	return "events/gorgeous_";
		case Dungeon.EVENT.QUEST_2:		return "events/quest_2_";
		default:						return "";
		}
	}
}

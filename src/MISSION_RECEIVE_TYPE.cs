/// <summary>
/// States of a mission's reward as t_member_missions.receive_flg holds them: 0 cleared and not yet
/// received, 1 received (cleared and done). A mission with no member row reads as 0.5.
/// </summary>
public enum MISSION_RECEIVE_TYPE
{
	CLEAR = 1,		// 受取済み
	FAILED = 2,		// 失敗
}

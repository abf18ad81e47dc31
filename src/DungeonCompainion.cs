/*
 * Builds two companion dictionaries keyed by t_member_id from deserialized JSON: normal companions
 * from friend and other statuses, and event companions from dekirumon statuses. GetCompanionList
 * then picks one of the two by map type. InitCompanionList must run first, or both fields are
 * still null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DungeonCompainion : MonoBehaviour {

	public Dictionary<string, companion_info> CompanionList;
	public Dictionary<string, companion_info> EventCompanionList;

	public DungeonCompainion(){

	}

	public Dictionary<string,companion_info> InitCompanionList(IDictionary deserializedJson){
		CompanionList = new Dictionary<string, companion_info>();
		EventCompanionList = new Dictionary<string, companion_info>();

		// With no JSON, the normal list holds a single default companion_info under key "1", and
		// the event list stays empty.
		if (deserializedJson == null) {
			CompanionList.Add ("1", new companion_info());
		} else {

			IList leaderFriendList = deserializedJson["friend_statuses"] as IList;
			IList leaderOtherList = deserializedJson["other_statuses"] as IList;
			IList leaderDekirumonList = deserializedJson["dekirumon_statuses"] as IList;

			foreach (IDictionary data in leaderFriendList){
				// Entries whose leader_m_unit_id is "0" are skipped. A repeated t_member_id within
				// this loop makes Dictionary.Add throw ArgumentException.
				if (data["leader_m_unit_id"].ToString() !="0") {
					CompanionList.Add (data["t_member_id"].ToString (), new companion_info (data, true));
				}
			}
			
			foreach (IDictionary data in leaderOtherList){
				Debug.Log(data["leader_m_unit_id"]);
				// Friend entries were added first, so an "other" entry with the same member id is
				// dropped and the friend version kept.
				if (data["leader_m_unit_id"].ToString() !="0" && !CompanionList.ContainsKey(data["t_member_id"].ToString())) {
					CompanionList.Add (data["t_member_id"].ToString (), new companion_info (data, false));
				}
			}

			foreach (IDictionary data in leaderDekirumonList){
				Debug.Log(data["leader_m_unit_id"]);
				// The duplicate check looks at CompanionList, so an event entry is skipped when
				// that member is already a normal companion.
				if (data["leader_m_unit_id"].ToString() !="0" && !CompanionList.ContainsKey(data["t_member_id"].ToString())) {
					EventCompanionList.Add (data["t_member_id"].ToString (), new companion_info (data,false));
				}
			}
		}
		
		return CompanionList;
	}

	public Dictionary<string, companion_info> GetCompanionList(Dungeon.MAP_TYPE dungeontype){
		if(dungeontype == Dungeon.MAP_TYPE.NORMAL){
			return CompanionList;
		}else if (dungeontype == Dungeon.MAP_TYPE.DEKIRUMON){
			return EventCompanionList;
		}else{
			// Every map type other than DEKIRUMON gets the normal list.
			return CompanionList;
		}
	}
}

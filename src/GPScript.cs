/*
 * Sets up the GrowthPush service once in Awake, then records a "Launch" event, sends device tags
 * and clears the badge.
 */
using UnityEngine;

public class GPScript : MonoBehaviour
{
	public int applicationId;
	public string secret = "secret";
	public bool debug = true;
	public GrowthPush.Environment environment = GrowthPush.Environment.Debug;
	public string senderID = "senderID";

	void Awake()
	{
		// Overwrites the inspector value, so the environment always follows whether the build is a
		// debug build.
		environment = Debug.isDebugBuild ? GrowthPush.Environment.Debug : GrowthPush.Environment.Production;
		GrowthPush.Initialize(applicationId, secret, environment, debug, senderID);
		GrowthPush.TrackEvent("Launch");
		GrowthPush.SetDeviceTags();
		GrowthPush.ClearBadge();
	}

	// Use this for initialization
	void Start()
	{


	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}

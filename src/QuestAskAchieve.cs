using UnityEngine;

public class QuestAskAchieve : MonoBehaviour
{

	public QuestAskAchieve(){
    }
	
    // Use this for initialization
	void Start ()
	{
		// Shows the member's mission count once, when the label starts.
		GetComponent<UILabel>().text = new TMemberMissions().getCount().ToString();

    }
    
	// Update is called once per frame
	void Update ()
	{
	}
}

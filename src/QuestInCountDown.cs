/*
 * Counts down the seconds parsed from its own UILabel text once SetDate is called, showing minutes
 * and seconds, and hides the parent object when time runs out.
 */
using UnityEngine;

/// <summary>
/// QuestInCountDown
/// </summary>
public class QuestInCountDown : MonoBehaviour
{
	private UILabel	labelTime;
	//終了時刻
	private float endDatetime;
	//制限時間
	private float limitTime;
	//時刻をSeyしたか
	private bool	bSet;
	
	public void SetDate()
	{
		if( labelTime == null )
			labelTime = this.transform.GetComponent<UILabel>();
		
		Debug.Log("1:"+labelTime.text);
		
		// The label must hold a number of seconds; float.Parse throws otherwise.
		endDatetime = float.Parse(labelTime.text);
		
		Debug.Log("2:" +endDatetime);
		bSet = true;
	}
	
	void Start()
	{		
		labelTime = this.transform.GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update()
	{
		if( bSet )
		{
			if( endDatetime > 0 )
				endDatetime -= Time.deltaTime;
			
			if( endDatetime > 0 )
			{
				// For example, 125.4 seconds shows "02:05".
				labelTime.text = string.Format( "{0:00}:{1:00}", System.Math.Floor( endDatetime / 60.0f ), System.Math.Floor( endDatetime % 60.0f ) );
			}
			else 
			{
				GameObject go = this.transform.parent.gameObject;
				go.SetActive( false );
			}
		}
	}
}

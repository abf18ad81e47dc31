/*
 * Counts a UILabel down each frame. SetDate parses the label's current text as seconds and arms
 * Update, which subtracts frame time and rewrites the label as minutes:seconds.
 */
using System;
using UnityEngine;

public class CountDown : MonoBehaviour {

	UILabel labelTime;
	float endDatetime = 0;

	float limitTime = 0;
	bool bSet = false;

	public CountDown(){
	}

	public void SetDate( bool flag = true ){
		if ( flag == false ) {
			this.bSet = false;
			return;
		}

		if( this.labelTime == null){
			this.labelTime = transform.GetComponent<UILabel>();
		}
		Debug.Log("1:" + labelTime.text);
		this.endDatetime = float.Parse( labelTime.text );	

		Debug.Log("2:" + this.endDatetime);

		bSet = flag;
	}
	
	void Start() {
		this.labelTime = transform.GetComponent<UILabel>();
	}
	
	void Update() {
		if ( bSet == true ) {
			if ( endDatetime > 0.0f) {
				endDatetime -= Time.deltaTime;
			}
			
			if ( endDatetime > 0.0f ) {
				// Example: 125.4 seconds left gives Floor(2.09)=2 and Floor(5.4)=5, shown as
				// 02:05. Once the value reaches zero the label keeps its last text.
				labelTime.text = System.String.Format("{0:00}:{1:00}", Math.Floor( endDatetime / 60) , Math.Floor( endDatetime % 60) );
			}
		}
	}
}

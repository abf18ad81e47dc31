/*
 * Coroutine that checks a WWW request once per frame, calling action(false) while within timeout
 * seconds, which default to 30. It calls action(true) once and stops when time runs out.
 */
using UnityEngine;
using System.Collections;

public class WWWTimeOut {
	public IEnumerator ResponseCheckForTimeOut (WWW www, WWWTimeOutAction action, float timeout=30f) {
		float requestTime = Time.time;
		
		// A request that is already done skips the loop, so action is never called.
		while (!(www.isDone)){
			if (Time.time - requestTime < timeout){
				action(false);	// タイムアウトでない時のコールバック
				yield return null;
			} else {
				// time out
				action(true);	// タイムアウト時のコールバック
				break;
			}
		}
	}
	
	public delegate void WWWTimeOutAction(bool isTimeout);
}

/*
 * Plays a day's stamp bonus animation as a chain of prefabs, one at a time:
 * StartStampBonusAnimation picks the array for day 1, 2 or 3 and spawns an element under this
 * object's parent. After endAnimation arms bTouch, the next mouse press destroys the current
 * instance and spawns the next; the press after the last hands off to LoginBonusAnimationManager
 * and hides the parent.
 */
using UnityEngine;

public class StampBonusAnimationManager : MonoBehaviour
{
	[SerializeField]
	LoginBonusAnimationManager loginBonusAnimationManager;
	
	[SerializeField]
	GameObject[] StampBonusAnimation_1;
	
	[SerializeField]
	GameObject[] StampBonusAnimation_2;
	
	[SerializeField]
	GameObject[] StampBonusAnimation_3;
	
	GameObject[] StampBonusAnimation;
	
	GameObject[] prefabStampBonusAnimation;
	
	bool bTouch;
	int animationCount;
	
	int dayCount;
	
	string param = string.Empty;
	
	public void endAnimation()
	{
		bTouch = true;
		
		Debug.Log("this.animationCount:"+animationCount);
	}
	
	
	
	public void StartStampBonusAnimation(int day)
	{
		dayCount = day;
		
		switch(day)
		{
		case 1:
			StampBonusAnimation = StampBonusAnimation_1;
			break;
		case 2:
			StampBonusAnimation = StampBonusAnimation_2;
			break;
		case 3:
			StampBonusAnimation = StampBonusAnimation_3;
			break;
		}
		
		// animationCount is never reset, so this assumes it is still 0; other day values keep the
		// previously chosen array.
		prefabStampBonusAnimation = new GameObject[StampBonusAnimation.Length];
		prefabStampBonusAnimation[animationCount] = Instantiate(StampBonusAnimation[animationCount], Vector3.zero, Quaternion.identity)as GameObject;
		prefabStampBonusAnimation[animationCount].transform.parent = this.transform.parent;
		prefabStampBonusAnimation[animationCount].transform.localScale = Vector3.one;
	}
	
	
	void Start ()
	{

	}
	
	void Update ()
	{
		if(bTouch && Input.GetMouseButtonDown(0))
		{
			bTouch = false;
			
			animationCount ++;
			
			// With 3 prefabs, the third armed press takes animationCount to 3 and ends the chain.
			if(animationCount >= StampBonusAnimation.Length)
			{
				Debug.Log("アニメーション終了");
				Destroy(prefabStampBonusAnimation[animationCount - 1]);
				loginBonusAnimationManager.StartLoginBonusAnimation(dayCount);
				this.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				Destroy(prefabStampBonusAnimation[animationCount - 1]);
				
				prefabStampBonusAnimation[animationCount] = Instantiate(StampBonusAnimation[animationCount], Vector3.zero, Quaternion.identity)as GameObject;
				prefabStampBonusAnimation[animationCount].transform.parent = this.transform.parent;
				prefabStampBonusAnimation[animationCount].transform.localScale = Vector3.one;
			}
		}
	}
}

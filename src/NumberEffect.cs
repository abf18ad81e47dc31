/*
 * Shows number with coloured digit sprites. Type 0 counts up from half the value, closing half the
 * remaining gap every 0.02 s, so 100 shows 50, 75, 88, 94, 97, 99 and then 100.
 */
using UnityEngine;

public class NumberEffect : MonoBehaviour
{
	public int type;
	public int number;
	public Color32 color;

	private int nowNumber;
	private float waitTime;

	void Start()
	{
		nowNumber = number;
		if (type == 0) {
			waitTime = 0.02f;
			nowNumber = Mathf.CeilToInt(number / 2f);
		}

		setNumber ();
	}

	void Update()
	{
		// アニメーションする場合
		if (type == 0 && number != nowNumber) {
			waitTime -= Time.deltaTime;
			if (waitTime < 0) {
				waitTime = 0.02f;
				nowNumber += Mathf.CeilToInt((number - nowNumber)/2f);
				if (nowNumber > number) {
					nowNumber = number;
				}
				setNumber ();
			}
		}
	}

	private void setNumber()
	{
		// すべて非表示
		for (int i=0; i<=9; i++) {
			// All ten digit children are hidden first, so a shorter number leaves no stale digits.
			Utility.SpriteEnable (gameObject, i.ToString (), false);
		}

		string numstr = nowNumber.ToString();
		// Digits fill children from 4 + length/2 downward; three digits use children 5, 4 and 3.
		int pos = 4 + (numstr.Length >> 1);		// 右寄せで表示するための開始位置

		for (int i = 0; i < numstr.Length; i++) {
			UISprite num = Utility.GetObject<UISprite> (gameObject, pos.ToString ());
			num.spriteName = string.Format ("dm_num_{0}-hd", numstr[i]);
			num.color = color;
			num.enabled = true;
			pos --;		// 右から格納する
		}

		UILabel here = Utility.GetObject<UILabel>(gameObject, "Label");
		if (here != null) {
			here.color = color;
		}
	}
}

/*
 * Shows hint cursors over the five hand cards that can be played onto the two board cards, and
 * pulses the shuffle button when none can. start arms two delays. LateUpdate first runs the
 * shuffle check when the first delay ends, then shows the cursors when the second ends. During
 * auto battle the hints are inactive, and auto stops or re-arms them when that mode changes.
 */
using UnityEngine;

/// <summary>
/// カードガイド表示
/// </summary>
public class CardGuide : MonoBehaviour {

	[SerializeField]
	GameObject btnShuffle;

	GameObject[] cursors;

	PanelCard panCard;

	public bool isActive {
		get { return activeFlg; }
	}

	bool activeFlg = false;

	float waitTime1;
	float waitTime2;

	// Use this for initialization
	void Awake () {
		// Needs a PanelCard on the parent and five children named cursor-0 to cursor-4.
		this.panCard = transform.parent.GetComponent<PanelCard>();

		this.cursors = new GameObject[5];
		for(int n = 0; n < 5; ++n) cursors[n] = transform.Find("cursor-" + n).gameObject;


		// Hides the cursors and stops the shuffle tween before the first frame.
		stop();
	}

	// Update is called once per frame
	void LateUpdate() {
		if(isActive && !panCard.autoBattleFlg) {
			if(waitTime1 > 0f) {
				// The second delay does not count down while the first is pending. With start's
				// values, the cursors appear about 0.75 s after start.
				if((waitTime1 -= Time.deltaTime) >= 0f) return;
				waitTime1 = 0;
				update(2);
			}
			if(waitTime2 > 0f) {
				if((waitTime2 -= Time.deltaTime) >= 0f) return;
				waitTime2 = 0;
				update(1);
			}
		}
	}

	/// <summary>
	/// Bit 0x01 refreshes the cursors, and bit 0x02 allows the shuffle tween; LateUpdate uses each
	/// bit separately.
	/// </summary>
	public void update(int type) {
		if(isActive && !panCard.autoBattleFlg) {
			bool[] results = checkCard();
			bool f = false;

			for(int n = 0; n < 5; ++n) {
				if((type & 0x01) == 0x01) setActive(cursors[n], results[n]);
				f |= results[n];
			}

			// The tween starts only if no hand card can be played and shuffling has not reached
			// its maximum.
			if(f == false && !panCard.isShuffleMax && (type & 0x02) == 0x02) {
				Utility.StartTween<TweenScale>(btnShuffle, 0, null);
			}
		}
	}

	public bool[] checkCard() {
		bool[] result = new bool[5] { false, false, false, false, false };

		// When every card can be merged, all five hints are on without checking any pairs.
		if(panCard.usCardAllIntoFlg) { //賄い全合成が有効
			for (int n = 0; n < 5; ++n ) result[n] = true;
		}else if(panCard.onBoard[0] != null && panCard.onBoard[1] != null) {
			for(int n = 0; n < 5; ++n) {
				MyCard mc = panCard.myCards[n];
				if(mc != null && mc.card != null && !mc.msSealed) {
					/* 未封印の状態で判定 */
					if(panCard.msSealedId != 1) result[n] |= checkOne(panCard.onBoard[0], mc.card);
					if(panCard.msSealedId != 2) result[n] |= checkOne(panCard.onBoard[1], mc.card);
				}
			}
		}

		return result;
	}

	/// <summary>
	/// A card with attribute ALL matches anything. Otherwise numbers 0 to 12 must differ by 1, or
	/// by 12 so that 0 and 12 wrap around. For example, 3 and 4 match, 0 and 12 match, and 5 and 5
	/// do not.
	/// </summary>
	bool checkOne(CardInfo bc, CardInfo mc) {
		/* 同属性 */
		if(bc.attrib == ATTRIBUTE.ALL || mc.attrib == ATTRIBUTE.ALL) return true;

		/* 同マーク */
		int n = Mathf.Abs(bc.number - mc.number);
		if(n == 1 || n == 12) return true;

		return false;
	}

	/// <summary>
	/// スタート（１ヶ所のカードが合わせられる場合は矢印表示）
	/// </summary>
	public void start() {
		activeFlg = true;
		waitTime1 = 0.25f;
		waitTime2 = 0.5f;

		foreach(GameObject go in cursors) {
			setActive(go, false);
		}
	}

	/// <summary>
	/// ストップ（表示だけ消して、動作は止めている。バトル開始時に利用)
	/// </summary>
	public void stop() {
		activeFlg = false;
		foreach(GameObject go in cursors) {
			setActive(go, false);
		}
		Utility.StopTween<TweenScale>(btnShuffle);
	}

	/// <summary>
	/// Entering auto battle hides the hints through stop but restores activeFlg, so they can return
	/// later. Leaving auto battle turns any expired delay into 0.1 s, so the hints are checked
	/// again soon.
	/// </summary>
	public void auto() {
		if(isActive) {
			//アクティブ保存
			bool actFlg = this.activeFlg;

			if(panCard.autoBattleFlg) {
				stop();
			} else {
				if(actFlg) {
					if(waitTime1 == 0f) waitTime1 = 0.1f;
					if(waitTime2 == 0f) waitTime2 = 0.1f;
				}
			}

			//その他処理でDisableにされてしまうので戻す
			this.activeFlg = actFlg;
		}
	}

	/// <summary>
	/// Toggles the sprite renderers only, so the cursor objects stay active and can still be found.
	/// </summary>
	void setActive(GameObject gobj, bool enabled) {
		foreach(UISprite sp in gobj.GetComponentsInChildren<UISprite>()) {
			sp.enabled = enabled;
		}
	}
}

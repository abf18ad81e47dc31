/*
 * Builds a looping carousel of event-gacha banners from a prefab when a campaign is open, and
 * every INTERVAL seconds springs the scroll view one banner width to the right. Between slides,
 * Update re-places the left and right neighbours of whichever banner the centering component
 * reports, wrapping IDs 1..N so the strip appears endless. Vertical swipes from the input
 * singleton drag the parent panel, clamped between the screen-height offset and 460. Pressing the
 * mouse button pauses auto-slide and resets the swipe baselines; releasing resumes it.
 */
using UnityEngine;

public class ScrollManager : MonoBehaviour {

	public const float INTERVAL = 3.0f;	//インターバル
	private Vector3 pos = Vector3.zero;
	[SerializeField]
	private UnityEngine.GameObject target;
	//横幅
	private int bannerWidth = 640;
	//初期戻り位置
	private int DefaultBannerPosY = -296;
	//パラメータ
	private float param = 0.0f;
	//現在配置されているID
	private int currentDispId = 1;
	//前回配置されたID
	private int preDispId = 2;
	//前回ガチャバナーアップ
	private float prePosUpY = 0;
	//前回ガチャバナーダウン
	private float prePosDownY = 0;
	//タップ修正用大きさ
	private float diff_manual_height = 0;
	//表示タイマー
	public float timer;
	//タップ中　true
	private bool isTap = false;
	//オブジェクトリスト
	private GameObject[] bannerObjectList = null;
	//左のオブジェクト
	private UnityEngine.GameObject LeftObject = null;
	//右のオブジェクト
	private UnityEngine.GameObject RightObject = null;

	//オブジェクトプレハブ
	[SerializeField]
	private UnityEngine.GameObject mPrefabBanner = null;	//バナー
	private SUJAtlasCacheManager atlasManager;

	//上に移動
	private void MoveUpGachaPanel(){

		// A baseline of 0 after a reset makes the first step use the whole pos.y, since changePos
		// becomes -pos.y.
		if (pos.y == prePosUpY) return;

		// e.g. prePosUpY 100 and pos.y 130 give -30, so the panel rises by 30.
		float changePos = prePosUpY - pos.y;

		Vector3 move_pos =  this.gameObject.transform.parent.transform.localPosition;

		// The panel's y is capped at 460; e.g. 450 rising by 30 would be 480 and is set to 460.
		if (move_pos.y - changePos > 460) {
			this.gameObject.transform.parent.transform.localPosition = new Vector3 (move_pos.x, 460 , 0);
		} else {
			this.gameObject.transform.parent.transform.localPosition = new Vector3 (move_pos.x, move_pos.y - changePos , 0);
		}

		// Clearing the other baseline makes a reversal into a down swipe measure from 0.
		this.prePosDownY = 0;

		this.prePosUpY = pos.y;
	}
	
	private void MoveDownGachaPanel(){
		if (pos.y == prePosDownY)	return;

		float changePos = pos.y - prePosDownY;

		Vector3 move_pos = this.gameObject.transform.parent.transform.localPosition;

		// The floor is diff_manual_height set in Start rather than 0.
		if (move_pos.y + changePos < 0 + diff_manual_height) {
			this.gameObject.transform.parent.transform.localPosition = new Vector3 (move_pos.x, 0 + diff_manual_height, 0);
		} else {
			this.gameObject.transform.parent.transform.localPosition = new Vector3 (move_pos.x, move_pos.y + changePos, 0);
		}

		this.prePosUpY = 0;

		this.prePosDownY = pos.y;
	}

	//中央バナーの左右を配置
	private void CreateNextBannerObject(GameObject centerObj){
		if (centerObj == null) return;
		// Banner names are their 1-based IDs assigned in Start; a non-numeric name makes int.Parse
		// throw.
		int centerId = int.Parse(centerObj.name);
		//情報が変わっていなければ処理しない
		if (centerId == preDispId)	return;
		// Remembering the centre makes the layout and spring run once per change of centred
		// banner, not every frame; since it starts at 2, the initially centred banner 2 triggers
		// nothing.
		if (centerId != preDispId) preDispId = centerId;

		centerId = preDispId;

		int spId = 0;
		int lodId = 0;

		//先頭だったら末尾を参照
		if (centerId == 1)
			lodId = bannerObjectList.Length;
		else
			lodId = centerId - 1;

		//末尾だったら先頭を参照
		if (centerId == bannerObjectList.Length)
			spId = 1;
		else
			spId = centerId + 1;

		//左右のバナーを設定
		float centerPos = centerObj.transform.localPosition.x;
		// With 4 banners and centre 1, the left is 4 and the right is 2; the minus one converts
		// IDs to array indices.
		bannerObjectList[lodId-1].transform.localPosition = new Vector3(centerPos -bannerWidth, DefaultBannerPosY, 0);
		bannerObjectList[spId-1].transform.localPosition = new Vector3(centerPos + bannerWidth, DefaultBannerPosY, 0);

		//位置戻し
		var scroll = gameObject.GetComponent<UIScrollView>();
		// Springs the panel to the current centre so it stays in view after its neighbours move.
		float targetPos = -centerPos;
		SpringPanel sp = scroll.GetComponent<SpringPanel>();
		sp.target = new Vector3(targetPos, 0, 0);
		sp.enabled = true;
		scroll.UpdatePosition();;
	}

	//バナーを移動させる
	private void MoveNextBanner(){
		//シーン上で見えているバナーのID取得
		UICenterOnChild entry = gameObject.transform.FindChild("BannerView").GetComponent<UICenterOnChild>();
		// Relies on a banner already being centred; a null here would throw on the next line.
		var center = entry.centeredObject;

		//取得したBannerIDを元にリストの配列番号に置き換え
		int centerId = int.Parse(center.name);
		int spId = 0;	//次のバナ-
		int lodId = 0;	//前のバナ-

		//先頭だったら末尾を参照
		if (centerId == 1)
			lodId = bannerObjectList.Length;
		else
			lodId = centerId - 1;

		//末尾だったら先頭を参照
		if (centerId == bannerObjectList.Length)
			spId = 1;
		else
			spId = centerId + 1;
		
		//左右のバナーを設定
		float centerPos = center.transform.localPosition.x;
		bannerObjectList[lodId-1].transform.localPosition = new Vector3(centerPos -bannerWidth, DefaultBannerPosY, 0);
		bannerObjectList[spId-1].transform.localPosition = new Vector3(centerPos + bannerWidth, DefaultBannerPosY, 0);

		//移動開始
		var scroll = gameObject.GetComponent<UIScrollView>();
		// One width beyond the centre, e.g. a centre at 640 gives a target of -1280, bringing the
		// right neighbour into view.
		float targetPos = -(centerPos + bannerWidth);
		
		//自動的に移動
		SpringPanel sp = scroll.GetComponent<SpringPanel>();
		sp.target = new Vector3(targetPos, 0, 0);
		sp.enabled = true;
		scroll.UpdatePosition();

		//次のバナーへ
		entry.CenterOn(bannerObjectList[lodId - 1].transform);
		return ;
	}

	// Use this for initialization
	void Start () {
		// Requires a scene object named SUJAtlasCacheManager.
		if (atlasManager == null)
		{
			atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
		}

		m_campaigns campaign = Utility.getOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_EVENT_GACHA);

		if (campaign != null) {
			// With no open campaign, the list stays null and Update never auto-slides.
			bannerObjectList = new GameObject[campaign.banner_count];
			for (int i = 0; i < campaign.banner_count; i++) {
				//プレハブからオブジェクトを作成
				GameObject bannerObject = Instantiate(mPrefabBanner) as GameObject;
				//親を設定
				bannerObject.transform.parent = gameObject.transform.FindChild("BannerView").transform;
				bannerObject.transform.localScale = Vector3.one;
				//プレハブの座標を反映
				switch(i)
				{
					// Banner 1 is left of the origin, so banner 2 sits at x 0; the default
					// continues the spacing, e.g. i 4 gives 1920.
					case 0:
						bannerObject.transform.localPosition = new Vector3(-640,DefaultBannerPosY,0);
						break;
					case 1:
						bannerObject.transform.localPosition = new Vector3(0,DefaultBannerPosY,0);
						break;
					case 2:
						bannerObject.transform.localPosition = new Vector3(640,DefaultBannerPosY,0);
						break;
					default:
						bannerObject.transform.localPosition = new Vector3(640 * (i-1),DefaultBannerPosY,0);
						break;
				}

				bannerObject.GetComponent<UIButtonMessage>().target = target;
				bannerObject.name = (i + 1).ToString();

				// Each banner's atlas loads in its own coroutine, keyed by campaign id and 1-based
				// index.
				StartCoroutine(atlasManager.SetUnitGachaBannerAtlas(bannerObject, campaign.id, i + 1));

				bannerObjectList[i] = bannerObject;
			}
		}

		GameObject UIRoot = GameObject.Find("UI Root");
		if(UIRoot == null) UIRoot = this.gameObject;
		// diff_manual_height is half the amount manualHeight exceeds 960, e.g. 1136 gives 88, and
		// is the lower clamp for down swipes.
		int height = UIRoot.transform.GetComponent<UIRoot>().manualHeight;

		//差分を計測
		diff_manual_height = (height - 960) / 2.0f;
	}

	// Update is called once per frame
	void Update () {
		// Press and release are checked before swipes, so those frames reset the baselines without
		// moving the panel.
		if (InputManagerUpDown.Instance != null){
			if(Input.GetMouseButtonDown(0)){
				prePosDownY = 0;
				prePosUpY   = 0;
				isTap = true;
			} else if(Input.GetMouseButtonUp(0)){
				prePosDownY = 0;
				prePosUpY   = 0;
				isTap = false;
			} else if (InputManagerUpDown.Instance.SwipeUp(ref pos)) {
				MoveUpGachaPanel();
			} else if (InputManagerUpDown.Instance.SwipeDown(ref pos)) {
				MoveDownGachaPanel();
			}
		}

		//自動スライド
		if (bannerObjectList != null && isTap == false) {

			// timer is public, so its inspector value sets the first delay; after that it resets
			// to INTERVAL.
			timer -= Time.deltaTime;
			if (timer <= 0) {
				//インターバル表示終了
				timer = INTERVAL;
				this.MoveNextBanner();
			} else {
				//インターバル途中
				//移動後のバナーを配置する処理
				UICenterOnChild entry = gameObject.transform.FindChild("BannerView").GetComponent<UICenterOnChild>();
				// Runs every frame between slides; the call returns early unless the centred
				// banner changed.
				this.CreateNextBannerObject(entry.centeredObject);
			}
		}
	}
}

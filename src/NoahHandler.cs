/*
 * Connects the game to the NoahUnity SDK through one object that survives scene loads, picks the
 * platform keys and retries committing action_id after each resume. OnApplicationPause(false) sets
 * resumeFlag and calls Connect. OnConnect sets resSta for the non-success results it handles,
 * which lets Update send a Commit. OnCommit records resCommitFlg and sets resSta again, so each
 * Commit reply drives the next Update step. All of this state sits in static flags that every
 * instance shares and other code can read, while the remaining callbacks only decode their JSON
 * reply and branch on the result.
 */
using UnityEngine;
using System.Collections;
using NoahUnity;

public class NoahHandler : MonoBehaviour , NoahUnity.NoahHandlerInterface
{

	/// <summary>
	/// Read only in Start, so a change made after Start is not passed to the SDK by this class.
	/// </summary>
	public static bool noahDebug = false;

	public static string app_name = "";
	/// <summary>
	/// Filled by Awake for Android and iOS only; on any other platform these keep their empty
	/// defaults and are still passed to Connect on resume.
	/// </summary>
	public static string consumer_key = "";
	public static string secret_key = "";
	public static string action_id = "";

	// Commit結果を返します。返り値の解釈については、NoahUnityの仕様書をごらんください。
	private static bool resCommitFlg = false;
	public static bool resultCommitFlag {
		get { return resCommitFlg; }
		set { resCommitFlg = value; }
	}

	// Connect結果を返します。返り値の解釈については、NoahUnityの仕様書をごらんください。
	private static bool resConnectFlg = false;
	public static bool resultConnectFlag {
		get { return resConnectFlg; }
		set { resConnectFlg = value; }
	}

	// SSPの準備ができたかどうかを返します。(広告APIを使う前に、これがYESにならなければなりません)
	private static bool resSta;
	/// <summary>
	/// Set true by OnConnect and OnCommit and cleared by Update after it acts, so it works as a
	/// one-shot signal that a reply has arrived.
	/// </summary>
	public static bool resultStatus {
		get { return resSta; }
		set { resSta = value; }
	}

	// オファーウォール（広告一覧）が表示できるかどうか
	public static bool offerFlag;

	// リジュームフラグと、リジュームコミットが成功するまでのチェック回数
	private bool resumeFlag;
	/// <summary>
	/// Commit attempts left in one resume cycle; it goes back to 3 whenever the cycle ends, by
	/// success or by giving up.
	/// </summary>
	private int resumeCheckCommitCount = 3;

	/// <summary>
	/// Keeps the handler alive across scene loads and chooses the key set for the running platform.
	/// </summary>
	public void Awake(){
		// 画面遷移後もこのオブジェクトを生かします
		DontDestroyOnLoad(transform.gameObject);

		if(Application.platform == RuntimePlatform.Android){
			// ConsumerKey (償却キー)
			consumer_key = "ANDROID_CONSUMER_KEY";
			// SecretKey (秘密鍵)
			secret_key = "ANDROID_SECRET_KEY";

			// アクションID
			action_id = "ANDROID_ACTION_ID"; // 物色終了
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			// ConsumerKey (償却キー)
			consumer_key = "IOS_CONSUMER_KEY";
			// SecretKey (秘密鍵)
			secret_key = "IOS_SECRET_KEY";

			// アクションID
			action_id = "IOS_ACTION_ID";
		}
	}

	// Use this for initialization
	public void Start ()
	{
		// デバッグモードのセットはStart()の中に入れて下さい。
		Noah.Instance.SetDebugMode (noahDebug);
	}
	
	// Update is called once per frame
	public void Update () {
		// One retry step runs per reply; nothing happens until resSta shows that a Connect or
		// Commit reply has arrived.
		if(resumeFlag){
			if(resSta){

				// Starting from 3, Commits are sent at counts 2, 1 and 0, and the next failed
				// reply drives the count to -1 and stops the cycle, so at most three Commits
				// follow one resume. If the commit flag is still true from an earlier reply, the
				// cycle ends at once with no Commit.
				if(!resCommitFlg){
					resumeCheckCommitCount --;

					if(resumeCheckCommitCount < 0){
						resumeFlag = false;
						resumeCheckCommitCount = 3;
					} else {
						Noah.Instance.Commit(action_id);

						// The GUID is sent again with each Commit when a member record exists; a
						// null member only skips this.
						t_members member = new TMember().getData();
						if (member != null)
						{
							Noah.Instance.SetGUID(member.id.ToString());
						}
					}
				} else {
					resumeFlag = false;
					resumeCheckCommitCount = 3;
				}

				// Cleared so the next step waits for another callback instead of firing every
				// frame.
				resSta = false;
			}
		}
	}

	// 常駐処理
	public void OnApplicationPause(bool flag){
		if(flag){ // ポーズ開始
			Noah.Instance.CloseBanner ();
			
			Noah.Instance.Suspend();
		}else{ // ポーズ解除
			Noah.Instance.Resume();
			
			// resumeFlag is set before Connect so that the OnConnect reply finds Update ready to
			// start the commit retries.
			resumeFlag = true;
			Noah.Instance.Connect(consumer_key,secret_key,action_id);

			// No GUID is sent while the scene named Logo is loaded; in other scenes it is sent
			// only if a member record is found.
			if (Application.loadedLevelName != "Logo")
			{
				t_members member = new TMember().getData();
				if (member != null)
				{
					Noah.Instance.SetGUID(member.id.ToString());
				}
			}
		}
	}

	// 終了 (ここを呼ばないとNoahが暴走することがあります。)
	public void OnDestroy(){
		// Suspend runs before Close, in the same order as the pause path.
		Noah.Instance.Suspend();
		Noah.Instance.Close();
	}

	// 15分経過したらよばれる (十五分起動のときはここにバナー表示などの処理を入れて下さい)
	public void On15minutes(){}
	
	// コミット完了したらよばれる
	public void OnCommit(string arg){
		// A reply that does not decode to a JSON object is ignored, but a missing result key or a
		// non-numeric result throws; every callback below parses its reply the same way.
		Hashtable ht = NewJSON.JsonDecode (arg) as Hashtable;

		if (ht == null) {
				return;
		}

		string result = ht["result"].ToString(); // 結果(0:成功 -1:SSP初期化中 -2:アクション金額無);
		// This local hides the static action_id, which the reply never changes.
		string action_id = ht["action_id"].ToString(); // アクションID
		
		// SYSTEM_ERROR counts as done, like SUCCESS, so Update stops retrying on either one.
		// EXIST_SSP and NO_ACTION leave the flag false, which causes another attempt, and any
		// other result leaves the flag as it was.
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.Noah_EXIST_SSP:
			resCommitFlg = false;
			break;
		case Noah.ResultState.Noah_NO_ACTION:
			resCommitFlg = false;
			break;
		case Noah.ResultState.Noah_RESULT_SYSTEM_ERROR:
			resCommitFlg = true;
			break;
		case Noah.ResultState.Noah_RESULT_SUCCESS:
			resCommitFlg = true;
			break;
		}

		// Set for every decoded reply, so Update takes its next step even when the result matched
		// no case.
		resSta = true;
	}
	
	// 起動完了したらよばれる
	public void OnConnect(string arg){
		Hashtable ht = NewJSON.JsonDecode (arg) as Hashtable;
		
		if (ht == null) {
			return;
		}
		
		string result = ht["result"].ToString(); // 結果(0:成功 -1:SSP初期化中 -2:アクション金額無);
		
		// Only EXIST_SSP and NO_ACTION set resSta, so a SUCCESS connect alone does not start
		// Update's commit retries; every handled case refreshes offerFlag from the SDK.
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.Noah_EXIST_SSP:
			resConnectFlg = false;
			resSta = true;
			offerFlag = Noah.Instance.GetOfferFlag();
			break;
		case Noah.ResultState.Noah_NO_ACTION:
			resConnectFlg = false;
			resSta = true;
			offerFlag = Noah.Instance.GetOfferFlag();
			break;
		case Noah.ResultState.Noah_RESULT_SUCCESS:
			resConnectFlg = true;
			offerFlag = Noah.Instance.GetOfferFlag();
			break;
		}
	}
	
	// 削除完了したらよばれる
	public void OnDelete(string arg){
		Hashtable ht = NewJSON.JsonDecode (arg) as Hashtable;
		
		if (ht == null) {
			return;
		}
		
		string result = ht["result"].ToString(); // 結果(0:成功 -1:SSP初期化中 -2:アクション金額無);

		Debug.Log ("OnDeleteResult:" + Noah.ConvertResultState(int.Parse(result)));
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.Noah_EXIST_SSP:
			break;
		case Noah.ResultState.Noah_NO_ACTION:
			break;
		case Noah.ResultState.Noah_RESULT_SUCCESS:
			break;
		}
	}
	
	// ポイントを取得したらよばれる
	public void OnGetPoint(string arg){
		Hashtable ht = NewJSON.JsonDecode (arg) as Hashtable;
		
		if (ht == null) {
			return;
		}
		
		string result = ht["result"].ToString(); // 結果(0:成功 -1:SSP初期化中 -2:アクション金額無);
		string point = ht["point"].ToString(); // 取得したポイント
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.Noah_EXIST_SSP:
			break;
		case Noah.ResultState.Noah_NO_ACTION:
			break;
		case Noah.ResultState.Noah_RESULT_SUCCESS:
			break;
		}
	}
	
	// GUIDが取得できたらよばれる
	public void OnGUID(string arg){
		Hashtable ht = NewJSON.JsonDecode (arg) as Hashtable;
		
		if (ht == null) {
			return;
		}
		
		string result = ht["result"].ToString(); // 結果(0:成功 -1:SSP初期化中 -2:アクション金額無);
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.Noah_EXIST_SSP:
			break;
		case Noah.ResultState.Noah_NO_ACTION:
			break;
		case Noah.ResultState.Noah_RESULT_SUCCESS:
			break;
		}
	}
	
	// 購入したらよばれる
	public void OnPurchased(string arg){
		Hashtable ht = NewJSON.JsonDecode (arg) as Hashtable;
		
		if (ht == null) {
			return;
		}
		
		string result = ht["result"].ToString(); // 結果(0:成功 -1:SSP初期化中 -2:アクション金額無);
		string goods_count = ht["goods_count"].ToString(); // 購入した数量
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.Noah_EXIST_SSP:
			break;
		case Noah.ResultState.Noah_NO_ACTION:
			break;
		case Noah.ResultState.Noah_RESULT_SUCCESS:
			break;
		}
	}
	
	// ポイントを消費したらよばれます。
	public void OnUsedPoint(string arg){
		Hashtable ht = NewJSON.JsonDecode (arg) as Hashtable;
		
		if (ht == null) {
			return;
		}
		
		string result = ht["result"].ToString(); // 結果(0:成功 -1:SSP初期化中 -2:アクション金額無);
		string point = ht["point"].ToString(); // 消費したポイント
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.Noah_EXIST_SSP:
			break;
		case Noah.ResultState.Noah_NO_ACTION:
			break;
		case Noah.ResultState.Noah_RESULT_SUCCESS:
			break;
		case Noah.ResultState.Noah_RESULT_ERROR:
			break;
		case Noah.ResultState.Noah_PAY_COVER_DIFFER:
			break;
		}
	}
	
	// 半帯広告の取得が終了したらよばれる
	public void OnBannerView(string arg){
		Hashtable ht = NewJSON.JsonDecode (arg) as Hashtable;
		
		if (ht == null) {
			return;
		}
		
		string result = ht["result"].ToString(); // 結果(0:成功 -1:SSP初期化中 -2:アクション金額無);
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.Noah_EXIST_SSP:
			break;
		case Noah.ResultState.Noah_NO_ACTION:
			break;
		case Noah.ResultState.Noah_RESULT_SUCCESS:
			break;
		case Noah.ResultState.Noah_BANNER_CLICKED:
			break;
		case Noah.ResultState.Noah_BANNER_CLOSED:
			break;
		case Noah.ResultState.Noah_BANNER_ERROR:
			break;
		}
	}
	
	// レビュー投稿の取得が終了したらよばれる
	public void OnReview(string arg){
		Hashtable ht = NewJSON.JsonDecode (arg) as Hashtable;
		
		if (ht == null) {
			return;
		}
		
		string result = ht["result"].ToString(); // 結果(0:成功 -1:SSP初期化中 -2:アクション金額無);
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.Noah_EXIST_SSP:
			break;
		case Noah.ResultState.Noah_NO_ACTION:
			break;
		case Noah.ResultState.Noah_RESULT_SUCCESS:
			break;
		case Noah.ResultState.Noah_REVIEW_CLICKED:
			break;
		case Noah.ResultState.Noah_REVIEW_ERROR:
			break;
		}
	}
	
	// リワード広告の取得が終了したらよばれる
	public void OnRewardView(string arg){
		Hashtable ht = NewJSON.JsonDecode (arg) as Hashtable;
		
		if (ht == null) {
			return;
		}
		
		string result = ht["result"].ToString(); // 結果(0:成功 -1:SSP初期化中 -2:アクション金額無);
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.Noah_EXIST_SSP:
			break;
		case Noah.ResultState.Noah_NO_ACTION:
			break;
		case Noah.ResultState.Noah_RESULT_SUCCESS:
			break;
		}
	}
	
	// オファーウォールが閉じたらよばれる
	public void OnOffer(string arg){
		Hashtable ht = NewJSON.JsonDecode (arg) as Hashtable;
		
		if (ht == null) {
			return;
		}
		
		string result = ht["result"].ToString(); // 結果(0:成功 -1:SSP初期化中 -2:アクション金額無);
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.Noah_RESULT_SUCCESS:
			break;
		case Noah.ResultState.Noah_OFFER_CLOSED:
			break;
		}
	}
	
	// ショップアイコンがタップされたらよばれる
	public void OnShop(string arg){
		Hashtable ht = NewJSON.JsonDecode (arg) as Hashtable;
		
		if (ht == null) {
			return;
		}
		
		string result = ht["result"].ToString(); // 結果(0:成功 -1:SSP初期化中 -2:アクション金額無);
		
		switch(Noah.ConvertResultState(int.Parse(result))){
		case Noah.ResultState.Noah_RESULT_SUCCESS:
			break;
		case Noah.ResultState.Noah_OFFER_CLOSED:
			break;
		}
	}

//NoahUnityがデフォルトで使わないが、NoahブロックやNoahリワード画面の更新・復帰時に利用するのに必要なのでこのメソッドを追加
	public void NoahBannerWallViewControllerDidFnish(string arg) {
	}

	public void NoahOfferViewControllerDidDisappear(string arg) {
	}
}

/*
 * Click handlers for the dungeon party selection screen. Unit and equipment buttons open the
 * detail panel from local data, or from the server for a friend's entries. Starting a dungeon goes
 * straight in during the tutorial. Otherwise it first posts a start request whose endpoint and
 * stage key depend on the map type. Only on a success code does it store the selection in
 * PlayerPrefs, refresh member data and switch to the Dungeon scene.
 */
using UnityEngine;
using System.Collections;

public class InterfaceMenusDungeon : MonoBehaviour
{
	[SerializeField]
	private GameObject mPanelDungeonPartySelect;
    [SerializeField]
    private GameObject mRootDungeonSelect;
	
	private void OnClickUnitButton( GameObject sender )
	{
		// The sender button carries the unit id. The detail panel is looked up by name on each
		// click.
		var unitId = UnitUtil.GetUnitId( sender );
		var panelDetail = GameObject.Find("PanelDetail").GetComponent<Detail>();
		panelDetail.UnitLocalDetail( unitId, false, null );
	}

	private void OnClickFriendUnitButton( GameObject sender )
	{
		// サーバから詳細を取得して表示する
        var unitId = UnitUtil.GetUnitId(sender);
        var panelDetail = GameObject.Find("PanelDetail").GetComponent<Detail>();
        panelDetail.UnitServerDetail(unitId);
    }

	private void OnClickEquipButton( GameObject sender )
	{
		var equipId = UnitUtil.GetUnitId( sender );
		var panelDetail = GameObject.Find("PanelDetail").GetComponent<Detail>();
		panelDetail.EquipLocalDetail( equipId, false, null );
	}

	private void OnClickFriendEquipButton( GameObject sender )
	{
		// サーバから詳細を取得して表示する
        int equipId = 0;
        // パネルからデータを取得
        int.TryParse(sender.transform.FindChild("LabelMemberId").GetComponent<UILabel>().text, out equipId);

        var panelDetail = GameObject.Find("PanelDetail").GetComponent<Detail>();
        panelDetail.EquipServerDetail(equipId);
    }

    public void OnClickSelectBack()
    {
		SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL);
        mPanelDungeonPartySelect.GetComponent<DungeonPartySelect>().HidePartySelectPanel();
    }

	public void OnClickGoToDungeon()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);

        // シーン遷移途中に決定ボタンが押された場合
        if (SceneLoader.instance.sceanLoaderStart)
        {
            // While a scene load is already running, the press only resets the loader's temp value
            // and sends no request.
            SceneLoader.instance.sceneLoaderTemp = 0;
        }
        else
        {
            var ds = mRootDungeonSelect.GetComponent<DungeonSelect>();
            if (ds.tutorialFlg)
            {
                // Tutorial runs skip the server call entirely.
                startDungeon(ds);
            }
            else
            {
                // ダンジョン開始API & 戦闘開始
                string apiUrl;
                string stageKey;
                // Each map type posts its stage id under its own key to its own start endpoint.
                // Any type other than DAY or DEKIRUMON uses the plain dungeon endpoint.
                switch (ds.dungeonType)
                {
                    case Dungeon.MAP_TYPE.DAY:
                        stageKey = "m_day_stage_id";
                        apiUrl = "http://game-server.example/public_html/ArcanaFiling/index.php/days/day_dungeon/start";
                        break;
                    case Dungeon.MAP_TYPE.DEKIRUMON:
                        stageKey = "m_e_dekirumon_stage_id";
                        apiUrl = "http://game-server.example/public_html/ArcanaFiling/index.php/events/dekirumon_dungeon/start";
                        break;
                    default:
                        stageKey = "m_stage_id";
                        apiUrl = "http://game-server.example/public_html/ArcanaFiling/index.php/dungeon/start";
                        break;
                }
                
				Hashtable hash = new Hashtable();
                // The request body holds the selected friend partner, the stage id under the
                // type's key, and the current deck id.
                hash.Add("partner_t_member_id", ds.GetSelectedFriendId());
                hash.Add(stageKey, ds.stageId);
                var dps = mPanelDungeonPartySelect.GetComponent<DungeonPartySelect>();
                hash.Add("current_deck_id", dps.GetCurrentDeckId());
                StartCoroutine(new WwwUtility().PostRequest(apiUrl, hash, 
                    (json, result) =>
                    {
                        // "0200" is the success code, and only that code enters the dungeon.
                        if (result == "0200")
                        {
                            startDungeon(ds);
                        }
                        else if (result == SUJDefinition.ERROR_CODE_ACT_DUNGEON_LOGIC || result == SUJDefinition.ERROR_CODE_ACT_DAYS_DAY_DUNGEON_LOGIC)
                        {
                            ds.openPanelNoAct();
                        }
                        else
                        {
                            // Every other result code goes to openPanelEvent with the DEKIRUMON
                            // type.
                            ds.openPanelEvent(result, Dungeon.MAP_TYPE.DEKIRUMON);
                        }
                    }
                ));
            }
        }
    }

    public void startDungeon(DungeonSelect ds)
    {
        if( ds.firstTutorial.tutorialStep == 1 )
        {
            // 初回時はダイアログが表示されないのでアクティブにしておく
            mPanelDungeonPartySelect.SetActive(true);
        }
        
        var mPDPS = mPanelDungeonPartySelect.GetComponent<DungeonPartySelect>();

        // The selection is handed to the Dungeon scene through these PlayerPrefs keys, which are
        // saved before the scene switch.
        PlayerPrefs.SetInt("Dungeon.Type", (int)ds.dungeonType);
        PlayerPrefs.SetInt("Dungeon.DungeonId", ds.GetSelectedDungeonId());
        PlayerPrefs.SetInt("Dungeon.StageId", ds.GetSelectedStageId());
        PlayerPrefs.SetInt("Dungeon.PartyId", mPDPS.GetCurrentDeckId());
        PlayerPrefs.Save();
        
        // 編成情報を確実に格納
        DataManager.Instance.SetTMember();
        DataManager.Instance.SetTMemberUnitList();
        DataManager.Instance.SetTMemberEquipList();

        // The scene change is requested by message on the loader object.
        SceneLoader.instance.SendMessage("SwitchScene", "Dungeon");
    }
}

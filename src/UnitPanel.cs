/*
 * A companion entry on the dungeon select screen. Start parses its numeric name into id and looks
 * up the companion in the event or normal list, depending on map type. It then fills the name,
 * combined HP and attack, and friend marks, and loads the face and equipment images. A short tap
 * selects the unit through DungeonSelect, while holding over 20 frames on the face or equipment
 * area opens a server detail window instead. Dragging cancels both.
 */
using UnityEngine;

public class UnitPanel : MonoBehaviour
{
    private DungeonSelect dnSelect;
    private companion_info companion;
    
    public int id, memberId;
    private bool onPress = false;
    /// <summary>
    /// Frame number when the press began.
    /// </summary>
    private int frameCount;

    protected void Awake ()
    {
        dnSelect = GameObject.Find("DungeonSelect").GetComponent<DungeonSelect>();
    }

    protected void Start ()
    {
        // id stays 0 if the name isn't an integer. The lookups below use the raw name string as
        // the key.
        int.TryParse(name, out id);
        transform.localScale = Vector3.one;
        if (dnSelect.dungeonType == Dungeon.MAP_TYPE.DEKIRUMON)
        {
            companion = GameObject.Find("DungeonCompanion").GetComponent<DungeonCompainion>().EventCompanionList[name];
        }
        else
        {
            companion = GameObject.Find("DungeonCompanion").GetComponent<DungeonCompainion>().CompanionList[name];
        }
        if (companion != null)
        {
            Utility.SetLabelText(gameObject, "Label/TextName", companion.name);
            // HP and attack are shown as the leader's base plus the equipment bonus.
            Utility.SetLabelText(gameObject, "Label/TextHP", companion.leader_hp + companion.leader_equip_hp);
            Utility.SetLabelText(gameObject, "Label/TextATK", companion.leader_atk + companion.leader_equip_atk);
            Utility.SetActive(gameObject, "SpriteFriend", companion.friend_flg == true);
            // The friend skill mark needs both a friend and an equipped leader.
            Utility.SetActive(gameObject, "FriendSkill", companion.friend_flg == true && companion.leader_m_equip_id > 0);

            GameObject sucAtlasMgr = GameObject.Find("SUJAtlasCacheManager");
            if (sucAtlasMgr != null)
            {
                var manager = sucAtlasMgr.GetComponent<SUJAtlasCacheManager>();
                StartCoroutine(manager.SetUnitFaceAtlas(Utility.Find(gameObject, "SpriteFace"), companion.leader_m_unit_id));
                if (companion.leader_m_equip_id > 0)
                {
                    StartCoroutine(manager.SetEquipListAtlas(Utility.Find(gameObject, "SpriteEquip"), companion.leader_m_equip_id));
                }
            }

            memberId = companion.t_member_id;
        }
    }
    
	protected void Update()
	{
        // 長押し時のウインドウ表示処理
	    if( onPress == true )
	    {
            // A press counts as long after more than 20 frames.
            if(Time.frameCount - frameCount > 20)
            {
                int target = getTarget();
                // Target 2 opens nothing and leaves onPress set, so the check repeats each frame
                // and a release still counts as a tap.
                if(target <= 1)
                {
                    onPress = false;
                    // Clearing onPress first stops the later release from also selecting the unit.
                    createDetailWindow(target);
                }
            }    
        } 
	}
    
    protected void OnDrag(Vector2 delta)
    {
        onPress = false;
        transform.localScale = Vector3.one;
    }
    
    protected void OnPress(bool pressed)
    {
        if(pressed == true)
        {
            frameCount = Time.frameCount;
        }
        else if (onPress == true)
        {
            // 詳細ウインドウが表示されていない場合、通常のOSイベント処理
            SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
            dnSelect.onPressButtonToUnit( this );
        }
        // Assigned after the release branch, so that branch sees the previous press state.
        onPress = pressed;
    }
    
    private int getTarget()
    {
        if(dnSelect.tutorialFlg == false && companion != null)
        {
            // 現在の押下位置から、ユニット詳細 or 装備詳細を表示するかを判断する
            var cs = GameObject.Find("SubMenuCamera").GetComponent<Camera>();
            // Converts the pointer into this panel's local space through the sub menu camera.
            var lp = this.transform.InverseTransformPoint( cs.ScreenToWorldPoint( Input.mousePosition ) );

            // x from -238 to -124 is the face area; at exactly -124 this test wins. From -124 to
            // -10 returns 1 only when an equipment id is set. Everything else, the tutorial or a
            // missing companion returns 2.
            if (lp.x >= -238 && lp.x <= -124)
            {
                return 0;
            }
            else if (lp.x >= -124 && lp.x <= -10)
            {
                if (companion.leader_m_equip_id != 0)
                {
                    return 1;
                }
            }
        }
        return 2;
    }
    
    private void createDetailWindow(int type)
    {
        Detail target = GameObject.Find("PanelDetail").GetComponent<Detail>();
        if (type == 0)
        {
            target.UnitServerDetail(companion.t_member_id);
        }
        else
        {
            // Equipment detail is also fetched by the companion's t_member_id.
            target.EquipServerDetail(companion.t_member_id);
        }
    }
}

/*
 * Places one dungeon icon on the map from its master record, choosing its sprite, depth, label
 * layout and clear progress, and passes clicks to DungeonSelect. The GameObject's name must be the
 * numeric dungeon id, as must every sibling's name except DungeonBg. After the select screen's
 * step passes 5, a NORMAL icon finds the sibling with the next id and points its line at it. If
 * that dungeon is new, the icon hides it, grows the line over two seconds and then fades it in;
 * otherwise it shows it at once.
 */
using UnityEngine;
using System;

public class MapIcon : MonoBehaviour
{
    private DungeonSelect dnSelect;

    public m_dungeons mdungeon;
    public Dungeon.MAP_TYPE dungeonType;
    /// <summary>
    /// A value of 2 sends clicks to the sub-dungeon handler. A value of 1 gives DEKIRUMON a fixed
    /// icon and uses stage_id as the clear count.
    /// </summary>
    public int dungeonMode;
    
    public int dungeonId, progress;
    public String drank;
    /// <summary>
    /// Set to 1 in Start. Step 1 waits, step 2 links to the next icon, step 3 animates the line,
    /// and step 4 matches no case, so the icon goes idle.
    /// </summary>
    private int mainStep;

    /// <summary>
    /// Seconds of line growth, clamped at 2.
    /// </summary>
    private float zmTime;
    /// <summary>
    /// Full line width: the distance to the next icon minus 20.
    /// </summary>
    private int length;
    private UISprite selfSpr;
    private Transform target;

    protected void Awake ()
    {
        dnSelect = GameObject.Find("DungeonSelect").GetComponent<DungeonSelect>();
    }

    protected void Start ()
    {
        // Throws FormatException if the object's name isn't numeric.
        dungeonId = Convert.ToInt32(name);
        setMapIcon();
        mainStep = 1;
    }

	protected void LateUpdate ()
    {
        switch (mainStep)
        {
            case 1: // 待機
                // Linking waits until DungeonSelect's step exceeds 5.
                if ((int)dnSelect.mainStep > 5)
                {
                    mainStep++;
                }
            break;
            case 2: // メイン2
                if(dungeonType == Dungeon.MAP_TYPE.NORMAL) findNextMapIcon();
                mainStep++;
            break;
            case 3: // メイン3
                if(target == null){
                    mainStep++;
                }
                else{
                    zmTime += Time.deltaTime;
                    // Past 2 seconds, the time is clamped so the width below reaches its full
                    // length. The next icon then starts its alpha tween, and target is cleared so
                    // the next frame moves to step 4.
                    if(zmTime > 2)
                    {
                        zmTime = 2;
                        Utility.StartTween<TweenAlpha>(target.gameObject);
                        target = null;
                    }
                    // Linear growth; e.g. a length of 300 gives 150 at 1 second and 300 at 2
                    // seconds.
                    selfSpr.width = Mathf.FloorToInt(length * (zmTime / 2f));
                }
            break;
        }
    }

    protected void OnClick()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
        if (dungeonMode == 2)
        {
            dnSelect.onPressSubDungeon(this);
        }
        else
        {
            dnSelect.onPressButtonToMap(this);
        }
    }

    protected void OnDrag(Vector2 delta)
    {
        // ドラッグ時にスケールが変動してしまうのを回避する為の処理
        Utility.Find(gameObject, "SpriteIcon").transform.localScale = Vector3.one;
    }

    private void setMapIcon()
    {
        // icon_y is negated, so larger values place the icon lower.
        transform.localPosition = new Vector3(mdungeon.icon_x, -mdungeon.icon_y);
        transform.localScale = Vector3.one;

        // Ids below 1000 use the id itself as depth; other ids use 500 when dungeonMode is above
        // 1, else 400. Then 10 is added, e.g. id 12 gives 22 and id 1500 in mode 2 gives 510.
        int baseDepth = dungeonId < 1000 ? dungeonId : dungeonMode > 1 ? 500 : 400;
        GetComponent<UIPanel>().depth = baseDepth + 10;
        
        // 出来る魔王系はアイコン画像が通常と異なるので変更する
        int imgId = dungeonId;
        if (dungeonType == Dungeon.MAP_TYPE.DEKIRUMON)
        {
            if (dungeonMode == 1)
            {
                imgId = 2006;
            }
            else
            {
                int[] typeIcon = new int[] { 22, 18, 2004, 2003 };
                // nature_type 1 to 4 picks one of four icon ids. Any other value throws
                // IndexOutOfRangeException.
                imgId = typeIcon[mdungeon.nature_type-1];
            }
        }
        // The id is zero-padded to three digits, e.g. 22 becomes "022-hd" and 2004 becomes
        // "2004-hd".
        Utility.GetObject<UISprite>(gameObject, "SpriteIcon").spriteName = string.Format("{0:D3}-hd",imgId);

        UISpriteData spr = Utility.GetSpriteData(gameObject, "SpriteLine");
        spr.borderLeft = 1;
        spr.borderRight = 1;
        
        int[,] pos = { {0, 0}, {170, 100}, {-170, 100}, {0, 200} };
        // icon_layout 1 to 4 places the label panel at the centre, up-right, up-left or straight
        // up. Other values fall outside the array.
        int lytNo = mdungeon.icon_layout - 1;
        transform.Find("Panel").localPosition = new Vector3(pos[lytNo, 0], pos[lytNo, 1]);
        
        int clearNum = 0;
        if (dungeonMode == 1)
        {
            // Mode 1 takes stage_id itself as the clear count instead of tallying.
            clearNum = mdungeon.stage_id;
        }
        else
        {
            // Counts stages from stage_id through stage_num entries whose clear_flg is 1 in the
            // type's table. DEKIRUMON uses the table for its nature type.
            for (var i = mdungeon.stage_id; i < (mdungeon.stage_id + mdungeon.stage_num); i++)
            {
                switch ( dungeonType )
                {
                    case Dungeon.MAP_TYPE.NORMAL:
                        if (dnSelect.tmStages.ContainsKey( i ) && dnSelect.tmStages[ i ].clear_flg == 1)
                        {
                            clearNum++;
                        }
                        break;
                    case Dungeon.MAP_TYPE.DAY:
                        if (dnSelect.tmDayStages.ContainsKey( i ) && dnSelect.tmDayStages[ i ].clear_flg == 1)
                        {
                            clearNum++;
                        }
                        break;
                    case Dungeon.MAP_TYPE.DEKIRUMON:
                        var type = mdungeon.nature_type - 1;
                        if( dnSelect.tmDekirumonStages[ type ].ContainsKey( i ) && dnSelect.tmDekirumonStages[ type ][ i ].clear_flg == 1 )
                        {
                            clearNum++;
                        }
                        break;
                }
            }
        }

        // Truncating percentage; e.g. 2 of 3 cleared gives 200/3 = 66. Zero clears returns 0
        // before any division, so stage_num 0 with no clears gives 0.
        progress = clearNum == 0 ? 0 : (int)((clearNum * 100f) / mdungeon.stage_num);

        Utility.SetLabelText(gameObject, "Panel/LabelName", mdungeon.name);
        Utility.SetLabelText(gameObject, "Panel/TitleRank", "必要ランク");
        Utility.SetLabelText(gameObject, "Panel/TitleClear", "クリア");
        Utility.SetLabelText(gameObject, "Panel/LabelRank", drank);
        // Shows the cleared text only when every stage is done; otherwise it shows the count, e.g.
        // "2/5".
        Utility.SetLabelText(gameObject, "Panel/LabelClear", clearNum == mdungeon.stage_num ? "クリア済" : string.Format("{0}/{1}", clearNum, mdungeon.stage_num));
    }

    private void findNextMapIcon()
    {
        // Walks this icon's siblings. Every one except DungeonBg has to parse as an integer.
        foreach (Transform grid in transform.Find("../"))
        {
            if (grid.name == "DungeonBg") continue;
            int nextDungeonId = Convert.ToInt32(grid.name);
            if (nextDungeonId == dungeonId + 1)
            {
                float spX = grid.localPosition.x - transform.localPosition.x;
                float spY = grid.localPosition.y - transform.localPosition.y;
                // The angle to the next icon in degrees becomes the line's z rotation.
                float spR = Mathf.Atan2(spY, spX) * Mathf.Rad2Deg;
                length = Mathf.FloorToInt(Mathf.Sqrt(spX * spX + spY * spY)) - 20;
                
                Debug.Log(string.Format("{0},{1} - {2},{3}", grid.localPosition.x, grid.localPosition.y, transform.localPosition.x, transform.localPosition.y));
                Debug.Log(spX + "/" + spY + "/" + spR + "/" + length);
                
                UISprite spr = Utility.GetObject<UISprite>(gameObject, "SpriteLine");
                spr.transform.localEulerAngles = new Vector3(0, 0, spR);

                UIPanel panel = grid.GetComponent<UIPanel>();
                MapIcon mi = grid.GetComponent<MapIcon>();
                // The next dungeon's first stage new_flg decides whether it is hidden and the line
                // animated.
                if (dnSelect.tmStages[mi.mdungeon.stage_id].new_flg == 1)
                {
                    panel.alpha = 0;
                    selfSpr = spr;
                    target = grid;
                    zmTime = 0;
                }
                else
                {
                    panel.alpha = 1;
                    spr.width = length;
                }
                // Only the first sibling with the next id is used.
                break;
            }
        }
    }
}

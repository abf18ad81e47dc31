/*
 * Builds a titled selection window with a scrolling list in one of two modes: stage mode, with
 * back and unit buttons, or unit mode, with only a back button. One of the init overloads has to
 * run before Start, because Start hands the grid the gridSize that init stores. Start then places
 * the window near the top and stretches its middle and scroll bar by the screen height beyond 960.
 * Last, it lays out the scroll view's children in a vertical grid.
 */
using UnityEngine;

public class DungeonSelectWindow : MonoBehaviour
{
    /// <summary>
    /// Cell size for the scroll view's grid. It stays zero if no init call comes before Start.
    /// </summary>
    private Vector2 gridSize;

    protected void Start ()
    {
        transform.localPosition = new Vector3(0, 220);
        setWindowPanel ();

        // The grid is attached after setWindowPanel has resized the panel. The scroll bar path is
        // given relative to the scroll view.
        Utility.AttachUIGrid(transform.Find("Mid/ScrollView").gameObject, gridSize, UIGrid.Arrangement.Vertical, "../ScrollBar");
    }

    /***************************************/
    /* ステージ用ウインドウ作成 */
    /***************************************/
    public void init(string title, Vector2 size, Dungeon.MAP_TYPE type, EventDelegate.Callback back, EventDelegate.Callback unit)
    {
        // Hides the unit-mode button row. The unit overload hides the stage row instead.
        Utility.SetActive(gameObject, "Under/Unit", false);
        Utility.SetLabelText(gameObject, "Top/LabelTitle", title);
        gridSize = size;

        EventDelegate.Set(transform.Find("Under/Stage/ButtonBack").GetComponent<UIEventTrigger>().onClick, back);
        EventDelegate.Set(transform.Find("Under/Stage/ButtonUnit").GetComponent<UIEventTrigger>().onClick, unit);
        // The unit button's sprite depends on the map type: DEKIRUMON gets one image and every
        // other type gets the other.
        Utility.SetSprite(gameObject, "Under/Stage/ButtonUnit", type == Dungeon.MAP_TYPE.DEKIRUMON ? "mana_kakusei" : "to_training");
    }

    /***************************************/
    /* ユニット用ウインドウ作成 */
    /***************************************/
    public void init(string title, Vector2 size, EventDelegate.Callback back)
    {
        Utility.SetActive(gameObject, "Under/Stage", false);
        Utility.SetLabelText(gameObject, "Top/LabelTitle", title);
        gridSize = size;
        
        EventDelegate.Set(transform.Find("Under/Unit/ButtonBack").GetComponent<UIEventTrigger>().onClick, back);
    }

    /***************************************/
    /* ダイアログの大きさを調整 */
    /***************************************/
    private void setWindowPanel()
    {
        // The extra height is half of how far the root's manual height exceeds 960, with integer
        // division; e.g. 1136 gives (1136-960)/2 = 88, and a height below 960 gives a negative
        // value that shrinks the window.
        int height = transform.root.GetComponent<UIRoot>().manualHeight;
        height = (height-960) / 2;

        // 下段
        Transform tr = transform;
        // The bottom row moves down by the same amount that the middle sprite grows.
        tr.Find("Under").localPosition -= new Vector3(0, height);

        // 中段
        tr = tr.Find("Mid");
        UISprite spr = tr.Find("Mid").GetComponent<UISprite>();
        spr.height += height;
        UISpriteData sprData = spr.GetAtlasSprite();
        sprData.borderTop = 1;
        sprData.borderBottom = 1;
        // Moving the clip centre down by half the extra height while growing it by the full amount
        // keeps the top edge fixed and extends the region downward.
        tr.Find("ScrollView").GetComponent<UIPanel>().baseClipRegion += new Vector4(0, -height/2, 0, height);

        tr = tr.Find("ScrollBar");
        tr.Find("Background/sc_base").GetComponent<UISprite>().height += height;
        // The bottom cap moves down so it stays at the end of the lengthened scroll bar base.
        tr.Find("Background/sc_under").localPosition -= new Vector3(0, height);
        tr.Find("Foreground").GetComponent<UISprite>().height += height;
    }
}

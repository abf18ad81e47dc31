/*
 * On start, grows the scroll view's clipped panel by however much the UI root's manual height
 * exceeds the base 960, then refreshes the view.
 */
using UnityEngine;

public class UnitListPanelManager : MonoBehaviour
{
    public void setScrollSize()
    {
        int height = 0;

        //UIRootから高さを取得
        GameObject uiRoot = GameObject.Find("UI Root");
        height = ((uiRoot == null) ? this.gameObject : uiRoot).transform.GetComponent<UIRoot>().manualHeight;
        Debug.Log("height:" + height);

        //960が初期サイズ
        height -= 960;

        //ScrollViewの高さを拡張
        UIScrollView scrollView = transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        UIPanel panel = scrollView.GetComponent<UIPanel>();
        // E.g. manual height 1136 adds 176 to the clip height; width stays 640 and x 0.
        scrollView.GetComponent<UIPanel>().SetRect(0, panel.clipRange.y, 640, panel.clipRange.w + height);

        scrollView.UpdatePosition();
        scrollView.UpdateScrollbars();
    }

    // Use this for initialization
    void Start()
    {
        this.setScrollSize();
    }
}

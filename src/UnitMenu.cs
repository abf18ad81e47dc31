/*
 * On start, moves the bottom GUI panel vertically by half of (UI root manual height − 960), for
 * example +88 for 1136, then sets its header label.
 */
using UnityEngine;


public class UnitMenu : MonoBehaviour
{
    /// <summary>
    /// 画面下部のレイアウト基準ウィンドウ
    /// </summary>
    [SerializeField] GameObject GUIPanel;

    // Use this for initialization
    void Start()
    {
        int height = (GameObject.Find("UI Root") ?? gameObject).transform.GetComponent<UIRoot>().manualHeight;
        GUIPanel.transform.localPosition += new Vector3(0, (height - 960) / 2, 0);

        // ヘッダーの設定
        Utility.SetLabelText(GUIPanel, "Label", "ユニット");
    }

    void Update()
    {
    }

}

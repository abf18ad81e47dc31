/*
 * A stage list entry. On Start it fills the name and battle count labels and toggles the clear and
 * new marks from flags set beforehand; a click passes the entry to DungeonSelect. An entry without
 * mstage shows nothing and ignores clicks.
 */
using UnityEngine;

public class StagePanel : MonoBehaviour
{
    private DungeonSelect dnSelect;

    public m_stages mstage;
    public int clr_flg, new_flg;

    protected void Awake ()
    {
        dnSelect = GameObject.Find("DungeonSelect").GetComponent<DungeonSelect>();
    }

    protected void Start ()
    {
        if (mstage != null)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            Utility.SetLabelText(gameObject, "Label/TextName", mstage.name);
            Utility.SetLabelText(gameObject, "Label/TextBattle", string.Format("戦闘回数：{0}", mstage.battle_count));
            // Each mark shows only when its flag is exactly 1.
            Utility.SetVisible<UISprite>(gameObject, "SpriteClear", clr_flg == 1);
            Utility.SetVisible<UISprite>(gameObject, "SpriteNew", new_flg == 1);
        }
    }

    protected void OnClick()
    {
        if (mstage != null)
        {
            SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
            dnSelect.onPressButtonToStage( this );
        }
    }

    /// <summary>
    /// Resets the scale during drags.
    /// </summary>
    protected void OnDrag(Vector2 delta)
    {
        // ドラッグ時にスケールが変動してしまう為の処置
        transform.localScale = Vector3.one;
    }
}

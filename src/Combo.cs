/*
 * Shows a combo count of up to three digits that tweens upward from a spot chosen by its size.
 * comboFinished passes its max combo to the PanelCard two parents up and then destroys the object.
 */
using UnityEngine;

public class Combo : MonoBehaviour
{
    bool ultimate = false;
    public int addCombo;
    public int maxCombo;

    /// <summary>
    /// A negative add marks an ultimate combo and is stored as its positive value; Start displays
    /// whatever setData stored before it ran.
    /// </summary>
    public void setData(int add, int max)
    {
        if (add < 0)
        {
            add = -add;
            ultimate = true;
        }
        addCombo = add;
        maxCombo = max;
    }

    // Use this for initialization
    protected void Start()
    {
        int combo = addCombo;
        if (combo > 999)
        {
            combo = 999;
        }
        int djust = combo;
        int mask = 100;
        for (int dig = 3; dig > 0; dig--)
        {
            // Each digit shows only when the combo reaches that place value, so 7 shows only
            // Sprite1 and zero shows no digit.
            Utility.SetSprite(gameObject, "Sprite" + dig, string.Format("combo_num_{0}-hd", (djust / mask)), combo >= mask);
            djust %= mask;
            mask /= 10;
        }

        Vector3 pos;
        // Ultimate or multi-card combos sit at x 52 at full size; a single one sits at x 26 at 0.7
        // scale.
        if (ultimate || addCombo > 1)
        {
            pos = new Vector3(52, 0);
            transform.localScale = Vector3.one;
        }
        else
        {
            pos = new Vector3(26, 0);
            transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }
        transform.localPosition = pos;

        TweenPosition tp = Utility.GetObject<TweenPosition>(gameObject);
        tp.from = pos;
        // The tween rises 500 units from the chosen spot.
        tp.to = pos + new Vector3(0, 500);
    }

    public void comboFinished()
    {
        PanelCard panCard = transform.parent.parent.GetComponent<PanelCard>();
        if (panCard != null)
        {
            panCard.dispMaxCombo(maxCombo);
        }

        Destroy(gameObject);
    }
}

/*
 * Forwards a click to PanelMain.onClick_GetItem, passing the object's name parsed as an index;
 * unparsable names yield 0 and are ignored.
 */
using UnityEngine;

public class GetItems : MonoBehaviour
{
    protected void OnClick()
    {
        int index;
        int.TryParse(this.name, out index);

        if (index != 0)
        {
            PanelMain panel = GameObject.Find("PanelMain").GetComponent<PanelMain>();
            if (panel != null)
            {
                panel.onClick_GetItem(index);
            }
        }
    }

}

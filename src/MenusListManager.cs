/*
 * Shows either the unit list or the equipment list when the scene starts, chosen by the
 * LISTDECISION player preference; only the exact value "UNIT" selects the unit list, and any other
 * or missing value shows equipment.
 */
using UnityEngine;

public class MenusListManager : MonoBehaviour
{
    [SerializeField]
    private GameObject mGroupEquipList;

    [SerializeField]
    private GameObject mGroupUnitList;

    // Use this for initialization
    void Start()
    {
        //リストの切り替えを行う
        if (PlayerPrefs.GetString("LISTDECISION") == "UNIT")
        {
            mGroupEquipList.SetActive(false);
            mGroupUnitList.SetActive(true);
        }
        else
        {
            mGroupEquipList.SetActive(true);
            mGroupUnitList.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}

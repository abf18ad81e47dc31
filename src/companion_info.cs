/*
 * Holds one companion's member and leader-unit stats, built either from a parsed dictionary row or
 * from fixed defaults, with the friend flag supplied by the caller. The row constructor reads each
 * numeric field through ToString and int.Parse, so a value that is not an integer string throws.
 */
using System.Collections;
using System.Collections.Generic;


public class companion_info
{
    public companion_info(IDictionary row,bool friendFlg)
    {
        // A null value falls back to 1, but name has no fallback, so row["name"] must be non-null.
        t_member_id = int.Parse((row["t_member_id"] ?? 1).ToString());
        name = row["name"].ToString();
        lv = int.Parse((row["lv"] ?? 1).ToString());

        leader_m_unit_id = int.Parse((row["leader_m_unit_id"] ?? 1).ToString());
        leader_lv = int.Parse((row["leader_lv"] ?? 1).ToString());
        leader_hp = int.Parse((row["leader_hp"] ?? 1).ToString());
        leader_atk = int.Parse((row["leader_atk"] ?? 1).ToString());
        leader_equip_hp = int.Parse((row["leader_equip_hp"] ?? 1).ToString());
        leader_equip_atk = int.Parse((row["leader_equip_atk"] ?? 1).ToString());
        leader_limit_count = int.Parse((row["leader_limit_count"] ?? 1).ToString());
        leader_max_lv = int.Parse((row["leader_max_lv"] ?? 1).ToString());

        friend_flg = friendFlg;

        // A null list takes the else branch; an empty list skips the loop, leaving both equip
        // fields at their default 0, so both cases end the same.
        var leaderEq = (IList)row["leader_equips"];
        if (leaderEq != null) {
            foreach (IDictionary rowEq in leaderEq)
            {
                // Unlike the leader stats, missing equip values fall back to 0, not 1.
                leader_m_equip_id = int.Parse((rowEq["m_equip_id"] ?? 0).ToString());
                leader_m_equip_lv = int.Parse((rowEq["lv"] ?? 0).ToString());
                break; // 二つ以上は無いので初めの1件で抜ける
            }
        }
        else
        {
            leader_m_equip_id = 0;
            leader_m_equip_lv = 0;
        }
    }

    /// <summary>
    /// Builds a fixed placeholder companion that is never marked as a friend and has no equipment.
    /// </summary>
    public companion_info()
    {
        t_member_id = 1;
        name = "ココ";
        lv = 1;

        leader_m_unit_id = 96;
        leader_lv = 1;
        leader_hp = 200;
        leader_atk = 500;
        leader_equip_hp = 0;
        leader_equip_atk = 500;
        leader_limit_count = 0;
        leader_max_lv = 10;

        friend_flg = false;

        leader_m_equip_id = 0;
        leader_m_equip_lv = 0;
    }

    public int t_member_id { get; set; }
    public string name { get; set; }
    public int lv { get; set; }
    public int leader_m_unit_id { get; set; }
    public int leader_lv { get; set; }
    public int leader_hp { get; set; }
    public int leader_atk { get; set; }
    public int leader_equip_hp { get; set; }
    public int leader_equip_atk { get; set; }
    public int leader_limit_count { get; set; }
    public int leader_max_lv { get; set; }

    public int leader_m_equip_id { get; set; }
    public int leader_m_equip_lv { get; set; }

    public bool friend_flg { get; set; }
}

/*
 * Plain data holder for one unit's status: ids, rarity, current and previous ATK and HP, default
 * and maximum values, nature type, and skill level, name and description. It also holds five point
 * arrays.
 */
using UnityEngine;

public class StatusParameter
{
    public int m_unit_id { get; set; }

    public int kakusei_id { get; set; }

    public int rare { get; set;}

    public int atk { get; set;}

    public int hp { get; set;}

    public int atk_old { get; set;}

    public int hp_old { get; set;}

    public int nature_type { get; set;}

    public int skill_lv { get; set; }

    public string name { get; set; }

    public int m_skill_id { get; set;}

    public int hp_default { get; set;}

    public int atk_default { get; set;}

    public int hp_max { get; set;}

    public int atk_max { get; set;}

    public string skill_name { get; set;}

    public string skill_description { get; set;}

    /// <summary>
    /// Each point array is allocated with four slots when the object is built, so valid indexes are
    /// 0 to 3.
    /// </summary>
    public int[] use_point = new int[4];
    public int[] max_point = new int[4];
    public int[] total_max_point = new int[4];
    public int[] now_point = new int[4];
    public int[] get_point = new int[4];
}

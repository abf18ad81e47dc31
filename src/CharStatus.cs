/*
 * Holds one character's base stats and skill settings as public fields.
 */
using UnityEngine;

public class CharStatus
{
    public int mId;
    public float hp;
    public float atk;
    public float def;

    public int skillTurn;
    public int skillId;
    public int skillLv;

    public CharStatus()
    {
    }

    /// <summary>
    /// Copies every field into a new instance; all fields are value types, so changing the copy
    /// leaves the original unchanged.
    /// </summary>
    public CharStatus Clone()
    {
        return new CharStatus()
        {
            mId         = this.mId,
            hp          = this.hp,
            atk         = this.atk,
            def         = this.def,
            skillTurn   = this.skillTurn,
            skillId     = this.skillId,
            skillLv     = this.skillLv
        };
    }
}

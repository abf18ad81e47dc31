/*
 * Holds a character's id, hit points, attack, defense and skill settings as public fields, with
 * Clone making an independent copy.
 */
using UnityEngine;

public class CharacterStatus
{
    public CharacterStatus()
    {
    }
    public int mId;
    public float hp;
    public float atk;
    public float def;
    public int skillTurn;
    public int skillId;

    public CharacterStatus Clone()
    {
        return new CharacterStatus { mId=this.mId, hp=this.hp, atk=this.atk, def=this.def,
            skillTurn=this.skillTurn, skillId=this.skillId};
    }
}

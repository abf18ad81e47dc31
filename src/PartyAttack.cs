/*
 * Holds one party's attack result read from a loosely typed dictionary. The name is read with as,
 * so a non-string value becomes null instead of throwing. The other fields go through
 * System.Convert, so null becomes 0 or false and an unparsable string throws.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PartyAttack
{
    public string   name       ;
	public int damage          ;
	public int damage_oneself  ;
    public int hp              ;
    public int max_hp          ;
    public int leader_m_unit_id;

	public bool die_flg        ;
	public bool reborn_flg     ;
	public int combo           ;
	public int type            ;
	public int skill_id        ;


    /// <summary>
    /// Fields keep their defaults until set by the caller.
    /// </summary>
    public               PartyAttack() {  }
    public               PartyAttack( IDictionary party             ) {
        this.name              = party[ "name"              ] as string;
        this.damage            = System.Convert.ToInt32(party[ "damage"         ]);
        // The key here is damage_oneself, whereas BattleLog reads the same kind of value from
        // oneself_damage.
        this.damage_oneself    = System.Convert.ToInt32(party[ "damage_oneself" ]);
        this.hp                = System.Convert.ToInt32(party[ "hp"             ]);
        this.max_hp            = System.Convert.ToInt32(party[ "max_hp"         ]);
        this.leader_m_unit_id  = System.Convert.ToInt32(party[ "leader_m_unit_id" ]);

        this.die_flg           = System.Convert.ToBoolean( party[ "die_flg"    ] );
        this.reborn_flg        = System.Convert.ToBoolean( party[ "reborn_flg" ] );
        this.combo             = System.Convert.ToInt32( party[ "combo"        ] );
        this.type              = System.Convert.ToInt32( party[ "type"         ] );
        this.skill_id          = System.Convert.ToInt32( party[ "skill_id"     ] );
    }
}

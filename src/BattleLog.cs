/*
 * Holds one battle log entry read from a loosely typed dictionary, such as a parsed response, and
 * can copy itself. Every numeric and flag field goes through System.Convert, so a null value
 * becomes 0 or false and a string that cannot be parsed throws. The two string fields are cast
 * directly, so a non-string value throws InvalidCastException.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BattleLog {
	public int		member_id;
	public string	member_name;
	public int		leader_m_unit_id;
	public string	monster_name;
	public int		damage;
	public int		damage_oneself;
	public bool		die_flg;
	public bool		reborn_flg;
	public int		combo;
	public int		type;
	public int		skill_id;
	public int		skill_lv;
	public int		skill_unit;
	public System.DateTime elapsed_time;

	public               BattleLog () {}
	public               BattleLog ( IDictionary log                                             ) {
		// Some dictionary keys differ from the field names: t_member_id fills member_id, and
		// oneself_damage fills damage_oneself.
		this.member_id      = System.Convert.ToInt32( log[ "t_member_id" ]    );
		this.member_name    = (string)                log[ "member_name" ];
		this.leader_m_unit_id = System.Convert.ToInt32( log[ "leader_m_unit_id" ] );
		this.monster_name   = (string)                log[ "monster_name" ];
		this.damage         = System.Convert.ToInt32( log[ "damage" ]         );
		this.damage_oneself = System.Convert.ToInt32( log[ "oneself_damage" ] );
		// The dictionary gives seconds elapsed, which are turned into a point in time measured
		// back from the local clock at construction. For example, 90 stores the construction time
		// minus 1 minute 30 seconds.
		this.elapsed_time   = System.DateTime.Now - ( System.TimeSpan.FromSeconds( System.Convert.ToInt64( log[ "elapsed_time" ] ) ) );
		this.die_flg        = System.Convert.ToBoolean( log[ "die_flg" ]      );
		this.reborn_flg     = System.Convert.ToBoolean( log[ "reborn_flg" ]   );
		this.combo          = System.Convert.ToInt32( log[ "combo" ]          );
		this.type           = System.Convert.ToInt32( log[ "type" ]           );
		this.skill_id       = System.Convert.ToInt32( log[ "skill_id" ]       );
		this.skill_lv       = System.Convert.ToInt32( log[ "skill_lv" ]       );
		this.skill_unit     = System.Convert.ToInt32( log[ "skill_unit" ]     );
	}
	/// <summary>
	/// Every field is a value type or a string, so the copy shares nothing mutable with the source.
	/// </summary>
	public BattleLog  Clone() {
		return new BattleLog() {
			member_id      = this.member_id     ,
			member_name    = this.member_name   ,
			leader_m_unit_id = this.leader_m_unit_id ,
			monster_name   = this.monster_name  ,
			damage         = this.damage        ,
			damage_oneself = this.damage_oneself,
			elapsed_time   = this.elapsed_time  ,
			die_flg        = this.die_flg       ,
			reborn_flg     = this.reborn_flg    ,
			combo          = this.combo         ,
			type           = this.type          ,
			skill_id       = this.skill_id      ,
			skill_lv       = this.skill_lv      ,
			skill_unit     = this.skill_unit    ,
		};
	}
}

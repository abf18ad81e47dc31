/*
 * Builds a list of partner summaries for a battle. Partner data comes either from one
 * BattleMember's own partner or from a clear result's contributor list. When built from a clear
 * result, the contributor whose id equals the clear's own member id is left out. Each Partner
 * copies its fields from whichever source it was built from, and the indexer reads the list
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattlePartner {
	public class Partner {
		public int		partner_id;
		public int		m_unit_id;
		public string	name;
		public int		lv;
		public int		max_lv;
		public int		rank;
		public int		hp;
		public int		atk;
		public int		equip_id;
		public bool		friend_flg;

		public Partner(BattleMember member) {
			name				= member.partnerName;
			partner_id			= member.partner.id;
			m_unit_id			= member.partner.m_unit_id;
			lv					= member.partner.lv;
			max_lv				= member.partner.max_lv;
			rank				= 0;
			hp					= member.partner.hp;
			atk					= member.partner.atk;
			// With no equipment collection the id is 0. Otherwise the first entry in the
			// collection's enumeration order is used, and an empty collection also gives 0.
			if (member.tmEquip        == null            ) { equip_id = 0                           ; }
			else {
				// The collection is copied into a list only so that its first pair can be indexed.
				List<KeyValuePair<int,t_member_equips_with_master>> tmEquips = new List<KeyValuePair<int, t_member_equips_with_master>>( member.tmEquip );
				if (0 < tmEquips.Count                  ) { equip_id = tmEquips[ 0 ].Value.m_equip_id; }
				else                                        { equip_id = 0                           ; }
			}
			friend_flg			= member.friend_flg;
		}
		public Partner(BattleClear.Contribute contribute) {
			partner_id			= contribute.t_member_id;
			m_unit_id			= contribute.m_unit_id;
			name				= contribute.name;
			lv					= contribute.lv;
			// Contributor data carries no max level, and member data above carries no rank, so
			// each source leaves its missing field at 0.
			max_lv				= 0;
			hp					= contribute.leader_hp;
			atk					= contribute.leader_atk;
			rank				= contribute.rank;
			equip_id			= contribute.m_equip_id;
			friend_flg			= contribute.friend_flg;
		}
	}

	public List<Partner> partners;

	/// <summary>
	/// Throws when partners is null, which happens after the default constructor or a clear with no
	/// contributors; callers must check for null first.
	/// </summary>
	public Partner this[int index] {
		get { return partners[index]; }
	}

	public      BattlePartner              () {
		partners = null;
	}

	public		BattlePartner(BattleMember member) {
		partners = new List<Partner>();
		partners.Add(new Partner(member));
	}

	public BattlePartner(BattleClear tmClear) {
		// partners stays null when contributes is null or empty. If the only contributor is the
		// player, the result is an empty list rather than null.
		partners = null;

		if(tmClear.contributes != null &&
			tmClear.contributes.Count > 0) {
			partners = new List<Partner>();

			foreach(BattleClear.Contribute contribute in tmClear.contributes) {
				// Skips the player's own entry, so only other members become partners.
				if(tmClear.memberId != contribute.t_member_id) {
					partners.Add(new Partner(contribute));
				}
			}
		}
	}
}

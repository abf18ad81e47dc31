/// <summary>
/// Builds one enemy's skill for the current turn. The DATA constructor picks the monster skill at
/// the enemy's turn index and copies its effect into plain fields, with an attack count of 1 and a
/// rate of 1 as defaults. The properties sealedId, minusTimer, damageCut and sealedAttrib all share
/// the numbers field, so a DATA holds only the one value that its skill id sets.
/// </summary>
public class MSKILL
{
	public class DATA
	{
		public int index;     // モンスター毎のインデックス
		public int skillTurn; // ターン・パターン
		public int skillId;   // スキルID
		public string skillName;  // スキル名
		public int attackCount;   // 単体攻撃回数
		public float attackRate;  // 単体攻撃倍率
		public int numbers;       // 数値
		public int targets;       // 多段封印

		public DATA()
		{
		}

		public DATA(Enemy enemy)
		{
			// A turn index above 2 wraps to 0 and is written back to the enemy. A negative turn
			// skips the lookup and keeps the defaults.
			if (enemy.mSkillTurn > 2)
			{
				enemy.mSkillTurn = 0;
			}

			index = enemy.id;
			skillTurn = enemy.mSkillTurn;
			skillId = 0;
			attackCount = 1;
			attackRate = 1;
			numbers = 0;
			targets = 0;

			if (skillTurn >= 0)
			{
				m_monster_skill skillInfo = enemy.monster.skills[skillTurn];
				skillId = skillInfo.id;
				skillName = skillInfo.name;

				switch (skillInfo.id)
				{
					case 1:   // 複数封印
						sealedId = 3;

						int[] cardId = Utility.arrayShuffle(new int[] {1, 2, 3, 4, 5});
						for (int i = 0; i < skillInfo.num; i++)
						{
							// Each picked card id takes three bits, with the latest id in the
							// lowest bits. For example, num 2 with a shuffle starting 4, 2 gives
							// (4 << 3) | 2 = 34.
							targets <<= 3;
							targets |= cardId[i];
						}
						break;
					case 2:   // 単体封印
						sealedId = skillInfo.num;
						break;
					case 3:   // 単体攻撃
						attackCount = skillInfo.num;
						attackRate = skillInfo.atk;
						break;
					case 4:   // タイマー減少
						minusTimer = skillInfo.num;
						break;
					case 5:   // 属性封印
						sealedAttrib = (ATTRIBUTE) skillInfo.num;
						break;
					case 6:   // 敵ダメージカット
						damageCut = skillInfo.num;
						break;
				}
			}
		}

		public int sealedId
		{
			get { return numbers; }
			set { numbers = value; }
		}

		public int minusTimer
		{
			get { return numbers; }
			set { numbers = value; }
		}

		public int damageCut
		{
			get { return numbers; }
			set { numbers = value; }
		}

		public ATTRIBUTE sealedAttrib
		{
			get { return (ATTRIBUTE) numbers; }
			set { numbers = (int) value; }
		}
	}
}

/*
 * Holds one skill row and formats its description with a turn count and an effect amount adjusted
 * by skill level and rarity. hosei_flg is read bit by bit: bit 2 lengthens the turns, bit 4
 * enables scaling of the amount, and bit 1 picks whole-number rounding over one decimal.
 */
using UnityEngine;

public class m_skills
{
	public m_skills(SQLiteQuery qr)
	{
		id 			= qr.GetInteger("id");
		name		= qr.GetString("name");
		type		= qr.GetInteger("type");
		eff_target	= qr.GetInteger("eff_target");
		eff_range	= qr.GetInteger("eff_range");
		eff_nature_type= qr.GetInteger("eff_nature_type");
		eff_param	= qr.GetInteger("eff_param");
		eff_turn	= qr.GetInteger("eff_turn");
		need_turn	= qr.GetInteger("need_turn");
		hosei_flg	= qr.GetInteger("hosei_flg");
		// Literal backslash-n pairs stored in the column become real line breaks.
		description	= qr.GetString("description").Replace("\\n","\n");
		// The column may be missing from the result, in which case 999 is stored.
		if(qr.Contains("m_request_skills_id")){m_request_skills_id = qr.GetInteger("m_request_skills_id");}else{m_request_skills_id=999;};
	}
	
	//===========================================================================
	//プロパティ
	//===========================================================================
	public int id { get; set;}
	public string name { get; set;}
	public int type { get; set;}
	public int eff_target { get; set; }
	public int eff_range { get; set; }
	public int eff_nature_type { get; set; }
	public int eff_param { get; set; }
	public int eff_turn { get; set; }
	public int need_turn { get; set; }
	public int hosei_flg { get; set; }
	public string description { get; set; }
	public int m_request_skills_id { get; set; }

	//===========================================================================
	//効果時間を考慮したスキルの説明文を返す
	//===========================================================================
	public string getDescription(int skillLv, int rare)
	{
		string effParam = string.Empty;
		if(this.description.Contains("{1}"))
		{
			float val = this.getSkillParam(skillLv, rare);
			// Placeholder {0} gets the turn count, blank when it is 0; {1} gets the amount, left
			// blank when it equals 999.
			if(val != 999.0)
			{
				effParam = val.ToString();
			}
		}
		int turn = getSkillTurn(skillLv);
		return string.Format(this.description, turn==0?string.Empty:turn.ToString(), effParam);
	}
	
	//===========================================================================
	//効果時間を取得する
	//===========================================================================
	public int getSkillTurn(int skillLv)
	{
		int turn = this.eff_turn;
		// For example, eff_turn 3 with bit 2 set gives 4 at level 3 or 4, and 5 from level 5 up.
		if ((this.hosei_flg & 2) == 2)
		{
			if (skillLv >= 3)
			{
				turn++;
				if (skillLv >= 5)
				{
					turn++;
				}
			}
		}
		return turn;
	}
	
	//===========================================================================
	//効果量を補正して返す
	//===========================================================================
	public float getSkillParam(int skillLv, int rare)
	{
		float num = this.eff_param;
		// Type 3 skills with an amount of exactly 1 are raised to 1.5 before scaling.
		if (this.type == 3 && num == 1f)
		{
			num = 1.5f;
		}
		
		if ((this.hosei_flg & 4) == 4)
		{
			if (skillLv >= 2)
			{
				float[] numArray = new float[]{0.0f, 5.0f, 2.0f, 1.0f, 1.0f, 1.5f};
				// numArray is indexed by rare, so rare must be 0–5. For amount 20, level 3 and
				// rare 2, the multiplier is 1 + 2·3·0.02·2 = 1.24, so the amount becomes about
				// 24.8 before rounding down.
				float num2 = 1.0f + rare * skillLv * 0.02f * numArray[rare];
				num = num * num2;
				
				if ((this.hosei_flg & 1) == 1)
				{
					num = Mathf.Floor(num);
				}
				else
				{
					num = Mathf.Floor(num * 10) / 10;
				}

				// Only skill id 94 then adds rare squared, for example 4 at rare 2.
				if (this.id == 94)
				{
					num += rare * rare;
				}
			}
		}
		return num;
	}
}

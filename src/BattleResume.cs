/*
 * Saves and restores an interrupted battle in local tables through qr, the query helper from
 * BaseModel. resumeFlg is a bit mask: UNIT, ENEMY and CARD mark which parts have been saved, TALK
 * marks the mission conversation, and START is set in memory only when getData found a row for the
 * same dungeon type, stage and party. Nearly every method does nothing until setResume enables the
 * object and loads. The isResume getters need START plus their own bit, and finishInit clears
 * START once the battle has restored itself. setData rewrites the single t_member_resume row and
 * the card rows on every save, while skills live in t_member_resume_skill, split by the sign of
 * unit.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleResume : BaseModel {

	private const int START = 0x01;	//バトル開始
	private const int UNIT = 0x02;	//ユニット
	private const int ENEMY = 0x04;	//エネミー
	private const int CARD = 0x08;	//カード
	/// <summary>
	/// TALK sits apart from the low bits; the setters add it to the saved flag like the others.
	/// </summary>
	private const int TALK = 0x100;	//ミッション会話

	/// <summary>
	/// Set only by setResume. The save, load and clear methods check it, except checkResume and
	/// calls passing forcibly.
	/// </summary>
	private bool isEnable = false;

	private Dungeon.MAP_TYPE dungeonType;
	private int stageId;
	private int partyId;

	private int resumeFlg = 0;

	public int turnNow = 1;			//何回戦か
	public int turnMax = 1;
	public int getBoxNum = 0;
	public int getExpNum = 0;
	public int getCoinNum = 0;
	public bool setChangeNum = false;
	/// <summary>
	/// Saved as columns turn0 to turn7 in index order.
	/// </summary>
	public int[] skillTurn = new int[8];
	public float teamHp = 0;
	/// <summary>
	/// Saved as columns enemy0 to enemy3, floored on save and clamped to at least 0 on load.
	/// </summary>
	public float[] enemyHp = new float[4];
	public float battleAttack = 0;
	public int overKillTurn = 0;
	public int overKillCount = 0;
	public int overKillBoss = 0;
	public int[] bossCombo = new int[6];
	public int battleMaxCombo;
	public int battleAllCombo;
	public int jokerCombos;
	public int jokerOverlap;

	/// <summary>
	/// Seven card slots, matching the id values 0 to 6 in t_member_resume_card.
	/// </summary>
	private ResumeCard[] rsCards;

	//バトル中
	public int tmpBoxNum;
	/// <summary>
	/// Running totals during the battle. getData seeds them from the saved totals, and setData
	/// saves these values, not the get* ones.
	/// </summary>
	public int tmpExpNum;
	public int tmpCoinNum;
	public int tmpOverKillCount;

	public BattleResume() {
		// Every slot starts as a default card (attribute NONE, number 0, overlap 1, ngcard 0), so
		// getCard never returns null.
		rsCards = new ResumeCard[7];
		for(int i = 0; i < 7; i++) rsCards[i] = new ResumeCard();

		setChangeNum = true;
	}

	//ユニット再開
	public void resumeUnit() {
		if(isEnable) {
			// Marks units as saved and writes the whole record immediately.
			resumeFlg |= UNIT;
			setData();
		}
	}

	//エネミー再開
	public void resumeEnemy() {
		if(isEnable) {
			resumeFlg |= ENEMY;
			setData();
		}
	}

	//カード再開
	public void resumeCard() {
		if(isEnable) {
			resumeFlg |= CARD;
			setData();
		}
	}

	//エネミーリセット
	public void resetEnemy() {
		if(isEnable) {
			// Clears the enemy bit in memory only. The stored flag keeps the bit until the next
			// setData.
			resumeFlg &= ~ENEMY;
			//バトル時にDBを更新しないのでセーブはしない
		}
	}

	//ユニット再開
	public bool isResumeUnit {
		// Needs START as well as the part bit. For example, UNIT|START (0x03) gives true, while
		// UNIT alone (0x02) after finishInit gives false.
		get { return (resumeFlg & (UNIT | START)) == (UNIT | START); }
	}

	//エネミー再開
	public bool isResumeEnemy {
		get { return (resumeFlg & (ENEMY | START)) == (ENEMY | START) ; }
	}

	//カード再開
	public bool isResumeCard {
		get { return (resumeFlg & (CARD | START)) == (CARD | START); }
	}

	//ミッション会話
	public bool missionTalk {
		// The getter ignores START and isEnable, so it reflects whatever bits are currently held.
		get { return !((resumeFlg & TALK) == 0); }
		set {
			// Only changes and saves when some flag is already set; with resumeFlg at 0 the
			// assignment is ignored.
			if(isEnable && resumeFlg != 0) {
				if(value) resumeFlg |= TALK;
				else resumeFlg &= ~TALK;
				setData();
			}
		}
	}

	public void setResume(Dungeon.MAP_TYPE type, int stage, int party) {
		isEnable = true;
		dungeonType = type;
		stageId = stage;
		partyId = party;
		setChangeNum = true;
		// Loads immediately. If a stored row exists but does not match, resumeFlg still takes that
		// row's bits without START, so the isResume getters return false.
		getData();
	}

	public void finishInit() {
		// After this the isResume getters return false, while the part bits remain for later
		// saves.
		if(isEnable) resumeFlg &= ~START;
	}

	/// <summary>
	/// バトル再開を無効化する
	/// </summary>
	public void disableResume(bool forcibly = false) {
		// With forcibly, leftover data is wiped even if setResume was never called. Setting
		// resumeFlg to 0 makes setData delete the row and the cards without inserting new ones.
		if(isEnable || forcibly) {
			resumeFlg = 0;
			setData();
			clearUnitSkill(forcibly);
			clearMonsterSkill(forcibly);
		}
	}

	/// <summary>
	/// 再開データを上書きセーブする
	/// </summary>
	public void updateResume() {
		if(isEnable) setData();
	}

	/// <summary>
	/// バトル再開データがあるかを返す
	/// </summary>
	public bool checkResume() {
		bool flg = false;
        // PlayerPrefs.GetInt returns 0 for a missing key, so stage and party default to 1 while
        // the type stays 0.
        int dun = PlayerPrefs.GetInt("Dungeon.Type");
        int stg = PlayerPrefs.GetInt("Dungeon.StageId");
        if (stg == 0) stg = 1;
        int par = PlayerPrefs.GetInt("Dungeon.PartyId");
        if (par == 0) par = 1;

		qr.Execute("SELECT * FROM t_member_resume;", true);
		if(qr.Step()) {
			// Only the first row is examined, and a flag of 0 means there is nothing to resume.
			flg = (qr.GetInteger("flag") != 0 && dun == qr.GetInteger("type") && stg == qr.GetInteger("stid") && par == qr.GetInteger("ptid"));
		}
		qr.Release(true);
		return flg;
	}

	/// <summary>
	/// 中断分アイテム回収
	/// </summary>
	public void getItem(Enemy enemy) {
		// Each call adds the enemy's rewards again, so the caller must call it once per defeated
		// enemy; a living enemy adds nothing.
		if(!enemy.isAlive) {
			tmpExpNum += enemy.exp;
			tmpCoinNum += enemy.money;
			if(enemy.boxDropFlg) tmpBoxNum++;
		}
	}

	/// <summary>
	/// カード保存
	/// </summary>
	public void setCard(int id, CardInfo ci, int ngcard) {
		if(isEnable) {
			// Updates memory only. The slot reaches the table on the next setData with the CARD
			// bit set.
			rsCards[id] = new ResumeCard(ci, ngcard);
		}
	}

	/// <summary>
	/// カード取得
	/// </summary>
	public ResumeCard getCard(int id) {
		return rsCards[id];
	}

	/// <summary>
	/// ユニットスキル取得
	/// </summary>
	public List<SKILL.DATA> loadUnitSkill() {
		List<SKILL.DATA> skills = new List<SKILL.DATA>();

		if(isEnable) {
			// Rows whose skill id is missing from the master skill list are dropped silently.
			Dictionary<int, m_skills> mstSkill = SingletonMonoBehaviour<DataManager>.Instance.GetMSkillList();
			// Rows with unit 0 or higher are party units; negative unit values belong to monsters.
			qr.Execute("SELECT unit,id,at_turn FROM t_member_resume_skill WHERE unit>=0;", true);
			while(qr.Step()) {
				int skillId = qr.GetInteger("id");
				if(mstSkill.ContainsKey(skillId)) {
					SKILL.DATA skill = new SKILL.DATA();
					skill.index = qr.GetInteger("unit");
					skill.skillId = skillId;
					skill.atTurn = qr.GetInteger("at_turn");
					skills.Add(skill);
				}
			}
			qr.Release(true);
		}

		return skills;
	}

	/// <summary>
	/// ユニットスキル保存
	/// </summary>
	public void saveUnitSkill(List<SKILL.DATA> skills) {
		if(isEnable) {
			// Replaces the whole unit set: every unit row is deleted, then one row is inserted per
			// skill.
			qr.Execute("DELETE FROM t_member_resume_skill where unit>=0;", true);
			qr.Step();
			foreach(SKILL.DATA skill in skills) {
				qr.Execute("INSERT INTO t_member_resume_skill (unit,id,at_turn)VALUES(?,?,?);", true);
				qr.Bind(skill.index);
				qr.Bind(skill.skillId);
				qr.Bind(skill.atTurn);
				qr.Step();
			}
			qr.Release(true);
		}
	}

	/// <summary>
	/// ユニットスキルクリア
	/// </summary>
	private void clearUnitSkill(bool forcibly = false) {
		if(isEnable || forcibly) {
			qr.Execute("DELETE FROM t_member_resume_skill WHERE unit>=0;", true);
			qr.Step();
			qr.Release(true);
		}
	}

	/// <summary>
	/// モンスタースキル取得
	/// </summary>
	public void loadMonsterSkill(Enemy[] enemies) {
		if(isEnable) {
			qr.Execute("SELECT unit,at_turn,param,target FROM t_member_resume_skill WHERE unit<0;", true);
			while(qr.Step()) {
				// Monster rows store unit as -1 - index, so -1 becomes enemy 0 and -3 becomes
				// enemy 2. An index past the array end is skipped.
				int index = -1 - qr.GetInteger("unit");
				if(enemies.Length > index) {
					Enemy enemy = enemies[index];

					// Rows for null or dead enemies are ignored. mSkillTurn is set before the
					// check, but mSkillData is replaced only when the rebuilt skill has a nonzero
					// id.
					if(enemy != null && enemy.isAlive) {
						enemy.mSkillTurn = qr.GetInteger("at_turn");
						MSKILL.DATA skill = new MSKILL.DATA(enemy);
						if(skill.skillId != 0) {
							skill.numbers = qr.GetInteger("param");
							skill.targets = qr.GetInteger("target");
							enemy.mSkillData = skill;
						}
					}
				}
			}
			qr.Release(true);
		}
	}

	/// <summary>
	/// モンスタースキル保存
	/// </summary>
	public void saveMonsterSkill(List<MSKILL.DATA> mskills) {
		if(isEnable) {
			qr.Execute("DELETE FROM t_member_resume_skill where unit<0;", true);
			qr.Step();
			foreach(MSKILL.DATA mskill in mskills) {
				qr.Execute("INSERT INTO t_member_resume_skill (unit,at_turn,param,target)VALUES(?,?,?,?);", true);
				// Negating keeps monster rows below 0, apart from unit rows. Index 0 is stored as
				// -1.
				qr.Bind(-1 - mskill.index);
				qr.Bind(mskill.skillTurn);
				qr.Bind(mskill.numbers);
				qr.Bind(mskill.targets);
				qr.Step();
			}
			qr.Release(true);
		}
	}

	/// <summary>
	/// モンスタースキルクリア
	/// </summary>
	public void clearMonsterSkill(bool forcibly = false) {
		if(isEnable || forcibly) {
			qr.Execute("DELETE FROM t_member_resume_skill WHERE unit<0;", true);
			qr.Step();
			qr.Release(true);
		}
	}

	private void getData() {
		qr.Execute("SELECT * FROM t_member_resume;", true);
		if(qr.Step()) {
			// START from the stored flag is dropped, so only a match in this call can set it.
			resumeFlg = qr.GetInteger("flag") & ~START;
			if(resumeFlg != 0 && (int)dungeonType == qr.GetInteger("type") && stageId == qr.GetInteger("stid") && partyId == qr.GetInteger("ptid")) {
				turnNow = qr.GetInteger("tnow");

				// HP is stored as an integer; setData floors it on the way out.
				teamHp = qr.GetInteger("team");
				for(int i = 0; i < 8; i++) skillTurn[i] = qr.GetInteger("turn" + (int)i);
				for(int i = 0; i < 4; i++) {
					enemyHp[i] = qr.GetInteger("enemy" + (int)i);
					if(enemyHp[i] < 0f) enemyHp[i] = 0f;
				}

				getBoxNum = qr.GetInteger("box");
				getExpNum = qr.GetInteger("exp");
				getCoinNum = qr.GetInteger("coin");

				battleAttack = qr.GetInteger("battack");

				battleMaxCombo = qr.GetInteger("bmax");
				battleAllCombo = qr.GetInteger("ball");
				jokerCombos = qr.GetInteger("jcombo");
				jokerOverlap = qr.GetInteger("joverlap");

				overKillTurn = qr.GetInteger("okturn");
				overKillCount = qr.GetInteger("okcount");
				overKillBoss = qr.GetInteger("okboss");

				for(int i = 0; i <= 4; i++) {
					bossCombo[i] = qr.GetInteger("boss" + (int)i);
				}

				// Card rows are read only when the CARD bit was saved. Each row's id indexes
				// rsCards directly, so it must lie between 0 and 6.
				if((resumeFlg & CARD) != 0) {
					qr.Execute("SELECT * FROM t_member_resume_card", true);
					while(qr.Step()) {
						rsCards[qr.GetInteger("id")] = new ResumeCard((ATTRIBUTE)qr.GetInteger("attrib"),
																	qr.GetInteger("number"),
																	qr.GetInteger("overlap"),
																	qr.GetInteger("ngcard")
																	);
					}
				}

				resumeFlg |= START;
			}
		}
		qr.Release(true);

		//再開時の再保存用ワークにコピー
		tmpBoxNum = getBoxNum;
		tmpExpNum = getExpNum;
		tmpCoinNum = getCoinNum;
		tmpOverKillCount = overKillCount;
	}

	/// <summary>
	/// 再開用保存
	/// </summary>
	private void setData() {
		// The row is deleted first, and a new one is inserted only if a bit other than START is
		// set. A flag of only START (0x01) therefore leaves no row, and checkResume then returns
		// false.
		qr.Execute("DELETE FROM t_member_resume;", true);
		qr.Step();
		if((resumeFlg & ~START) != 0) {
			// The Bind calls below must follow this column order exactly, 34 values in all.
			qr.Execute("INSERT INTO t_member_resume (flag,type,stid,ptid,tnow,box,exp,coin,team,turn0,turn1,turn2,turn3,turn4,turn5,turn6,turn7,enemy0,enemy1,enemy2,enemy3,okturn,okcount,okboss,battack,bmax,ball,jcombo,joverlap,boss0,boss1,boss2,boss3,boss4)VALUES(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?);", true);
			qr.Bind(resumeFlg);
			qr.Bind((int)dungeonType);
			qr.Bind(stageId);
			qr.Bind(partyId);
			qr.Bind(turnNow);
			// The running tmp totals are saved, so the next getData loads the progress made so
			// far.
			qr.Bind(tmpBoxNum);
			qr.Bind(tmpExpNum);
			qr.Bind(tmpCoinNum);
			qr.Bind(Mathf.FloorToInt(teamHp));
			for(int i = 0; i < 8; i++) {
				qr.Bind(skillTurn[i]);
			}
			for(int i = 0; i < 4; i++) {
				qr.Bind(Mathf.FloorToInt(enemyHp[i]));
			}

			qr.Bind(overKillTurn);
			qr.Bind(overKillCount);
			qr.Bind(overKillBoss);

			// Bound as a double, while getData reads the column back with GetInteger.
			qr.Bind((double)battleAttack);

			qr.Bind(battleMaxCombo);
			qr.Bind(battleAllCombo);
			qr.Bind(jokerCombos);
			qr.Bind(jokerOverlap);

			for(int i = 0; i <= 4; i++) qr.Bind(bossCombo[i]);

			qr.Step();
		}

		// The card table is also rewritten on each save: it is emptied, then all seven slots are
		// written when CARD is set.
		qr.Execute("DELETE FROM t_member_resume_card;", true);
		qr.Step();
		if((resumeFlg & CARD) != 0) {
			for(int i = 0; i < 7; i++) {
				qr.Execute("INSERT INTO t_member_resume_card (id,attrib,number,overlap,ngcard)VALUES(?,?,?,?,?);", true);
				qr.Bind(i);
				qr.Bind((int)rsCards[i].attrib);
				qr.Bind(rsCards[i].number);
				qr.Bind(rsCards[i].overlap);
				qr.Bind(rsCards[i].ngcard);
				qr.Step();
			}
		}

		qr.Release(true);
	}
}

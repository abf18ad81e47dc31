/*
 * Represents one card: an attribute, a number from 0 to 12, an overlap count capped at 5 on copy
 * and resume, and combo counters used in auto battle. Attribute draws a weighted random attribute.
 * The draw can be boosted toward a skill attribute and can exclude a sealed attribute, and in auto
 * battle a fifth-attribute result is redrawn two times in three. Static helpers map a card to its
 * sprite name and compare attributes for strength and weakness.
 */
using UnityEngine;
using System;


public class CardInfo {
	//カードID
	public int id;
	//マーク
	public ATTRIBUTE attrib;
	//ランク
	public int number;
    //合成数
    public int overlap;

    //オート専用
    public int combo;
    public int addCombo;
    public int maxCombo;

    /// <summary>
    /// A new card starts with no attribute, number 0, overlap 1 and combo counters 1, 1 and 0.
    /// </summary>
    public CardInfo( int id ) {
        this.id       = id;
        this.attrib   = ATTRIBUTE.NONE;
        this.number   = 0;
        this.overlap  = 1;
        this.combo    = 1;
        this.addCombo = 1;
        this.maxCombo = 0;
    }

	public CardInfo(CardInfo ci) {
		this.id       = ci.id;
		this.attrib   = ci.attrib;
		this.number   = ci.number;
		this.overlap  = ci.overlap;
		this.combo    = ci.combo;
		this.addCombo = ci.addCombo;
		this.maxCombo = ci.maxCombo;

		// A copy never carries more than 5 overlaps.
		if(this.overlap > 5)this.overlap = 5;
	}

	public CardInfo(int id, ResumeCard rc) {
		this.id = id;
		setCard(rc);
	}

	/// <summary>
	/// Draws a random attribute that avoids the sealed one, together with a random number; the
	/// sealed attribute is not kept.
	/// </summary>
	public void setCard(ATTRIBUTE sealedAttr) {
		setCard(Attribute(sealedAttr), Number);
	}

	public void setCard(ATTRIBUTE attrib, int number) {
		this.attrib = attrib;
		this.number = number;
	}

	/// <summary>
	/// Overlap is capped at 5, and the combo counters reset as for a new card.
	/// </summary>
	public void setCard(ResumeCard rc) {
		this.attrib = rc.attrib;
		this.number = rc.number;
		this.overlap = rc.overlap;
		if(this.overlap > 5) this.overlap = 5;
        this.combo    = 1;
		this.addCombo = 1;
		this.maxCombo = 0;
	}

    public static int Number {
        get {
            // Range with ints excludes the upper bound, so this gives 0 to 12.
            return UnityEngine.Random.Range( 0, 13 );
        }
    }

	/// <summary>
	/// カードの属性乱数
	/// </summary>
	/// <param name="sealedAttr">封印属性</param>
	/// <param name="plusAttr">スキル発動属性</param>
	/// <returns></returns>
	public static ATTRIBUTE Attribute(ATTRIBUTE sealedAttr = ATTRIBUTE.NONE, ATTRIBUTE plusAttr = ATTRIBUTE.NONE, int plusRate = 0) {

		/* 2.9カード出現率変更（最終返信案）シートF33のカード出現率 */
		int[] rares = new int[6] { 2000, 2000, 2000, 2000, 2000, 0 };
		// bt is the array index of the boosted attribute; ATTRIBUTE values 1 to 5 map to indexes 0
		// to 4.
		int bt = (int)plusAttr - 1;
		int max = 0;
		int tmp = 0;

		// Weights are on a 10000 scale, so a percent becomes hundredths. With plusRate 10 (1000),
		// every weight loses 200 and the boosted one gains 1000, giving 2800 for it and 1800 for
		// each other; the total stays 10000.
		plusRate *= 100;
		for(int i = 0; i < 5; ++i) {
			rares[i] -= plusRate / 5;
			if(i == bt) rares[i] += plusRate;
			max += rares[i];
		}

		/* 封印カードの確率を0にして他の属性に上乗せする */
		if(sealedAttr != ATTRIBUTE.NONE) {
			int st = (int)sealedAttr - 1;
			// The sealed weight is split in quarters among the other four. With all weights at
			// 2000, sealing one leaves four of 2500 each.
			int add = rares[st] / 4;
			max = 0;
			for(int i = 0; i < 5; ++i) {
				if(i == st) rares[i] = 0;
				else rares[i] += add;
				max += rares[i];
			}
		}

		/* ジョーカー封印時の為に最高値をここで取っておく */
		tmp = max;

		/* ここから抽選 */
		int y = UnityEngine.Random.Range(0, max);
		// Cumulative walk over the weights. bt ends as 1..5, the ATTRIBUTE value returned.
		max = rares[0];
		bt = 1;
		do {
			if(y < max) break;
			max += rares[bt];
			++bt;
		} while(bt < 5);

		/* 最後のジョーカーはオート専用 */
		if(GameObject.Find("PanelCard").GetComponent<PanelCard>().autoBattleFlg && bt == 5) {
			/* オート専用のジョーカー出現率を3割に調整 */
			tmp -= rares[4];

			if(UnityEngine.Random.Range(0, 3) != 0) {
				y = UnityEngine.Random.Range(0, tmp);
				tmp = rares[0];
				bt = 1;
				do {
					if(y < tmp) break;
					tmp += rares[bt];
					++bt;
				} while(bt < 4);
			}
		}

		return (ATTRIBUTE)bt;
	}

	public string getCardImage() {
		return getCardImage(attrib, number);
	}

	/// <summary>
	/// Other attributes map 1 to 'a', 2 to 'b' and so on, followed by a two-digit number plus 1;
	/// attribute 2 with number 4 gives b_05-hd. ALL with number 0 is the plain joker, and any other
	/// number is the event joker.
	/// </summary>
	public static string getCardImage(ATTRIBUTE attrib, int number) {
		string img;
		if(attrib != ATTRIBUTE.ALL) {
			img = string.Format("{0}_{1:D2}-hd",	//hd
								(char)((int)attrib + 'a' - 1),
								number + 1);
		} else {
			img = number == 0 ? "joker-hd" : "joker_event-hd";	//hd
		}
		return img;
	}

	/*
	 * 属性弱点
	 */
	public static bool isAttributeWeakThanWithAttribute(ATTRIBUTE attack, ATTRIBUTE target)
    {
		// True only when target is the attribute listed for attack in weakAttribute. For example,
		// FIRE attacking ICE is weak.
		return weakAttribute(attack) == target;
	}

	//FIRE -> ICE -> EARTH -> WIND -> FIRE
    //相性強点は弱点のリバース
	public static bool isAttributeStrongThanWithAttribute(ATTRIBUTE attack, ATTRIBUTE target)
    {
		return strongAttribute(attack) == target;
	}

	/// <summary>
	/// An attribute outside the four elements maps to ALL, so the strength and weakness checks are
	/// true for it only against ALL.
	/// </summary>
	static ATTRIBUTE weakAttribute(ATTRIBUTE attrib)
    {
		switch(attrib) {
			case ATTRIBUTE.FIRE:
				return ATTRIBUTE.ICE;
			case ATTRIBUTE.ICE:
				return ATTRIBUTE.EARTH;
			case ATTRIBUTE.WIND:
				return ATTRIBUTE.FIRE;
			case ATTRIBUTE.EARTH:
				return ATTRIBUTE.WIND;
		}
		return ATTRIBUTE.ALL;
	}

	//FIRE -> ICE -> EARTH -> WIND -> FIRE
	//強点
    static ATTRIBUTE strongAttribute(ATTRIBUTE attrib)
    {
		// For example, FIRE attacking WIND counts as strong, which BattleNumber colours and
		// shakes.
		switch(attrib) {
			case ATTRIBUTE.FIRE:
				return ATTRIBUTE.WIND;
			case ATTRIBUTE.ICE:
				return ATTRIBUTE.FIRE;
			case ATTRIBUTE.WIND:
				return ATTRIBUTE.EARTH;
			case ATTRIBUTE.EARTH:
				return ATTRIBUTE.ICE;
		}
		return ATTRIBUTE.ALL;
	}
}

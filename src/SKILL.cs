/// <summary>
/// Defines the enums that classify a unit skill's effect type, range and target. DATA holds one
/// unit's skill settings for battle.
/// </summary>
public class SKILL
{
	public enum ICON
	{
		NONE,
		UP,   // バフ
		DOWN  // デバフ
	}

	public enum TYPE
	{
		NONE,
		ATTACK_DAMAGE,    // 全体・属性攻撃
		HEAL,             // 味方HP回復
		DAMAGE_UP,        // 味方ダメージアップ
		DAMAGE_CUT,       // 敵ダメージカット
		SEALED,           // 敵引きスキル禁止
		DAMAGE_REPEL,     // 反射
		EXTEND_TIME,      // 時間延長
		ALL_INTO_CARD,    // 全体攻撃
		FIXID_DAMAGE,     // 固定ダメージ
		REVERSE_JOKER,    // ジョーカー属性変化
		CARD_ATTRIB,      // カード属性変化
		CARD_PLUS,        // カード数値変更
		FORCE_COMBO,      // コンボ強制発動
		DRAIN,            // ドレイン
	}

	public enum RANGE
	{
		NONE,
		FIRE,
		ICE,
		EARTH,
		WIND,
		ONE,
		ALL,
		RANDOM
	}

	public enum TARGET
	{
		NONE,
		MYSELF,    // 自身
		ENEMY,     // 敵
		TIMER,     // タイマー
		CARD,      // 場のカード
		HAND,      // 手札
		COMBO,     // コンボ
	}

	public class DATA
	{
		public int index;
		public int skillId;
		public TYPE type;
		public TARGET effTarget;
		public RANGE effRange;
		public ATTRIBUTE effAttrib;
		public int effParam;
		public float effParamEx;
		public int maxTurn;
		public int atTurn;

		public DATA()
		{
		}

		/// <summary>
		/// The constructor also fills index and skillId, and starts atTurn at the full effect turn
		/// count.
		/// </summary>
		public DATA(Unit unit)
		{
			index = unit.id;
			skillId = unit.skillId;
			type = unit.skillType;
			maxTurn = unit.skillEffTurn;
			atTurn = unit.skillEffTurn;
			effParam = unit.skillParam;
			effParamEx = unit.skillParamEx;
			effRange = unit.skillEffRange;
			effAttrib = unit.skillAttrib;
			effTarget = unit.skillEffTarget;
		}

		/// <summary>
		/// Refreshes only the effect settings from the unit. index, skillId and atTurn keep their
		/// current values, so a running turn count is not reset.
		/// </summary>
		public void setData(Unit unit)
		{
			type = unit.skillType;
			maxTurn = unit.skillEffTurn;
			effTarget = unit.skillEffTarget;
			effRange = unit.skillEffRange;
			effAttrib = unit.skillAttrib;
			effParam = unit.skillParam;
			effParamEx = unit.skillParamEx;
		}
	}
}

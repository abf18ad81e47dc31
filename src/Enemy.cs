/*
 * Runs one battle enemy: its stats, HP gauge, shadow, target marker and seal effects, plus a
 * per-frame action state machine. Callers start an action through attack, damage, damageRepel,
 * unitSkillEffect, startSealed or dead, which all go through action() to set actionAnim,
 * actionStep and actionWait. Update then advances that action step by step, waits on
 * isAnimFinished (set by animationFinished), and closes it once the step reaches ACTION_END. Real
 * HP lives in status and is mirrored into the battle's resume data, while hpEffect holds the
 * displayed HP and a trailing bar that setHpGage drains. Finished attacks and knockbacks hand the
 * turn back through battle.nextEnemyAttack, and deaths end in deadFinished, which pays out coins
 * and exp or switches to a drop box. The intro step reads monster, so setStatus must have run
 * before the first Update after Start.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 敵
/// </summary>
public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Sentinel step value. Update treats a step equal to it as the finish phase, while multi-step
    /// actions count up from 0 through nextAction, so this only needs to stay out of reach of those
    /// increments.
    /// </summary>
    private const int ACTION_END = 99;

    // アニメーションパターン
    private enum eANIM
    {
        /// <summary>
        /// Order matters: setAnimation indexes animList by (int)anim. ATTACK + 1 must be
        /// ATTACK_END, LOOP1 + anim_type picks the idle loop, and BOX matches the hard-coded
        /// animList[7].
        /// </summary>
        INTRO,
        ATTACK,
        ATTACK_END,
        DAMAGE,
        DEAD,
        BOSS_DEAD,
        SKILL_STOP,
        BOX,
        LOOP1,
        LOOP2,
        LOOP3,
        LOOP4,
        LOOP5,
        SKILL_ATTACK
    }

    // エフェクトパターン
    private enum eEFCT
    {
        /// <summary>
        /// setEffect indexes effectList by (int)effect. The four DAMAGE_ entries are picked as
        /// DAMAGE_FIRE + attribute - 1. TARGET (5) and the three SEALD_ entries (6 + idx) are also
        /// indexed directly by dispTarget and unitSkillSealed.
        /// </summary>
        DAMAGE_FIRE,
        DAMAGE_WATER,
        DAMAGE_EARTH,
        DAMAGE_WIND,
        COIN,
        TARGET,
        SEALD_INTRO,
        SEALD_ATTACK,
        SEALD_OUTRO
    }

    //---------------------------------
    // inspectorで設定する値
    //---------------------------------
    [SerializeField] private GameObject[] animList = null;
    /// <summary>
    /// Must follow the eEFCT order, just as animList must follow the eANIM order.
    /// </summary>
    [SerializeField] private GameObject[] effectList = null;
    /// <summary>
    /// initGage picks the entry through gageIndex: 0 for monster size 1 or 2, 1 for any other size.
    /// </summary>
    [SerializeField] private GameObject[] prefabGage = null;
    /// <summary>
    /// Instantiated under the sibling "../Shadow" object in setPosition, then resized according to
    /// monster.size.
    /// </summary>
    [SerializeField] private GameObject prefabShadow = null;

    //---------------------------------
    // プログラムで使用する値
    //---------------------------------
    private GameObject shadowObject;
    /// <summary>
    /// Created in initGage and destroyed in deadFinished or OnDestroy.
    /// </summary>
    private GameObject gageObject;
    /// <summary>
    /// Also sets the gauge width in getHpScale: 50 units for index 0 and 150 for index 1.
    /// </summary>
    private int gageIndex;

    private Battle battle;              // バトル画面
    private BattleEffect batefct;       // バトルエフェクト
    private BattleNumber batnums;       // ダメージ表示
    private PanelCard panCard;          // カード
    private PanelGage panGage;          // ゲージ

    /// <summary>
    /// Also used as the second index into tblFormation (0 to 3), as the key into the resume enemyHp
    /// array, and for panel depth. Id 0 additionally caches prefabs and fades in the shared shadow
    /// and gauge panels.
    /// </summary>
    public int id;                      // バトルメンバー中のインデックス設定値
    public m_monster monster;           // モンスターテーブルのデータ
    /// <summary>
    /// Set by damageRepel. When the DAMAGE action finishes with this set, Update starts the HP
    /// drain and passes the turn to battle.nextEnemyAttack.
    /// </summary>
    public bool repelFlg;               // ノックバック中フラグ
    public bool sealedFlg;              // 封印状態
    public bool lockFlg;                // 敵ロックフラグ
    public bool targetFlg;              // ターゲットフラグ・表示用

    /// <summary>
    /// A null value means no box drop. getBoxEffect clears it once the box has been collected.
    /// </summary>
    private BattleMember.DropItem dropItem; // ドロップアイテム
    public bool damageRepelFlg;            // ダメージノックバックフラグ

    //---------------------------------
    // アクション
    //---------------------------------
    private int damageNumber;           // ダメージ表示:総ダメージ量
    private ATTRIBUTE damageAttrib;        // ダメージ表示:属性タイプ
    private bool damageKillerFlg;       // ダメージ表示:敵殺しフラグ

    /// <summary>
    /// True while Update is driving an action; isActionFinished requires it to be false.
    /// </summary>
    private bool actionFlag;            // アクションフラグ
    private int actionStep;             // アクションステップ
    private float actionWait;           // アクションウェイト
    /// <summary>
    /// Keeps its value after the action ends, so LateUpdate can still tell whether the enemy is
    /// showing the BOX.
    /// </summary>
    private eANIM actionAnim;           // アクションアニメーション
    private eSKILL actionSkill;         // アクションスキル：敵ユニットエフェクト
    /// <summary>
    /// Second-stage effect id of a two-stage skill effect, or -1 when none is pending. Update plays
    /// it once the first effect object has gone.
    /// </summary>
    private int nextSkillId = -1;       // アクションスキル・複数工程：次のエフェクトID

    /// <summary>
    /// Cleared by setAnimation and set by animationFinished. Many action steps wait on it before
    /// moving on.
    /// </summary>
    public bool isAnimFinished;         // アニメーション終了フラグ

    private CharStatus status;          // 現在のステータス
    private CharStatus maxStatus;       // ステータスの最大値
    /// <summary>
    /// [0] is the displayed HP, which damage() lowers at once. [1] is the trailing bar, which
    /// setHpGage lowers toward [0] by hpDelta each frame.
    /// </summary>
    private float[] hpEffect = new float[2];    // HP演出用临时值
    private float hpDelta = 0f;         // HP演出用増分値

    /// <summary>
    /// Set by callers before attack(). Each hit passes this same value to battle.unitDamage, and
    /// the value is reset to 0 when the attack ends.
    /// </summary>
    public float attackDamage = 0f;     // 攻撃ダメージ
    /// <summary>
    /// Hit count for one attack. The ATTACK action repeats while --attackCount &gt; 0, so 3 gives
    /// three hits, and 0 or 1 gives one.
    /// </summary>
    public int attackCount = 0;         // 攻撃回数
    /// <summary>
    /// Consumed by damageSkill, which zeroes it so the skill damage lands once.
    /// </summary>
    public float unitSkillDamage = 0f;  // ユニットスキルダメージ
    public eSKILL unitSkillType = eSKILL.NONE; // ユニットスキルタイプ
    public ATTRIBUTE unitSkillAttrib;      // ユニットスキル属性タイプ

    //---------------------------------
    // 敵スキル
    //---------------------------------
    public int mSkillTurn = -1;         // スキル発動カウンタ
    public MSKILL.DATA mSkillData;      // スキルタイプ
    /// <summary>
    /// Set to 1 while monsterSkill runs and to 0 when it ends. The attribute-seal callback sets it
    /// to 2 to end the wait loop. isActionFinished and the SKILL_ATTACK step both wait for 0.
    /// </summary>
    public int mSkillStep;              // スキル発動ステップ

    /// <summary>
    /// Set by skill 6 and reset to 0 at the start of every monsterSkill. damage() uses it only to
    /// decide whether to show the cut effect.
    /// </summary>
    public int mSkillDmgCut;            // ダメージカット量

    //---------------------------------
    // 陣形テーブル
    //---------------------------------
    private int[,,] tblFormation = new int[,,]
    {
        // No.0 1体
        { {   0,  10 }, {  50, -30 }, { -50,  30 }, { -38, -30 } },

        // No.1 2体
        { {  39,  10 }, { -38,  10 }, { -50,  30 }, { -38, -30 } },

        // No.2 3体(上が2)
        { {  38,  10 }, { -38,  50 }, { -38,  10 }, { -38, -30 } },

        // No.3 3体(下が2)
        { {   0,  55 }, {   0,  15 }, { -50,  30 }, { -38, -30 } },

        // No.4 4体(下が1)
        { {  38,  55 }, {  38,  15 }, { -38,  35 }, { -38, -30 } },

        // No.5 4体(上が3)
        { {  38,  55 }, {  38,  15 }, { -38,  55 }, { -40,  15 } },
    };

    /// <summary>
    /// モンスターID
    /// </summary>
    public int enemyId
    {
        get
        {
            // Copied from monster.id in setStatus. Keys battle.enemyAtlas and the sprite-name
            // lookup in setAnimation.
            return this.status.mId;
        }
    }

    /// <summary>
    /// 敵属性値
    /// </summary>
    public ATTRIBUTE attrib
    {
        get
        {
            // Casts the master nature_type to ATTRIBUTE. The result drives the gauge colour, the
            // seal tint, the attribute icon and damage sounds.
            return (ATTRIBUTE)this.monster.nature_type;
        }
    }

    /// <summary>
    /// ゴールド獲得数
    /// </summary>
    public int money
    {
        get
        {
            return this.monster.money;
        }
    }

    /// <summary>
    /// 経験値獲得数
    /// </summary>
    public int exp
    {
        get
        {
            return this.monster.exp;
        }
    }

    /// <summary>
    /// 敵ドロップ箱フラグ
    /// </summary>
    public bool boxDropFlg
    {
        get
        {
            return (this.dropItem != null);
        }
    }

    /// <summary>
    /// 次のステップへ移行
    /// </summary>
    private void nextAction()
    {
        this.actionStep++;
    }

    private void endAction()
    {
        this.actionStep = ACTION_END;
    }

    /// <summary>
    /// アクション終了フラグ
    /// </summary>
    public bool isActionFinished
    {
        get
        {
            // An enemy counts as done only when both the frame-driven action and any monsterSkill
            // coroutine are idle.
            return (!this.actionFlag && this.mSkillStep == 0);
        }
    }

    /// <summary>
	/// スキル終了フラグ
	/// </summary>
    public bool isSkillFinished
    {
        get
        {
            // Update resets actionSkill to NONE only after the last stage's effect object has
            // gone, so this stays false through both stages.
            return (this.actionSkill == eSKILL.NONE);
        }
    }

    /// <summary>
    /// スキルエフェクト終了フラグ
    /// </summary>
    private bool endSkillEffect
    {
        get
        {
            // Skill effects are created as a child named "Skill" under "Effect". This reports true
            // once no such child exists.
            return (this.transform.Find("Effect/Skill") == null);
        }
    }

    /// <summary>
    /// 生存フラグ
    /// </summary>
    public bool isAlive
    {
        get
        {
            // Checks the real HP, not the displayed hpAtEffect.
            return (this.hpAtStatus > 0);
        }
    }

    //---------------------------------
    // 戦闘中ステータス
    //---------------------------------

    /// <summary>
    /// モンスターID
    /// </summary>
    public int mIdAtStatus
    {
        get
        {
            return this.status.mId;
        }
    }

    /// <summary>
    /// HP
    /// </summary>
    public float hpAtEffect
    {
        get
        {
            return this.hpEffect[0];
        }
        set
        {
            this.hpEffect[0] = value;
        }
    }
    /// <summary>
    /// Real HP held in status. hpAtEffect, by contrast, drives the gauge and the death check in
    /// Update.
    /// </summary>
    public float hpAtStatus
    {
        get
        {
            return this.status.hp;
        }
        set
        {
            this.status.hp = value;
        }
    }

    /// <summary>
    /// 攻撃値
    /// </summary>
    public float atkAtStatus
    {
        get
        {
            return this.status.atk;
        }
        set
        {
            this.status.atk = value;
        }
    }

    /// <summary>
    /// 防御値
    /// </summary>
    public float defAtStatus
    {
        get
        {
            return this.status.def;
        }
        set
        {
            this.status.def = value;
        }
    }

    /// <summary>
    /// HP(最大値)
    /// </summary>
    public float hpAtMaxStatus
    {
        get
        {
            return this.maxStatus.hp;
        }
        set
        {
            this.maxStatus.hp = value;
        }
    }

    /// <summary>
    /// 攻撃値(最大値)
    /// </summary>
    public float atkAtMaxStatus
    {
        get
        {
            return this.maxStatus.atk;
        }
        set
        {
            this.maxStatus.atk = value;
        }
    }

    /// <summary>
    /// 防御値(最大値)
    /// </summary>
    public float defAtMaxStatus
    {
        get
        {
            return this.maxStatus.def;
        }
        set
        {
            this.maxStatus.def = value;
        }
    }

    /// <summary>
    /// ダメージによるHP設定
    /// </summary>
    /// <param name="damage">ダメージ</param>
    public void setHpByDamage(float damage)
    {
        // Clamps to the range [0, max], so negative damage heals but stops at max. The quest total
        // adds the actual change: hp 30 with damage 50 ends at 0 and adds 30.
        float oldHp = this.hpAtStatus;
        this.hpAtStatus -= damage;
        if (0 > this.hpAtStatus)
            this.hpAtStatus = 0;
        else if (this.hpAtStatus > this.hpAtMaxStatus)
            this.hpAtStatus = this.hpAtMaxStatus;

        // クエストでのトータルダメージ
        battle.damageToEnemy += oldHp - this.hpAtStatus;
        // 中断セーブ
        battle.tmResume.enemyHp[this.id] = this.hpAtStatus;
    }

    /// <summary>
    /// 現在のHPをパラメータ設定
    /// </summary>
    /// <param name="hp">現在のHP</param>
    public void setHp(int hp)
    {
        // Sets real HP, displayed HP, trailing bar and resume value together, so the gauge jumps
        // with no drain.
        battle.tmResume.enemyHp[this.id] = this.hpAtStatus = this.hpEffect[0] = this.hpEffect[1] = (float)hp;
    }

    /// <summary>
    /// Unlike setHpByDamage, this neither clamps to max nor adds to battle.damageToEnemy.
    /// </summary>
    public void setDamage(int damage)
    {
        this.hpAtStatus -= (float)damage;
        if (this.hpAtStatus < 0)
            this.hpAtStatus = 0.0f;

        // 中断セーブ
        battle.tmResume.enemyHp[this.id] = this.hpAtStatus;
    }


    /// <summary>
    /// Awake
    /// </summary>
    protected void Awake()
    {
        // The scene must contain these named objects when the enemy is instantiated; otherwise
        // GetComponent is called on null.
        this.battle = GameObject.Find("PanelBattle").GetComponent<Battle>();
        this.batefct = GameObject.Find("BattleEffect").GetComponent<BattleEffect>();
        this.batnums = GameObject.Find("BattleNumber").GetComponent<BattleNumber>();
        this.panCard = GameObject.Find("PanelCard").GetComponent<PanelCard>();
        this.panGage = GameObject.Find("PanelGage").GetComponent<PanelGage>();

        // ステータス初期化
        this.status = new CharStatus();

        // A placeholder copy until setStatus clones the real master values.
        this.maxStatus = this.status.Clone();

        this.actionSkill = eSKILL.NONE;
        this.mSkillTurn = -1;
    }

    /// <summary>
    /// Start
    /// </summary>
    protected void Start()
    {
        // プレハブキャッシング
        if (this.id == 0)
        {
            // Only the enemy with id 0 caches, so the shared prefab lists are cached once per
            // enemy group.
            this.prefabCache();
        }
        
        // 登場アニメーション
        this.action(eANIM.INTRO);
    }

    /// <summary>
    /// ステータスワークを設定
    /// </summary>
    /// <param name="uid">メンバーID</param>
    /// <param name="mm">モンスターmaster</param>
    /// <param name="drop">ドロップ品</param>
    public void setStatus(int uid, m_monster mm, BattleMember.DropItem drop)
    {
        this.id = uid;
        this.monster = mm;
        this.dropItem = drop;
        this.status.mId = this.monster.id;
        this.status.hp = this.monster.hp;
        this.status.atk = this.monster.atk;
        this.status.def = this.monster.def;
        // Cloned before the raid override, so max HP stays the master hp while current HP may come
        // from qbBossHp.
        this.maxStatus = this.status.Clone();

        // レイドボス
        if (this.battle.isRaidDungeon)
        {
            this.status.hp = this.battle.qbBossHp;
        }

        // HPのチェック
        float hp = ((this.battle.tmResume.isResumeEnemy) ? this.battle.tmResume.enemyHp[this.id] : this.status.hp);
        // On resume the saved per-id HP wins. An enemy already at 0 destroys itself, and OnDestroy
        // then removes its gauge and shadow.
        if (hp <= 0)
        {
            // 倒されていたら表示を削除
            GameObject.Destroy(this.gameObject);
        }
        else
        {
            // The cast truncates: a saved 12.7 becomes 12.
            this.setHp((int)hp);
            this.repelFlg = false;
            this.lockFlg = false;
        }
        Debug.Log("AnimType:" + mm.anim_type);
    }

    /// <summary>
    /// プレハブキャッシュ
    /// </summary>
    private void prefabCache()
    {
        // Caches every prefab the enemy may spawn, both animations and effects.
        Utility.CachePrefab(this.animList);
        Utility.CachePrefab(this.effectList);
    }

    /// <summary>
    /// Update
    /// </summary>
    protected void Update()
    {
        //---------------------------------
        // アクション
        //---------------------------------
        if (this.actionFlag)
        {
            // Counts the delay down by frame time. A 0.05 s wait at about 0.016 s per frame skips
            // roughly three frames before the step logic runs.
            if (this.actionWait > 0)
            {
                if ((this.actionWait -= Time.deltaTime) > 0)
                {
                    return;
                }
                this.actionWait = 0;
            }

            // Finish phase: nothing happens until the last animation reports completion.
            if (this.actionStep == ACTION_END)
            {
                // アクション終了フェーズ
                if (this.isAnimFinished)
                {
                    // A DAMAGE that leaves the displayed HP at 0 chains straight into dead(),
                    // which starts a new action, so actionFlag stays true.
                    if (this.actionAnim == eANIM.DAMAGE && this.hpAtEffect == 0)
                    {
                        this.dead();
                    }
                    else
                    {
                        // 終了処理
                        this.actionFlag = false;
                        if (this.actionAnim == eANIM.DEAD || this.actionAnim == eANIM.BOSS_DEAD)
                        {
                            // For a box drop, deadFinished starts a BOX action, which later ends
                            // through this same phase without any turn handoff.
                            this.deadFinished();
                        }
                        else if (this.actionAnim != eANIM.BOX)
                        {
                            if (this.actionAnim == eANIM.SKILL_STOP || this.actionAnim == eANIM.ATTACK || this.actionAnim == eANIM.SKILL_ATTACK)
                            {
                                // Attacks and seal stops end the enemy's turn, so the battle moves
                                // on to the next enemy.
                                battle.nextEnemyAttack();
                            }
                            else if (this.actionAnim == eANIM.DAMAGE && this.repelFlg)
                            {
                                // The knockback consumes its flag, starts the bar drain and then
                                // passes the turn.
                                this.repelFlg = false;
                                this.startHpEffect();
                                battle.nextEnemyAttack();
                            }

                            // 待機アニメーションへ変更
                            if (!this.sealedFlg)
                            {
                                // anim_type offsets from LOOP1, so values 0 to 4 pick LOOP1 to
                                // LOOP5. A sealed enemy keeps its current animation instead of
                                // idling.
                                this.setAnimation(eANIM.LOOP1 + this.monster.anim_type);
                            }
                        }
                    }
                }
            }
            else
            {
                switch (this.actionAnim)
                {
                    //---------------------------------
                    // 登場
                    //---------------------------------
                    case eANIM.INTRO:
                        // The intro plays its animation, places the enemy, builds the gauge and
                        // ends, all in one frame. Position and gauge need monster and
                        // battle.monsterLayout.
                        this.setAnimation(this.actionAnim);
                        this.setPosition();
                        this.initGage();
                        this.endAction();
                        break;

                    //---------------------------------
                    // 攻撃
                    //---------------------------------
                    case eANIM.ATTACK:
                        // Step 0 starts the wind-up, step 1 applies the hit when it finishes, and
                        // step 2 waits for ATTACK_END before looping or ending.
                        switch (this.actionStep)
                        {
                            case 0:
                                this.setAnimation(this.actionAnim);
                                // Monster skill id 3 adds its own sound to every hit, including
                                // repeated hits.
                                if (this.mSkillData != null && this.mSkillData.skillId == 3)
                                {
                                    SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_BOSSSKILL_RENZOKU);
                                }
                                this.nextAction();
                                break;
                            case 1:
                                if (this.isAnimFinished)
                                {
                                    // ATTACK + 1 is ATTACK_END. The battle is told of the attack,
                                    // and the damage is applied at the moment the wind-up
                                    // finishes.
                                    this.setAnimation(this.actionAnim + 1);
                                    this.battle.attackEnemy(this);
                                    this.battle.unitDamage(this.attackDamage);
                                    this.nextAction();
                                    // A short pause before checking the end animation.
                                    this.actionWait = 0.02f;
                                }
                                break;
                            case 2:
                                if (this.isAnimFinished)
                                {
                                    //---------------------------------
                                    // 多段
                                    //---------------------------------
                                    if (--this.attackCount > 0)
                                    {
                                        // Restarts at step 0 for the next hit. With attackCount 2,
                                        // the first pass leaves 1 and loops; the second leaves 0
                                        // and ends.
                                        this.actionStep = 0;
                                    }
                                    else
                                    {
                                        this.attackDamage = 0;
                                        this.attackCount = 0;
                                        this.endAction();
                                    }
                                    this.actionWait = 0.02f;
                                }
                                break;
                        }
                        break;

                    //---------------------------------
                    // モンスタースキル
                    //---------------------------------
                    case eANIM.SKILL_ATTACK:
                        switch (this.actionStep)
                        {
                            case 0:
                                // Runs the skill coroutine first, then step 1 waits for mSkillStep
                                // to return to 0 and replaces this action with a normal ATTACK.
                                StartCoroutine(this.monsterSkill(false));
                                this.nextAction();
                                break;
                            case 1:
                                if (this.mSkillStep == 0)
                                {
                                    this.action(eANIM.ATTACK);
                                }
                                break;
                        }
                        break;

                    //---------------------------------
                    // ダメージ
                    //---------------------------------
                    case eANIM.DAMAGE:
                        this.setAnimation(this.actionAnim);
                        // Attribute 0 shows no element effect. Any other value picks DAMAGE_FIRE +
                        // attribute - 1.
                        if (this.damageAttrib != 0)
                        {
                            this.setEffect((eEFCT.DAMAGE_FIRE + (int)this.damageAttrib - 1), Dungeon.Layers.EFFECT);
                        }
                        // Shows the values stored by damage() or damageSkill(), which ran before
                        // this frame.
                        this.batnums.setEnemyNumber(this.damageAttrib, this, this.damageNumber, this.damageKillerFlg);
                        this.battle.playAttackSE(this.damageAttrib, this.attrib, false, this.damageKillerFlg);
                        this.endAction();
                        break;

                    // SKILL_STOP, DEAD, BOSS_DEAD, BOX and the loops just play their animation and
                    // wait in the finish phase.
                    default:
                        this.setAnimation(this.actionAnim);
                        this.endAction();
                        break;
                }
            }
        }

        //---------------------------------
        // スキル
        //---------------------------------
        if (actionSkill != eSKILL.NONE && endSkillEffect)
        {
            // With no second stage pending, the skill ends here. Otherwise the second effect plays
            // and its damage is applied now.
            if (this.nextSkillId < 0)
            {
                this.actionSkill = eSKILL.NONE;
            }
            else
            {
                this.setSkillEffect(this.nextSkillId);
                this.nextSkillId = -1;
                this.damageSkill();

                // ジャストスキル時の効果音再生
                if (actionSkill == eSKILL.NOTYPE2)
                {
                    // ジャストスキルエフェクト再生時
                    SoundManager.Instance.PlaySE(SE_NUM.SE_SKILL_SLASH);
                }
                else if (actionSkill == eSKILL.NOTYPE3)
                {
                    // 3ヒットスキルのエフェクト再生時
                    SoundManager.Instance.PlaySE(SE_NUM.SE_COMBO_VIEW);
                    SoundManager.Instance.PlaySE(SE_NUM.SE_SKILL_SLASH);
                }
            }
        }

        // These run every frame, even when no action is active.
        this.setHpGage();
        this.dispTarget();

        // Keeps any seal effect aligned with the enemy sprite as it moves.
        this.setSealedPosition(Utility.Find(this.gameObject, "Sealed"));
    }

    /// <summary>
    /// LateUpdate
    /// </summary>
    protected void LateUpdate()
    {
        if (shadowObject != null)
        {
            Transform trans = this.transform.Find("Enemy");
            if (trans != null)
            {
                Vector3 pos = trans.localPosition;
                // The shadow sits 16 under a box. For monsters it sits at size² × 3: size 1 gives
                // 3, size 2 gives 12 and size 3 gives 27.
                pos.y = (this.actionAnim == eANIM.BOX ? 16 : (this.monster.size * this.monster.size) * 3);
                shadowObject.transform.localPosition = this.transform.localPosition + pos;
            }
        }
    }

    /// <summary>
    /// OnDestroy
    /// </summary>
    protected void OnDestroy()
    {
        // Cleans up objects parented outside this enemy, which would otherwise outlive it.
        if (this.gageObject != null)
        {
            GameObject.Destroy(gageObject);
        }

        if (this.shadowObject != null)
        {
            GameObject.Destroy(this.shadowObject);
        }
    }

    /// <summary>
    /// ロックオン
    /// </summary>
    protected void OnClick()
    {
        // A click on the enemy asks the battle to lock onto this id.
        battle.enemyLocked(this.id);
    }

    /// <summary>
    /// アニメーションフラグ
    /// </summary>
    public void animationFinished()
    {
        this.isAnimFinished = true;
    }

    //---------------------------------
    // 敵の行動
    //---------------------------------

    /// <summary>
    /// 攻撃
    /// </summary>
    public void attack()
    {
        // A skill id of 0, or no skill data, means a plain attack. Any other id runs SKILL_ATTACK,
        // which ends in ATTACK.
        if (mSkillData == null || mSkillData.skillId == 0)
            this.action(eANIM.ATTACK);
        else
            this.action(eANIM.SKILL_ATTACK);
    }

    /// <summary>
    /// ダメージノックバック
    /// </summary>
    /// <param name="damage">ダメージ数</param>
    public void damageRepel(float damage)
    {
        this.repelFlg = true;
        // Reuses damage() with the enemy's own attribute and no killer flag.
        this.damage(damage, this.attrib, false);
    }

    /// <summary>
    /// ダメージ
    /// </summary>
    /// <param name="damage">ダメージ数</param>
    /// <param name="unitAttrib">属性：eSKILL.NONEでスキル</param>
    /// <param name="killerFlg">モンスター倒すフラグ</param>
    public void damage(float damage, ATTRIBUTE unitAttrib, bool killerFlg)
    {
        // If the displayed HP is already 0, it drops the knockback flag and starts no action.
        if (this.hpAtEffect <= 0f)
        {
            this.repelFlg = false;
            return;
        }

        float hp;
        // Only the displayed HP changes here. Displayed 40 with damage 55 gives -15, which is
        // clamped to 0, so the DAMAGE finish then calls dead().
        this.hpAtEffect = hp = hpAtEffect - damage;
        if (hp < 0)
        {
            this.hpAtEffect = 0;
        }

        // ダメージカットエフェクト
        if (this.mSkillDmgCut > 0)
        {
            // Shows the cut effect only; no reduction happens in this method.
            this.batefct.setDamageCutEffect();
            SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_DAMAGE_CUT);
        }

        // The DAMAGE step runs at least 0.05 s later, so the fields set below are ready when it
        // reads them.
        this.action(eANIM.DAMAGE, 0.05f);
        // Floors the number for display: 12.9 is shown as 12.
        this.damageNumber = Mathf.FloorToInt(damage);
        this.damageAttrib = unitAttrib;
        this.damageKillerFlg = killerFlg;
    }

    /// <summary>
    /// ユニットスキルダメージ
    /// </summary>
    private void damageSkill()
    {
        // Skips when there is no pending skill damage or the displayed HP is already 0.
        if (this.unitSkillDamage <= 0f)
        {
            return;
        }

        if (this.hpAtEffect <= 0f)
        {
            return;
        }

        float hp;
        this.hpAtEffect = hp = hpAtEffect - unitSkillDamage;
        if (hp < 0)
        {
            this.hpAtEffect = 0;
        }

        // Starts with no delay. The killer flag is the one stored by unitSkillEffect.
        this.action(eANIM.DAMAGE);
        this.damageNumber = Mathf.FloorToInt(unitSkillDamage);
        this.damageAttrib = unitSkillAttrib;
        // Zeroed so the same skill damage is never applied twice.
        this.unitSkillDamage = 0;
    }

    /// <summary>
    /// 撃破
    /// </summary>
    public void dead()
    {
        // Starts the trailing bar drain so the gauge visibly empties during the death animation.
        this.startHpEffect();
        // Sizes 1 and 2 use the normal death. Larger monsters get the boss death, a sound and a
        // longer shadow fade.
        if (this.monster.size <= 2)
        {
            this.action(eANIM.DEAD);
        }
        else
        {
            this.action(eANIM.BOSS_DEAD);
            SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_BOSS_GEKIHA, 0.8f);
            Utility.SetTweenTime<TweenAlpha>(this.shadowObject, 0.4f, 0.7f);
        }
        Utility.StartTween<TweenAlpha>(this.shadowObject);

        // 統一演出でHPが0になった時のエフェクト解除処理
        this.unitSkillSealed(-1);

        // ロックオン判定のオフ
        if (this.lockFlg)
        {
            // Releases the lock and closes the arrow skill window, because a dead enemy can't stay
            // targeted.
            this.lockFlg = false;
            this.battle.setArrowSkillWindow(false, ATTRIBUTE.NONE);
        }
        // Turns the collider off so the dead enemy no longer receives clicks.
        this.transform.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// 撃破(終了)
    /// </summary>
    private void deadFinished()
    {
        // HPゲージ削除
        GameObject.Destroy(gageObject);

        // Without a drop the shadow goes away with the enemy. With a drop, the shadow is kept and
        // reshaped to sit under the box.
        if (!this.boxDropFlg)
        {
            // 影削除
            GameObject.Destroy(this.shadowObject);
        }
        else
        {
            // 箱アニメーションへ変更
            this.action(eANIM.BOX);
            // Stops the death fade and turns the shadow into a fixed 112×32 opaque black sprite.
            Utility.StopTween<TweenAlpha>(this.shadowObject);
            UISprite sp = Utility.GetObject<UISprite>(this.shadowObject);
            sp.width = 112;
            sp.height = 32;
            sp.color = new Color32(0, 0, 0, 255);
        }

        // Shows the coin effect on the battle layer, then adds this monster's money and exp to the
        // resume totals.
        this.setEffect(eEFCT.COIN, Dungeon.Layers.BATTLE);
        this.battle.tmResume.getCoinNum += this.money;
        this.battle.tmResume.getExpNum += this.exp;
        this.battle.tmResume.setChangeNum = true;
    }

    /// <summary>
    /// 行動開始
    /// </summary>
    /// <param name="anim">アニメーション</param>
    /// <param name="wait">ウェイト</param>
    private void action(eANIM anim, float wait = 0)
    {
        // Resets the step and wait, so a new call replaces any action still running, partway or
        // not.
        this.actionFlag = true;
        this.actionAnim = anim;
        this.actionStep = 0;
        this.actionWait = wait;
    }

    /// <summary>
    /// ユニットスキルエフェクト
    /// </summary>
    /// <param name="killerFlg">モンスター倒すフラグ</param>
    public void unitSkillEffect(bool killerFlg = false)
    {
        // Consumes the stored skill type so it plays once.
        this.unitSkillEffect(this.unitSkillType, killerFlg);
        this.unitSkillType = eSKILL.NONE;
    }

    /// <summary>
    /// ユニットスキルエフェクト(指定)
    /// </summary>
    /// <param name="skill">スキルタイプ</param>
    /// <param name="killerFlg">モンスター倒すフラグ</param>
    public void unitSkillEffect(eSKILL skill, bool killerFlg = false)
    {
        // idx[0] is the first-stage effect and idx[1] the second stage, which is negative when
        // there is none.
        int[] idx = this.batefct.getSkillEffectIndex(skill);    // スキルエフェクトIDを取得

        this.actionSkill = skill;            // エフェクト待ちフラグを設定
        this.nextSkillId = idx[1];           // 次のエフェクトIDを設定

        // エフェクト作成
        this.setSkillEffect(idx[0]);

        // ジャストスキル時の効果音再生
        if (actionSkill == eSKILL.NOTYPE2)
        {
            // ジャストスキルエフェクト再生時
            SoundManager.Instance.PlaySE(SE_NUM.SE_SKILL_SLASH, 0.4f);
        }
        else if (actionSkill == eSKILL.NOTYPE3)
        {
            // 3ヒットスキルのエフェクト再生時
            SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_COMBO_NUM_TO_SKILL_ICON);
            SoundManager.Instance.PlaySE(SE_NUM.SE_COMBO_VIEW, 1.0f);
            SoundManager.Instance.PlaySE(SE_NUM.SE_SKILL_SLASH, 1.0f);
        }

        this.damageKillerFlg = killerFlg;
        // A single-stage skill deals its damage now. A two-stage skill waits until Update plays
        // the second effect.
        if (idx[1] < 0)
        {
            this.damageSkill();
        }
    }

    // 封印開始
    public void startSealed()
    {
        // まずエフェクトを解除して封印へ移行
        this.unitSkillSealed(0);
        // Clears any running seal effect with the intro variant, then plays the stop animation,
        // which passes the turn when it finishes.
        this.action(eANIM.SKILL_STOP);
    }

    // 封印効果
    public void sealedEffect()
    {
        this.action(eANIM.SKILL_STOP);
        // Plays the stop animation and swaps the seal visual to the attack variant (effect 6 + 1).
        this.unitSkillSealed(1);
    }

    // 封印終了
    public void sealedFinished()
    {
        // Clears the seal state and returns at once to the idle loop, without going through an
        // action.
        this.sealedFlg = false;
        this.setAnimation(eANIM.LOOP1 + this.monster.anim_type);
    }

    /// <summary>
    /// モンスタースキル
    /// </summary>
    /// <param name="init">バトルの登場演出などか</param>
    public IEnumerator monsterSkill(bool init)
    {
        // mSkillStep = 1 keeps isActionFinished false until the coroutine reaches its end.
        mSkillStep = 1;
        mSkillDmgCut = 0;

        // 演出中ならスキルできるまでちょっと待つ
        if (!init)
        {
            // Outside the intro, it shows the skill name and the skill animation with short pauses
            // before the effect.
            SoundManager.Instance.PlaySE(SE_NUM.SE_CUTIN_START);
            setMonsterSkillName(true);
            yield return new WaitForSeconds(0.15f);
            setAnimation(eANIM.SKILL_ATTACK);
            yield return new WaitForSeconds(0.6f);
        }

        // Ids without a case, including 3, do nothing here. Skill 3 shows only through the attack
        // sound.
        switch (this.mSkillData.skillId)
        {
            case 1: // スキル未使用化
            case 2: // たった2回使用化
                panCard.startSealedCardId(this.mSkillData);
                break;

            case 4:// ゲージ短縮
                panGage.addSkillTimer(-this.mSkillData.minusTimer);
                SoundManager.Instance.PlaySE(SE_NUM.SE_GACHA_CIRCLE);
                break;

            case 5: // 属性別封印
                // Waits frame by frame until the card panel's callback moves mSkillStep off 1.
                StartCoroutine(panCard.startSealedCardAttrib(this.mSkillData.sealedAttrib, () =>
                {
                    this.mSkillStep = 2;
                }));
                while (this.mSkillStep == 1)
                {
                    yield return null;
                }
                break;

            case 6: // だめーじかっと
                // Stores the cut amount for other code to read. damage() shows the cut effect
                // while it is positive.
                mSkillDmgCut = this.mSkillData.damageCut;
                this.batefct.setDamageCutEffect();
                SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_BOSSSKILL_SHIELD);
                yield return new WaitForSeconds(0.3f);
                break;
        }

        if (!init)
        {
            yield return new WaitForSeconds(0.45f);
            setMonsterSkillName(false);
        }

        // Marks the skill done, which lets SKILL_ATTACK proceed to ATTACK.
        this.mSkillStep = 0;
    }

    /// <summary>
    /// チビキャラに表示してるモンスタースキル名を表示
    /// </summary>
    private void setMonsterSkillName(bool enabled)
    {
        // The label text is set when hiding as well as when showing. Tweens start only when
        // showing.
        GameObject gobj = Utility.Find(gameObject, "mSkill/Label");
        if (gobj != null)
        {
            UILabel label = gobj.GetComponent<UILabel>();
            label.enabled = enabled;
            label.text = this.mSkillData.skillName;

            if (enabled)
            {
                Utility.StartTween<TweenPosition>(gobj);
                Utility.StartTween<TweenAlpha>(gobj);
            }
        }
    }

    /// <summary>
    /// 敵ドロップリセット
    /// </summary>
    public void getBoxEffect()
    {
        // Clearing the drop makes boxDropFlg false, then the enemy shrinks, fades and flies toward
        // the box sprite.
        this.dropItem = null;

        //--------
        // 敵削除
        //--------
        if (shadowObject != null)
        {
            GameObject.Destroy(shadowObject);
        }

        GameObject gobj = Utility.Find(transform.root, "PanelMain/AnchorTop");
        // The target is the box sprite's position inside AnchorTop, shifted by a fixed offset.
        Vector3 endPos = gobj.transform.localPosition + gobj.transform.Find("Panel/SpriteBox").localPosition - new Vector3(152, 90);
        Utility.SetTweenScale(gameObject, "Enemy", 0.3f, new Vector3(0.2f, 0.2f, 0.2f));
        Utility.SetTweenAlpha(gameObject, "Enemy", 0.3f, 0);
        // The box is counted only when the position tween completes.
        Utility.SetTweenPosition(gameObject, 0.25f, endPos, delegate()
        {
            this.battle.tmResume.getBoxNum++;
            this.battle.tmResume.setChangeNum = true;
        });
    }

    /// <summary>
    /// 表示位置設定
    /// </summary>
    private void setPosition()
    {
        // monsterLayout is 1-based, while the table rows are 0-based.
        int ly = (battle.monsterLayout - 1);
        int xx = tblFormation[ly, id, 0];
        int yy = tblFormation[ly, id, 1];
        this.transform.localPosition = new Vector3(xx * 2, yy * 2);
        this.transform.localScale = Vector3.one;

        // 表示深度設定
        UIPanel[] panel = this.gameObject.GetComponentsInChildren<UIPanel>();
        foreach (UIPanel p in panel)
        {
            // Each enemy gets its own depth pair. For id 2, the panel named "2" gets depth 65 and
            // its other panels get 66. The "Effect" panel is also moved to layer 9.
            p.depth = 61 + (this.id * 2);
            if (p.name != this.id.ToString())
            {
                p.depth = p.depth + 1;
                if (p.name == "Effect")
                {
                    p.gameObject.layer = 9;
                }
            }
        }

        // コリジョン設定
        UISpriteData spr = Utility.GetSpriteData(this.gameObject, "Enemy");
        BoxCollider col = this.transform.GetComponent<BoxCollider>();
        // Sizes the click box to the sprite and centres it half a sprite height above its base.
        col.center = new Vector3(0, spr.height / 2 + spr.paddingBottom);
        col.size = new Vector3(spr.width, spr.height);

        // 影設定
        this.shadowObject = Utility.CreatePrefab(id, this.prefabShadow, Utility.Find(gameObject, "../Shadow"), -1);
        UISprite us = Utility.GetObject<UISprite>(this.shadowObject);
        switch (this.monster.size)
        {
            // Sizes other than 1 to 3 keep the prefab's own shadow size.
            case 1: us.width = 102; us.height = 29; break;
            case 2: us.width = 182; us.height = 52; break;
            case 3: us.width = 315; us.height = 90; break;
        }

        // ロードで影が薄い対応
        if (id == 0)
        {
            // Only the first enemy starts the shared shadow container's fade.
            Utility.StartTween<TweenAlpha>(this.gameObject, "../Shadow");
        }
    }

    /// <summary>
    /// アニメーションを作成
    /// </summary>
    /// <param name="anim">パターン</param>
    private void setAnimation(eANIM anim)
    {
        // Clears the finished flag so steps waiting on it pause until the new animation reports
        // completion.
        this.isAnimFinished = false;
        if (anim == eANIM.BOX)
        {
            // The box uses animList[7] and moves the enemy down 13 units each time it is set.
            GameObject gobj = Utility.SetAnimation("Enemy", this.gameObject, this.animList[7]);
            this.transform.localPosition -= new Vector3(0, 13);

            string colorName = "hd";
            // Item numbers 4 give silver, 5, 6 and 1000 give gold, and anything else keeps "hd".
            // Any non-"hd" box plays the glow sound.
            switch (this.dropItem.item_number)
            {
                case 4:
                    colorName = "silver";
                    break;
                case 5:
                    colorName = "gold";
                    break;
                case 6:
                    colorName = "gold";
                    break;
                case 1000:
                    colorName = "gold";
                    break;
            }
            Utility.SetSpriteX(gobj, "Box_Box_Intro_01", "box_l-" + colorName);

            // 宝箱が光った音の再生
            if (colorName != "hd")
            {
                SoundManager.Instance.PlaySE(SE_NUM.SE_HOME_SD_2);
            }
        }
        else
        {
            // Raid dungeons take sprite names from the guild boss set. Other battles use the
            // monster set.
            string atlasKey = battle.isRaidDungeon ? SUJAtlasCacheManager.GetGuildBossSpriteName(this.enemyId)
                : SUJAtlasCacheManager.GetMonsterSpriteName(this.enemyId);
            if (anim == eANIM.BOSS_DEAD)
            {
                // The boss death passes an extra sprite name for its animation. The other
                // animations also set their particles to layer 9.
                Utility.SetAnimation("Enemy", gameObject, animList[(int)anim], battle.enemyAtlas[this.enemyId], "Enemy_Enemy_Boss_Dead_01", atlasKey);
            }
            else
            {
                GameObject gobj = Utility.SetAnimation("Enemy", gameObject, animList[(int)anim], battle.enemyAtlas[this.enemyId], atlasKey);
                Utility.SetParticleLayer(gobj, 9);
            }
        }
    }

    /// <summary>
    /// エフェクトを作成
    /// </summary>
    /// <param name="effect">エフェクトパターン</param>
    /// <param name="layer">エフェクトレイヤー</param>
    private void setEffect(eEFCT effect, Dungeon.Layers layer = Dungeon.Layers.EFFECT)
    {
        GameObject gobj = Utility.CreatePrefab("Effect", effectList[(int)effect], this.gameObject, "Effect", (int)layer);
        // The coin effect stays at the base. Every other effect is raised to mid-sprite height.
        if (effect != eEFCT.COIN)
        {
            Vector2 spr = Utility.GetSpriteSize(this.gameObject, "Enemy");
            gobj.transform.localPosition += new Vector3(0, spr.y / 2);
        }
    }

    /// <summary>
    /// スキルエフェクトを作成
    /// </summary>
    /// <param name="skill">スキルタイプ</param>
    private void setSkillEffect(int skill)
    {
        GameObject prefab = batefct.getSkillEffect(skill);
        if (prefab != null)
        {
            GameObject gobj = Utility.CreatePrefab("Skill", prefab, this.gameObject, "Effect", 9);
            // Ids 46 to 50 are never offset, and they are halved for size-1 monsters. Other ids
            // are raised to mid-sprite height.
            if (skill >= 46 && skill <= 50) // ユニットスキルゲーム演出か
            {
                // 小さいモンスターの場合は縮小
                if (this.monster.size == 1)
                {
                    gobj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                }
            }
            else
            {
                Vector2 spr = Utility.GetSpriteSize(this.gameObject, "Enemy");
                gobj.transform.localPosition += new Vector3(0, spr.y / 2);
            }
        }
    }

    /// <summary>
    /// ターゲット表示
    /// </summary>
    private void dispTarget()
    {
        // ターゲット判定
        bool newTarget = this.battle.isUnitAttack && this.hpAtEffect > 0 ?
            (this.battle.attackTargetId == this.id) :               // ターゲットは攻撃中の敵
            this.lockFlg;                                           // ロックオン中の敵

        // チェックして処理変更
        if (newTarget != this.targetFlg)
        {
            this.targetFlg = newTarget;
            GameObject.Destroy(Utility.Find(this.gameObject, "Target"));
            if (newTarget)
            {
                GameObject gobj = Utility.CreatePrefab("Target", this.effectList[5], gameObject, -1);
                UISpriteData spr = Utility.GetSpriteData(this.gameObject, "Enemy");
                if (spr != null)
                {
                    gobj.transform.localPosition = new Vector3(0, (spr.height + spr.paddingBottom) / 2);
                }
            }
        }
    }

    /// <summary>
    /// 統一演出時の封印解除などの効果を出す
    /// </summary>
    /// <param name="idx"></param>
    public void unitSkillSealed(int idx)
    {
        // idx -1 removes the seal. Values 0, 1 and 2 select the intro, attack and outro variants
        // at effectList[6 + idx].
        GameObject gobj = Utility.Find(this.gameObject, "Sealed");
        if (idx < 0)
        {
            this.sealedFlg = false;
            GameObject.Destroy(gobj);
            return;
        }

        // デスの演出が入っているとき（演出前の封印）は対象外
        if ((idx == 2) && (gobj == null))
            return;

        GameObject.Destroy(gobj);
        gobj = Utility.CreatePrefab("Sealed", this.effectList[6 + idx], this.gameObject, -1);
        if (gobj != null)
        {
            Utility.SetParticleLayer(gobj, 9);
            this.sealedFlg = true;
            this.setSealedPosition(gobj);

            // サイズ調整
            if (monster.size == 1)
            {
                gobj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }
            else if (monster.size == 3)
            {
                gobj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            }

            // 属性色除算
            Color32 col = new Color32(255, 255, 255, 255);

            // Fire, ice, wind and earth get their tint colours. Any other attribute stays white.
            switch (this.attrib)
            {
                case ATTRIBUTE.FIRE: col = new Color32(255, 0, 0, 255); break;
                case ATTRIBUTE.ICE: col = new Color32(0, 154, 214, 255); break;
                case ATTRIBUTE.WIND: col = new Color32(0, 255, 128, 255); break;
                case ATTRIBUTE.EARTH: col = new Color32(188, 118, 69, 255); break;
            }
            
            UISprite[] sp = gobj.GetComponentsInChildren<UISprite>();
            foreach (UISprite ss in sp)
            {
                ss.color = col;
            }
        }
    }

    /// <summary>
    /// 統一演出時の封印位置設定
    /// </summary>
    private void setSealedPosition(GameObject gobj)
    {
        // Called every frame from Update, so the seal follows the sprite's current position.
        if (gobj != null)
        {
            GameObject targetObject = Utility.Find(this.gameObject, "Enemy");
            UISpriteData spr = Utility.GetSpriteData(targetObject, null);
            if (spr != null)
            {
                gobj.transform.localPosition = targetObject.transform.localPosition + new Vector3(0, (spr.height + spr.paddingBottom) / 2);
            }
        }
    }

    /// <summary>
    /// HPゲージ変更
    /// </summary>
    private void setHpGage()
    {
        if (this.gageObject != null)
        {
            // Drains the trailing bar toward the displayed HP: trailing 100, displayed 40 and
            // delta 3 meet after 20 frames, then the delta is cleared.
            if (this.hpDelta > 0)
            {
                this.hpEffect[1] -= hpDelta;
                if (this.hpEffect[1] < this.hpEffect[0])
                {
                    this.hpEffect[1] = this.hpEffect[0];
                    this.hpDelta = 0;
                }
            }

            // The front bar shows the displayed HP and the back bar shows the trailing value.
            this.gageObject.transform.Find("Gage/ccHp").localScale = new Vector3(getHpScale(this.hpEffect[0]), 0.7f, 1);
            this.gageObject.transform.Find("Gage/ccHpB").localScale = new Vector3(getHpScale(this.hpEffect[1]), 0.7f, 1);
        }
    }

    /// <summary>
    /// HPゲージ演出開始
    /// </summary>
    public void startHpEffect()
    {
        // Spreads the current gap over 20 frames. A zero or negative gap yields a delta that
        // setHpGage does not apply.
        this.hpDelta = (hpEffect[1] - this.hpEffect[0]) / 20;
    }

    // HPゲージのスケール取得
    private float getHpScale(float hp)
    {
        // Floors the HP and treats 0 or less as 1, leaving a sliver. Max 200, hp 50 and gageIndex
        // 0 give 0.25 × 50 = 12.5. A max of 0 gives full width.
        hp = Mathf.Floor(hp);
        if (hp <= 0)
            hp = 1;
        return ((this.hpAtMaxStatus == 0) ? 1 : hp / this.hpAtMaxStatus) * 
            (50 + (this.gageIndex * 100));
    }

    /// <summary>
    /// HPゲージ初期化
    /// </summary>
    private void initGage()
    {
        this.hpDelta = 0;
        // The gauge is parented under the sibling Gage object. Only the first enemy fades that
        // container in from zero alpha.
        GameObject gobj = this.transform.Find("../Gage").gameObject;
        if (id == 0)
        {
            Utility.GetObject<UIPanel>(gobj).alpha = 0.0f;
            Utility.StartTween<TweenAlpha>(gobj);
        }
        Vector2 size = Utility.GetSpriteSize(this.gameObject, "Enemy");
        Vector3 adjust;
        switch (this.monster.size)
        {
            // 小サイズ限定処理
            case 1:
                // Size 1 places the gauge from the sprite height minus 20. Other sizes use a fixed
                // 40, and sizes above 2 use the wide gauge.
                this.gageIndex = 0;
                adjust = new Vector3(0, size.y - 20);
                break;
            case 2:
                this.gageIndex = 0;
                adjust = new Vector3(0, 40);
                break;
            default:
                this.gageIndex = 1;
                adjust = new Vector3(0, 40);
                break;
        }
        // The gauge is placed relative to the enemy's position set earlier by setPosition in the
        // intro step.
        this.gageObject = Utility.CreatePrefab(id, this.prefabGage[gageIndex], gobj);
        this.gageObject.transform.localPosition = this.transform.localPosition + adjust;

        UISprite us = Utility.GetObject<UISprite>(this.gageObject, "Gage/ccHp");
        switch (this.attrib)
        {
            case ATTRIBUTE.FIRE: us.color = new Color32(255, 0, 0, 255); break;
            case ATTRIBUTE.ICE: us.color = new Color32(0, 154, 214, 255); break;
            case ATTRIBUTE.WIND: us.color = new Color32(0, 255, 128, 255); break;
            case ATTRIBUTE.EARTH: us.color = new Color32(188, 118, 69, 255); break;
        }

        // 属性アイコン設定
        UISprite[] flag = this.gageObject.transform.Find("SpriteM").GetComponents<UISprite>();
        // The icon name is built from the attribute's integer value.
        string spriteName = string.Format("at_icon0{0}-hd", (int)this.attrib);
        for (int i = 0; i < flag.Length; i++)
        {
            flag[i].spriteName = spriteName;
        }
    }
}

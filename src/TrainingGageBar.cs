/*
 * Animates an experience gauge sprite from a unit's or equipment's old progress within its level
 * to its new progress, spawning a level-up effect each time the bar fills. StartAddGage turns both
 * states into pixel widths through the width helpers, which read level exp thresholds from
 * DataManager's level tables, and switches the state to AddGage. Update then steps a per-frame
 * state machine. AddGage grows the bar, LevelUp spawns an effect and restarts the bar from zero,
 * SkillUp may spawn a skill-up effect, and End clears IsMove once no effect clone remains under
 * the parent. Effects are found by their clone names among the parent's children.
 */
using UnityEngine;

public class TrainingGageBar : MonoBehaviour {

    public enum GageBarAnimationStatus {
        Init,			// 初期状態.
		AddGage,        // ゲージ増加.
		LevelUp,        // レベルアップ演出.
		SkillUp,        // スキルアップ演出.
		End,			// 終了.
    };


    /// <summary>
    /// Full bar width in pixels, and the width passed to the width helpers, so every computed width
    /// falls between 0 and 388.
    /// </summary>
    private const int EndWidth = 388;       // 最大時の幅.

    /// <summary>
    /// Set by StartAddGage and cleared only in the End state, so it stays true until all spawned
    /// effects are gone.
    /// </summary>
    private bool IsMove = false;	// 演出中か.
	private bool IsCall = false;	// 呼び出し状態.
	private int CurrentWidth = 0;	// 現在の幅.

	private UISprite GageBar = null;

	[SerializeField]
	private GameObject PrefabLvUp = null;

	[SerializeField]
	private GameObject PrefabLvSkillUp = null;

	private int addExp;	// 増加量.
	private int upLv;	// レベルアップの数量.
	private int upSkillLv;	// スキルアップの数量.
	private int currentLv;	// 現在のレベル.
	private int lastDispExp;	// 最終増加量.
	private int lastWidth;	// 最終時のゲージの幅.
	private int lvUpCounter;	// レベルアップした回数.
	private bool isSkillUp;	// スキルアップ.
	private bool isFinishGage;	//ゲージ増加を終了した.
	/// <summary>
	/// Number of frames Update skips before doing any work; it is set to 120 in the SkillUp state.
	/// </summary>
	private int wait =0 ;//ストップ用カウンタ.

	private GageBarAnimationStatus CurrentStatus = GageBarAnimationStatus.Init;	// 現在のステータス.



	/// <summary>
	/// 移動中か確認する.
	/// </summary>
	/// <returns>true 移動中 / false 止まっている.</returns>
	public bool IsMoving()
	{
		return IsMove;
	}


	/// <summary>
	/// 呼び出されたか確認する.
	/// </summary>
	/// <returns>true 呼び出し状態 / false 止まっている.</returns>
	public bool IsCalling()
	{
		return IsCall;
	}


	/// <summary>
	/// 呼び出しを止める.
	/// </summary>
	public void FinishCalling()
	{
		IsCall = false;
	}

	/// <summary>
	/// ゲージ増加 起動.
	/// </summary>
	public void StartAddGage(int _upLv, t_member_units_with_master unitInfoPre, t_member_units_with_master unitInfo, t_member_equips_with_master equipInfoPre = null, t_member_equips_with_master equipInfo = null) {

		IsMove = true;
		IsCall = true;
		isSkillUp = false;
		upLv = _upLv;

		// すでにパネルエフェクトがあれば消す.
		ClearPanelEffect();
		// The sprite is fetched here rather than in Start; Update only touches it after this
		// method moves the state out of Init.
		GageBar = GetComponent<UISprite>();
		int startWidth = 0;
		int endWidth = 0;

		// Only unitInfoPre selects the path, so unitInfo must be non-null whenever unitInfoPre is.
		if( unitInfoPre == null ) {
			startWidth = GetEquipExpGageWidth(equipInfoPre, EndWidth);
			endWidth = GetEquipExpGageWidth(equipInfo, EndWidth);
		} else {
			startWidth = GetUnitExpGageWidth(unitInfoPre, EndWidth);
			endWidth = GetUnitExpGageWidth(unitInfo, EndWidth);
		}

		GageBar.width = startWidth;
		CurrentWidth = startWidth;
		// The width the bar stops at once upLv level-ups have played.
		lastWidth = endWidth;
		Debug.Log ("lastWidth:" + lastWidth + ", startWidth:" + startWidth);
		CurrentStatus = GageBarAnimationStatus.AddGage;
		lvUpCounter = 0;
		isSkillUp = false;
		isFinishGage = false;
	}

	/// <summary>
	/// 現在のレベルの最大Exp値を返す.
	/// </summary>
	/// <param name="unitInfo">Unit info.</param>
	public int GetUnitCurrentLvExp (t_member_units_with_master unitInfo)
	{
		// Exp span of the current level is table[lv+1].exp minus table[lv].exp. For example,
		// thresholds of 100 at lv 3 and 250 at lv 4 give 150. At max level the span below it is
		// used instead.
		if (unitInfo.max_lv == 1 && unitInfo.lv ==1 ) {
			return 0;
		}

		// レベルの最大値だったら.
		if (unitInfo.max_lv == unitInfo.lv) {
			return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv].exp 
					- SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv - 1].exp;;
		}

		return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv + 1].exp 
			- SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv].exp;
	}

	/// <summary>
	/// 現在のレベルのExp値を返す.
	/// </summary>
	/// <param name="unitInfo">Unit info.</param>
	public int GetUnitCurrentHavingExp (t_member_units_with_master unitInfo)
	{
		if (unitInfo.max_lv == 1 && unitInfo.lv ==1 ) {
			return 0;
		}

		// レベルの最大値だったら.
		if (unitInfo.max_lv == unitInfo.lv) {
			return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv].exp 
					- SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv - 1].exp;
		}


		Debug.Log ("unitInfo.max_lv:" + unitInfo.max_lv + ", unitInfo.lv:" + unitInfo.lv 
			+ ", nextexp:" + SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv + 1].exp + ", unitInfo.exp:" + unitInfo.exp);
		// Exp earned inside the current level. For example, exp 175 at lv 3 with a threshold of
		// 100 gives 75. At max level it returns the full span, so the ratio is 1.
		return unitInfo.exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[unitInfo.lv].exp;
	}

	/// <summary>
	/// 必要量とEXP倍率からゲージの幅を作る.
	/// </summary>
	/// <returns>The unit exp gage width.</returns>
	/// <param name="unitInfo">Unit info.</param>
	/// <param name="gageWidth">Gage width.</param>
	public int GetUnitExpGageWidth(t_member_units_with_master unitInfo, int gageWidth) {
		// Level 1 of max 1 and any max level both show a full bar without reading the tables.
		if (unitInfo.max_lv == 1 && unitInfo.lv ==1 ) {
			return gageWidth;
		}
		// レベルの最大値だったら.
		if (unitInfo.max_lv == unitInfo.lv) {
			return gageWidth;	
		}

		//必要量作成
		int currentLvExp = GetUnitCurrentLvExp (unitInfo);
		int currentHavingExp = GetUnitCurrentHavingExp (unitInfo);

		Debug.Log ("currentHavingExp:" + currentHavingExp + ", currentLvExp:" + currentLvExp);
		// The having/span ratio goes to Utility.ToRoundDown with 2. For example, 75/150 gives 0.5,
		// so the width is (int)(388 * 0.5) = 194.
		float boostGageWidth = (float)Utility.ToRoundDown ((float)currentHavingExp / (float)currentLvExp, 2);

		if (boostGageWidth == 0) {
			boostGageWidth = (float)0.001;
		}
		// MAXを超えぬように.
		else if (boostGageWidth >= 1) {
			return gageWidth;
		}

		return (int)(gageWidth * boostGageWidth);
	}

	/// <summary>
	/// 現在のレベルの最大Exp値を返す.
	/// </summary>
	/// <param name="equipInfo">Equip info.</param>
	public int GetEquipCurrentLvExp (t_member_equips_with_master equipInfo)
	{
		if (equipInfo.max_lv == 1 && equipInfo.lv ==1 ) {
			return 0;
		}

		// レベルの最大値だったら.
		if (equipInfo.max_lv == equipInfo.lv) {
			return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv].exp 
				- SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv - 1].exp;;
		}

		return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv + 1].exp 
			- SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv].exp;
	}

	/// <summary>
	/// 現在のレベルのExp値を返す.
	/// </summary>
	/// <param name="equipInfo">Equip info.</param>
	public int GetEquipCurrentHavingExp (t_member_equips_with_master equipInfo)
	{
		if (equipInfo.max_lv == 1 && equipInfo.lv ==1 ) {
			return 0;
		}

		// レベルの最大値だったら.
		if (equipInfo.max_lv == equipInfo.lv) {
			return SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv].exp 
				- SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv - 1].exp;
		}


		Debug.Log ("unitInfo.max_lv:" + equipInfo.max_lv + ", unitInfo.lv:" + equipInfo.lv 
			+ ", nextexp:" + SingletonMonoBehaviour<DataManager>.Instance.GetMLevelUnitList()[equipInfo.lv + 1].exp + ", unitInfo.exp:" + equipInfo.exp);
		return equipInfo.exp - SingletonMonoBehaviour<DataManager>.Instance.GetMLevelEquipList()[equipInfo.lv].exp;
	}

	/// <summary>
	/// 必要量とEXP倍率からゲージの幅を作る.
	/// </summary>
	/// <returns>The equip exp gage width.</returns>
	/// <param name="equipInfo">Equip info.</param>
	/// <param name="gageWidth">Gage width.</param>
	public int GetEquipExpGageWidth(t_member_equips_with_master equipInfo, int gageWidth) {
		// Same computation as the unit path, but the thresholds come from the equipment level
		// table.
		if (equipInfo.max_lv == 1 && equipInfo.lv ==1 ) {
			return gageWidth;
		}
		// レベルの最大値だったら.
		if (equipInfo.max_lv == equipInfo.lv) {
			return gageWidth;	
		}

		//必要量作成
		int currentLvExp = GetEquipCurrentLvExp (equipInfo);
		int currentHavingExp = GetEquipCurrentHavingExp (equipInfo);

		Debug.Log ("currentHavingExp:" + currentHavingExp + ", currentLvExp:" + currentLvExp);
		float boostGageWidth = (float)Utility.ToRoundDown ((float)currentHavingExp / (float)currentLvExp, 2);

		if (boostGageWidth == 0) {
			boostGageWidth = (float)0.001;
		}
		// MAXを超えぬように.
		else if (boostGageWidth >= 1) {
			return gageWidth;
		}

		return (int)(gageWidth * boostGageWidth);
	}

	/// <summary>
	/// パネルエフェクトを削除する.
	/// </summary>
	private void ClearPanelEffect() {
		// Scans only the direct children of the gauge's parent, where LevelUp and SkillUp place
		// their effects.
		foreach (Transform tr  in this.transform.parent) {
			if(tr.name == "Training_UnitMixStageLvup_Unit_Skillup_Intro_levelup(Clone)" || tr.name == "Training_UnitMixStageLvup_Unit_Skillup_Intro(Clone)") {
				Destroy(tr.gameObject);
			}
		}
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // While the pause counter runs, the whole state machine is frozen.
        if (wait > 0) {
            wait--;
            return;
        }

        // Init does nothing. In AddGage the width grows by (int)(deltaTime * 300) each frame,
        // about 5 px at 1/60 s, so a full 388 px fill takes roughly 1.3 s.
        if (CurrentStatus == GageBarAnimationStatus.Init) {
		} else if (CurrentStatus == GageBarAnimationStatus.AddGage) {
			// ゲージ増加処理.
			CurrentWidth += (int)(Time.deltaTime * 300);

			// Once every level-up has played, the bar grows only to the final width and is then
			// set to exactly that width.
			if (lvUpCounter == upLv) {
				if (CurrentWidth >= lastWidth) {
					CurrentWidth = lastWidth;
					GageBar.width = CurrentWidth;
					CurrentStatus = GageBarAnimationStatus.SkillUp;
				}
				else {
					GageBar.width = CurrentWidth;
				}
			}
			else {
				// 最大値だったら.
				if( CurrentWidth >= EndWidth) {
					// Level-ups remain, so the bar is clamped at full width and LevelUp plays
					// next.
					CurrentWidth = EndWidth;
					GageBar.width = CurrentWidth;
					CurrentStatus = GageBarAnimationStatus.LevelUp;


				} else {
					GageBar.width = CurrentWidth;
				}
			}

		} else if (CurrentStatus == GageBarAnimationStatus.LevelUp) {
			// Waits while the previous level-up effect still exists, so level-up effects play one
			// after another.
			if (transform.parent.FindChild ("Training_UnitMixStageLvup_Unit_Skillup_Intro_levelup(Clone)") != null)
				return;
			// SE
			SoundManager.Instance.PlaySE(SE_NUM.JIN_LEVEL_UP, 0, false);
			
			//演出呼び出し.
			GameObject o = (GameObject)Instantiate (PrefabLvUp);
			// Parented beside the gauge so the name checks and ClearPanelEffect find it.
			o.transform.parent = transform.parent;
			o.transform.localScale = Vector3.one;
			
			// Trace with upLv 2, start 300 and end 100: the bar fills to 388, shows an effect,
			// fills 0 to 388 again, shows an effect, then grows 0 to 100 and moves to SkillUp.
			lvUpCounter++;
			CurrentWidth = 0;
			
			//SE
			SoundManager.Instance.PlaySE(SE_NUM.SE_GAUGE, 0, false);
			
			CurrentStatus = GageBarAnimationStatus.AddGage;


		} else if (CurrentStatus == GageBarAnimationStatus.SkillUp) {
			// The skill-up step waits for the last level-up effect to disappear.
			if (transform.parent.FindChild ("Training_UnitMixStageLvup_Unit_Skillup_Intro_levelup(Clone)") != null) {
				return;
			} else {
				if (isSkillUp) {
					isSkillUp = false;
					// When isSkillUp is set, the flag is cleared and a 120-frame pause starts. The
					// next pass then takes the other branch.
					wait = 120;
				} else {
					// The skill-up effect is spawned only when upSkillLv is non-zero, and the
					// state then moves to End either way.
					if (upSkillLv != 0) {
						// 演出.
						SoundManager.Instance.PlaySE (SE_NUM.JIN_LEVEL_UP, 0, false);
						GameObject o = (GameObject)Instantiate (PrefabLvSkillUp);
						o.transform.parent = transform.parent;
						o.transform.localScale = Vector3.one;
					}
					CurrentStatus = GageBarAnimationStatus.End;
				}
			}

		} else if (CurrentStatus == GageBarAnimationStatus.End) {
			// IsMove clears only when neither effect clone remains; IsCall is left for
			// FinishCalling.
			if ( transform.parent.FindChild ("Training_UnitMixStageLvup_Unit_Skillup_Intro_levelup(Clone)") == null &&
			    transform.parent.FindChild ("Training_UnitMixStageLvup_Unit_Skillup_Intro(Clone)") == null) {
				IsMove = false;
			}
        }
	}
}

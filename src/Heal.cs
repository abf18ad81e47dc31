/*
 * Plays a fixed healing sequence once per instance. Update steps through an action state machine:
 * it spawns a heal effect, pops the recovery icon and heal number, applies the heal through
 * Battle, spawns a second effect, and then waits until no child named "Effect" remains. actionWait
 * holds each step back for the given seconds. isActionFinished turns true once step 4 ends the
 * action.
 */
using UnityEngine;

public class Heal : MonoBehaviour
{
	/// <summary>
	/// These values index effectList, so the inspector array needs the heal effect at 0 and the
	/// recover icon at 1.
	/// </summary>
	private enum eEFCT
	{
		EFFECT_HEAL = 0,
		RECOVER_ICON,
	}



	[SerializeField] private GameObject[] effectList;

	private Battle battle;
	private BattleNumber batnums;


	public float healValue;



	#region アクション状態関連

	private bool		actionFlag;		// アクションフラグ ON:アクション中		OFF:アニメ
	private int			actionStep;		// アクション状態
	private float		actionWait;		// アクション待ち時間
	public	bool		isActionFinished{get{ return ! actionFlag; }}
	private bool		effectFinished {get{return transform.Find("Effect") == null;}}
	private void		nextAction(float wait=0)	{ actionStep++; actionWait = wait; }
	/// <summary>
	/// Step 99 matches no case, so Update does nothing more after the action ends.
	/// </summary>
	private void		endAction()					{ actionFlag = false; actionStep = 99; }

	#endregion





	// Use this for initialization
	void Awake () {
		battle = GameObject.Find ("PanelBattle").GetComponent<Battle>();
		batnums = GameObject.Find("BattleNumber").GetComponent<BattleNumber>();
	}


	void Start()
	{
		actionFlag	= true;
		actionStep	= 0;
		actionWait	= 0;
	}

	// Update is called once per frame
	void Update ()
	{
		if( actionWait > 0 )
		{
			if( (actionWait -= Time.deltaTime) > 0 )
				return;

			actionWait = 0;
		}

		switch( actionStep )
		{
		case 0:
			setEffect( eEFCT.EFFECT_HEAL, new Vector3(-150f, 350f) );
			nextAction(0.8f);
			break;

		case 1:
			Utility.StartTween<TweenScale> (this.gameObject, "RecoveryIcon");
			batnums.setHealNumber(Mathf.FloorToInt(healValue));
			nextAction (0.5f);
			break;

		case 2:
			battle.setHpEffect(healValue);
			setEffect( eEFCT.RECOVER_ICON, new Vector3(-158f, 158f) );
			nextAction(0);
			break;

		case 3:
			if( effectFinished )
			{
				nextAction();
			}
			break;

		case 4:
			endAction();
			break;
		}
	}


	private void	setEffect( eEFCT effect, Vector3 pos )
	{
		GameObject obj = Utility.CreatePrefab("Effect", effectList[ (int)effect ], this.gameObject, 9 );
		obj.transform.localPosition = pos;
		return;
	}
}

/*
 * Runs a table-driven tutorial overlay on an NGUI screen. Each tutorial type is a flat int array
 * of opcodes with inline operands, and exec interprets that array: it spawns numbered animation
 * prefabs as children of this object, types out messages, and waits for presses or animations.
 * init reads the stored PointB progress record, creating it if absent, and decides through
 * isTutorial whether this type still has to run. start then builds the message dictionary and sets
 * the run flag, after which Update steps the script every frame, sharing tutorialIndex, animBuffer
 * and the message fields with setAnimation, setPosition and setMessageArrow. Outside code calls
 * next() to release a WAIT and deleteArrow/deleteArrow2 to hide parts of battle cursors; reaching
 * END saves the next step number.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// チュートリアル.
/// </summary>
public class FirstTutorial : MonoBehaviour
{
	/// <summary>
	/// Added to each tempMessage index plus one to form message ids; with 0 the first string
	/// becomes id 1, which is where the MESS_XSET operands in tutorialList start counting.
	/// </summary>
	private const int MSG_BASE = 0;
	/// <summary>
	/// Used directly as the MESS_XSET operand of the last message in tutorial 2, so the dictionary
	/// built in start must contain this id or the lookup in exec throws.
	/// </summary>
	private const int MSG_COUNT = 90;

	/// <summary>
	/// チュートリアル用アニメテーブル
	/// </summary>
	[SerializeField]
	private GameObject[] animTable;

	/// <summary>
	/// Each value is both an index into animTable and the name given to the spawned child, so
	/// setAnimation, ANIM_WDEL and deleteArrow find objects by these numbers as strings.
	/// setAnimation places navigator prefabs by numeric range (up to 7, 8 to 56, 57 to 78, from
	/// 79), so renumbering or reordering entries moves them on screen.
	/// </summary>
	private enum eANIM : int
	{
		/// <summary>
		/// Values 0 to 7 take the branch in setAnimation that keeps the prefab's own position and
		/// lowers its "menu" child by screenHeight when placed in a navigator slot.
		/// </summary>
		NAVI15_I01 = 0000,
		NAVI15_O01 = 0001,
		NAVI15_I02 = 0002,
		NAVI15_O02 = 0003,
		NAVI15_I03 = 0004,
		NAVI15_O03 = 0005,
		NAVI15_I04 = 0006,
		NAVI15_O04 = 0007,
		MESS15_IN = 0008,
		MESS15_OUT = 0009,

		CARD_I01 = 0010,
		CARD_O01 = 0011,
		CARD_I02 = 0012,
		CARD_O02 = 0013,
		CARD_I03 = 0014,
		CARD_O03 = 0015,
		CURSOR = 0016,
		CURSOR_BATTLE01 = 0017,
		CURSOR_BATTLE02 = 0018,
		CURSOR_BATTLE03 = 0019,
		CURSOR_BATTLE04 = 0020,
		/// <summary>
		/// Values 43 to 56 in a navigator slot are placed at (-150, -270), except 49 and 50 (the
		/// I04/O04 pair), which go 80 units further right.
		/// </summary>
		CURSOR_BATTLE05 = 0021,
		CURSOR_BATTLE06 = 0022,
		CURSOR_BATTLE07 = 0023,
		CURSOR_BATTLE08 = 0024,
		CURSOR_BATTLE09 = 0025,
		CURSOR_BATTLE10 = 0026,
		CURSOR_BATTLE11 = 0027,
		CURSOR_HOME01 = 0028,
		CURSOR_HOME02 = 0029,
		CURSOR_HOME03 = 0030,
		CURSOR_HOME04 = 0031,
		CURSOR_HOME05 = 0032,
		CURSOR_MAP01 = 0033,
		CURSOR_STAGE01 = 0034,
		/// <summary>
		/// Values 57 to 70 in a navigator slot are placed at (220, 170), except 63 and 64, which go
		/// 50 units further right.
		/// </summary>
		CURSOR_STAGE02 = 0035,
		MASK_I01 = 0036,
		MASK_O01 = 0037,
		MASK_I02 = 0038,
		MESS_I01 = 0039,
		MESS_O01 = 0040,
		MESS_I02 = 0041,
		MESS_O02 = 0042,
		NAVI_I01 = 0043,

		NAVI_O01 = 0044,
		NAVI_I02 = 0045,
		NAVI_O02 = 0046,
		NAVI_I03 = 0047,
		NAVI_O03 = 0048,
		NAVI_I04 = 0049,
		NAVI_O04 = 0050,
		NAVI_I05 = 0051,
		NAVI_O05 = 0052,
		NAVI_I06 = 0053,
		NAVI_O06 = 0054,
		NAVI_I07 = 0055,
		/// <summary>
		/// From 79 upward a navigator-slot prefab is handled like 0 to 7, lowering its "menu" child
		/// by screenHeight.
		/// </summary>
		NAVI_O07 = 0056,
		M_I01 = 0057,
		/// <summary>
		/// Listed after the window entries rather than beside MASK_I02; setAnimation places it like
		/// MASK_I02, at y = -screenHeight.
		/// </summary>
		M_O01 = 0058,
		M_I02 = 0059,
		M_O02 = 0060,
		M_I03 = 0061,
		M_O03 = 0062,
		M_I04 = 0063,
		M_O04 = 0064,
		M_I05 = 0065,
		M_O05 = 0066,
		M_I06 = 0067,
		M_O06 = 0068,
		M_I07 = 0069,
		M_O07 = 0070,
		POINT01 = 0071,
		POINT02 = 0072,
		POINT03 = 0073,
		POINT04 = 0074,
		WINDOW_IN = 0075,
		WINDOW_OUT = 0076,
		WINDOW_BONUS_IN = 0077,
		WINDOW_BONUS_OUT = 0078,
		WINDOW_NAVI_IN = 0079,
		WINDOW_NAVI_OUT = 0080,
		MASK_O02 = 0081,
	};

	/// <summary>
	/// Slot numbers used as the second entry of ANIM_XSET, ANIM_XDEL and POS_SET and as indices
	/// into animBuffer; a slot holds at most one recorded prefab, and setting it again destroys
	/// what it held.
	/// </summary>
	private enum tANIM : int
	{
		/// <summary>
		/// Starting at -1 makes MASK1 slot 0, so slots line up with animBuffer indices.
		/// </summary>
		NONE = -1,
		MASK1,
		MASK2,
		MESS1,
		MESS2,
		NAVI1,
		NAVI2,
		CARD1,
		CARD2,
		ARRW1,
		ARRW2,

		/// <summary>
		/// Equals the slot count, 10, matching the fixed length of animBuffer.
		/// </summary>
		MAX,
	};

	/// <summary>
	/// Opcodes of the script; each is followed in the table by a fixed number of operands, and exec
	/// advances tutorialIndex by one plus that count, so a wrong count makes operands be read as
	/// opcodes.
	/// </summary>
	private enum tCMND : int
	{
		/// <summary>
		/// Three operands: slot, x, y; moves the prefab currently recorded in that slot.
		/// </summary>
		POS_SET = 0,
		/// <summary>
		/// Two operands: slot and eANIM number; replaces the slot's prefab and records the new
		/// number in animBuffer.
		/// </summary>
		ANIM_XSET,
		/// <summary>
		/// Two operands: slot and the eANIM number of an outgoing animation, or -1 to only destroy;
		/// the slot is marked empty either way.
		/// </summary>
		ANIM_XDEL,
		/// <summary>
		/// No operands; holds until isAnimation is true.
		/// </summary>
		ANIM_WEND,
		/// <summary>
		/// One operand: -n waits until exactly n-1 children remain; a non-negative value waits
		/// until no child carries that number as its name.
		/// </summary>
		ANIM_WDEL,
		/// <summary>
		/// One operand: message id looked up in tutorialMessage.
		/// </summary>
		MESS_XSET,
		/// <summary>
		/// No operands; shows the current message one character at a time.
		/// </summary>
		MESS_DISP,
		/// <summary>
		/// No operands; holds until a frame in which mouse button 0 goes down.
		/// </summary>
		TAPP_WAIT,
		/// <summary>
		/// No operands; exec has no case for it, so the script stalls here until next() steps past
		/// it.
		/// </summary>
		WAIT,
		/// <summary>
		/// No operands; puts the DungeonSelect or Dungeon component on the root into its tutorial
		/// mode, chosen by tutorialType.
		/// </summary>
		SET_MODE,
		/// <summary>
		/// No operands; finishes the tutorial and saves progress.
		/// </summary>
		END
	};

	/// <summary>
	/// RUN lets Update drive exec each frame; END stops it.
	/// </summary>
	public enum T_STEP
	{
		END,
		RUN
	}
	/// <summary>
	/// Set to RUN by start and back to END by the END command.
	/// </summary>
	private T_STEP tutorialExec = T_STEP.END;

	/// <summary>
	/// Set from init's argument; SET_MODE and END branch on it (0 selects DungeonSelect, 2 triggers
	/// the scene switch).
	/// </summary>
	public int tutorialType = 0;	//　現在実行中のチュートリアルタイプ

	/// <summary>
	/// Loaded from the PointB record and raised to tutorialType when lower; it also selects the
	/// array of tutorialList that runs, and equals tutorialType whenever a script is running.
	/// </summary>
	public int tutorialStep = 0;	// チュートリアルスキップ履歴

	/// <summary>
	/// Position of the next opcode in the current array; each command handler moves it past its own
	/// operands.
	/// </summary>
	public int tutorialIndex = 0;	// 進行ステップ

	/// <summary>
	/// Fetched again with GetComponentInChildren whenever MESS_DISP or setMessageArrow runs, so it
	/// follows whichever message prefab is currently a child.
	/// </summary>
	private UILabel messageLabel = null;
	/// <summary>
	/// Number of characters shown so far by the typing effect.
	/// </summary>
	private int messageIndex = 0;
	/// <summary>
	/// Full text of the message selected by the last MESS_XSET.
	/// </summary>
	private string messageText = null;
	/// <summary>
	/// Seconds left until the next character appears; resetting it to 0 makes the first character
	/// show on the first MESS_DISP frame.
	/// </summary>
	private float messageWait = 0f;

	/// <summary>
	/// Half of the UIRoot height above 960, subtracted from y positions in setAnimation to push
	/// some prefabs down on taller layouts.
	/// </summary>
	private int screenHeight = 0;

	/// <summary>
	/// Cleared by setAnimation each time a prefab is spawned; nothing in this class sets it to
	/// true, so ANIM_WEND advances without skipping only once it is set from outside.
	/// </summary>
	public bool isAnimation = false;
	/// <summary>
	/// One entry per tANIM slot, holding the eANIM number of the prefab in that slot or -1 when
	/// empty; the number doubles as the child's name for Find.
	/// </summary>
	private int[] animBuffer = new int[10];

	/// <summary>
	/// チュートリアルかどうか.
	/// </summary>
	/// <value><c>true</c> if this instance is tutorial; otherwise, <c>false</c>.</value>
	public bool isTutorial
	{
		// Example: with a stored step of 1, init(0) leaves step 1 and type 0, so type 0 does not
		// run; init(1) gives 1 == 1 and the tutorial runs.
		get { return tutorialType == tutorialStep; }
	}


	/// <summary>
	/// Built by start from tempMessage and keyed by message id.
	/// </summary>
	private Dictionary<int, m_message> tutorialMessage;

	/// <summary>
	/// One flat array per tutorial type, indexed by tutorialStep, with each opcode followed by its
	/// operands. Example: the opening ANIM_XSET, NAVI1, NAVI_I02 puts prefab 45 into slot 4; then
	/// MESS_XSET, 1 selects message 1, MESS_DISP types it and TAPP_WAIT waits for a press. Runs of
	/// ANIM_XDEL followed by ANIM_WDEL clear the overlay, and WAIT hands control to the game until
	/// it calls next().
	/// </summary>
	int[][] tutorialList =
	{
		new int[]	//チュートリアル０
		{
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.NAVI_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I01,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 1, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.MESS_XSET, 2, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.NAVI_O02,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.NAVI_I05,
			(int)tCMND.MESS_XSET, 3, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.NAVI_O05,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.NAVI_I03,
			(int)tCMND.MESS_XSET, 4, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.NAVI_O03,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.NAVI_I07,
			(int)tCMND.MESS_XSET, 5, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.NAVI_O07,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.NAVI_I05,
			(int)tCMND.MESS_XSET, 6, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.NAVI_O05,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.NAVI_I06,
			(int)tCMND.MESS_XSET, 7, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.NAVI_O06,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.NAVI_I04,
			(int)tCMND.MESS_XSET, 8, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.NAVI_O04,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.NAVI_I02,
			(int)tCMND.MESS_XSET, 9, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.NAVI_O02,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.NAVI_I01,
			(int)tCMND.MESS_XSET, 10, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.NAVI_O01,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.NAVI_I05,
			(int)tCMND.MESS_XSET, 11, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.MESS_XSET, 12, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.NAVI_O05,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.NAVI_I07,
			(int)tCMND.MESS_XSET, 13, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.NAVI_O07,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.NAVI_I02,
			(int)tCMND.MESS_XSET, 14, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.MESS_XSET, 15, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.NAVI_O02,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.NAVI_I04,
			(int)tCMND.MESS_XSET, 16, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.SET_MODE,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.NAVI_O04,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O01,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_MAP01,
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,
			(int)tCMND.WAIT,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.NAVI_I06,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I01,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 17, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.NAVI_O06,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.NAVI_I02,
			(int)tCMND.MESS_XSET, 18, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.NAVI_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O01,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_STAGE01,
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.NAVI_I04,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I01,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 19, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.MESS_XSET, 20, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.NAVI_O04,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.NAVI_I02,
			(int)tCMND.MESS_XSET, 21, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.NAVI_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O01,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_STAGE01,
			(int)tCMND.POS_SET, (int)tANIM.ARRW1, 220, 100,
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.NAVI_I04,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I01,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 22, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.NAVI_O04,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.NAVI_I02,
			(int)tCMND.MESS_XSET, 23, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.NAVI_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O01,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_STAGE02,
			(int)tCMND.END
		},

		new int[]	// チュートリアル１
		{
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 24, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O02,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.M_I07,
			(int)tCMND.MESS_XSET, 25, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I04,
			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_BATTLE01,
			(int)tCMND.MESS_XSET, 26, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_BATTLE02,
			(int)tCMND.MESS_XSET, 27, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.MESS_XSET, 28, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,
			(int)tCMND.MESS_XSET, 29, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.MESS_XSET, 30, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.M_I01,
			(int)tCMND.MESS_XSET, 31, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.M_O01,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I04,
			(int)tCMND.MESS_XSET, 32, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_BATTLE03,
			(int)tCMND.SET_MODE,
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I07,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 33, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.M_I04,
			(int)tCMND.MESS_XSET, 34, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW2, (int)eANIM.POINT01,
			(int)tCMND.SET_MODE,
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW2, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I04,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_BATTLE04,
			(int)tCMND.MESS_XSET, 35, (int)tCMND.MESS_DISP, (int)tCMND.SET_MODE, (int)tCMND.TAPP_WAIT,
			(int)tCMND.MESS_XSET, 36, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.M_I05,
			(int)tCMND.MESS_XSET, 37, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.M_O05,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I07,
			(int)tCMND.MESS_XSET, 38, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_BATTLE05,
			(int)tCMND.SET_MODE,
			(int)tCMND.WAIT,
			(int)tCMND.WAIT,
			(int)tCMND.WAIT,
			(int)tCMND.SET_MODE,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I01,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 39, (int)tCMND.MESS_DISP,
			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_BATTLE06,
			(int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O01,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -2,

			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW2, (int)eANIM.POINT02,
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW2, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I04,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 40, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.M_I07,
			(int)tCMND.MESS_XSET, 41, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I04,
			(int)tCMND.ANIM_XSET, (int)tANIM.CARD1, (int)eANIM.CARD_I01,
			(int)tCMND.MESS_XSET, 42, (int)tCMND.MESS_DISP, (int)tCMND.ANIM_WEND, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.CARD1, (int)eANIM.CARD_O01,
			(int)tCMND.ANIM_XSET, (int)tANIM.CARD2, (int)eANIM.CARD_I02,
			(int)tCMND.MESS_XSET, 43, (int)tCMND.MESS_DISP, (int)tCMND.ANIM_WEND, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.CARD2, (int)eANIM.CARD_O02,
			(int)tCMND.ANIM_XSET, (int)tANIM.CARD1, (int)eANIM.WINDOW_IN,
			(int)tCMND.MESS_XSET, 44, (int)tCMND.MESS_DISP, (int)tCMND.ANIM_WEND, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.CARD1, (int)eANIM.WINDOW_OUT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.M_I07,
			(int)tCMND.MESS_XSET, 45, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I04,
			(int)tCMND.MESS_XSET, 46, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_BATTLE03,
			(int)tCMND.SET_MODE,
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I07,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_BATTLE07,
			(int)tCMND.MESS_XSET, 47, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.MESS_XSET, 48, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.M_I04,
			(int)tCMND.MESS_XSET, 49, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,
			(int)tCMND.SET_MODE,

			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW2, (int)eANIM.POINT03,
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW2, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I04,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 50, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.M_I07,
			(int)tCMND.MESS_XSET, 51, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,
			(int)tCMND.SET_MODE,

			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_BATTLE08,
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I07,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 52, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,
			(int)tCMND.SET_MODE,
			(int)tCMND.WAIT,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I07,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 53, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.M_I03,
			(int)tCMND.MESS_XSET, 54, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.M_O03,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,
			(int)tCMND.SET_MODE,
			(int)tCMND.WAIT,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I04,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 55, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.MESS_XSET, 56, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XSET, (int)tANIM.CARD1, (int)eANIM.CARD_I03,
			(int)tCMND.MESS_XSET, 57, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.MESS_XSET, 58, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.M_I01,
			(int)tCMND.MESS_XSET, 59, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.M_O01,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I07,
			(int)tCMND.MESS_XSET, 60, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.M_I04,
			(int)tCMND.MESS_XSET, 61, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.MESS_XSET, 62, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I07,
			(int)tCMND.ANIM_XDEL, (int)tANIM.CARD1, (int)eANIM.CARD_O03,
			(int)tCMND.MESS_XSET, 63, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_BATTLE03,
			(int)tCMND.SET_MODE,
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I04,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_BATTLE01,
			(int)tCMND.MESS_XSET, 64, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -2,
			(int)tCMND.SET_MODE,
			(int)tCMND.WAIT,
			(int)tCMND.WAIT,
			(int)tCMND.WAIT,
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I07,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 65, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,
			(int)tCMND.SET_MODE,

			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW2, (int)eANIM.POINT04,
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW2, -1,
			(int)tCMND.SET_MODE,
			(int)tCMND.WAIT,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I04,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 66, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.MESS_XSET, 67, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,
			(int)tCMND.SET_MODE,
			(int)tCMND.WAIT,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I07,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 68, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.MESS_XSET, 69, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,
			(int)tCMND.SET_MODE,
			(int)tCMND.WAIT,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I07,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 70, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.SET_MODE,
			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_BATTLE09,
			(int)tCMND.MESS_XSET, 71, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -2,
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I07,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 72, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.M_I04,
			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_BATTLE10,
			(int)tCMND.MESS_XSET, 73, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -2,
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,
			(int)tCMND.WAIT,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I07,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 74, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.M_I04,
			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_BATTLE11,
			(int)tCMND.SET_MODE,
			(int)tCMND.MESS_XSET, 75, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.MESS_XSET, 76, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -2,
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_BATTLE10,
			(int)tCMND.WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,
			(int)tCMND.WAIT,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I07,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 77, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.M_I04,
			(int)tCMND.MESS_XSET, 78, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,
			(int)tCMND.WAIT,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.NAVI_I04,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I01,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 79, (int)tCMND.MESS_DISP, (int)tCMND.SET_MODE, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.NAVI_O04,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O01,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,
			(int)tCMND.WAIT,

			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.NAVI_I07,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I01,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 80, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.NAVI_O07,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O01,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,
			(int)tCMND.SET_MODE,
			(int)tCMND.END
		},

		new int[]	//チュートリアル２
		{
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.NAVI15_I01,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I01,
			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 81, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.NAVI15_O01,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.NAVI15_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_HOME01,
			(int)tCMND.MESS_XSET, 82, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_HOME02,
			(int)tCMND.MESS_XSET, 83, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.NAVI15_O02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O01,
			(int)tCMND.ANIM_WDEL, -2,

			(int)tCMND.ANIM_XSET, (int)tANIM.MASK2, (int)eANIM.MASK_I02,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.M_I07,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS2, (int)eANIM.MESS_I02,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_HOME03,
			(int)tCMND.MESS_XSET, 84, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_HOME04,
			(int)tCMND.MESS_XSET, 85, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.M_O07,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.M_I04,
			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.CURSOR_HOME05,
			(int)tCMND.MESS_XSET, 86, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, -1,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.M_O04,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS2, (int)eANIM.MESS_O02,
			(int)tCMND.ANIM_WDEL, -2,

			(int)tCMND.ANIM_XSET, (int)tANIM.MASK1, (int)eANIM.MASK_I01,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK2, (int)eANIM.MASK_O02,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.NAVI15_I02,
			(int)tCMND.ANIM_XSET, (int)tANIM.MESS1, (int)eANIM.MESS_I01,
			(int)tCMND.ANIM_WEND,
			(int)tCMND.MESS_XSET, 87, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.NAVI15_O02,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.NAVI15_I03,
			(int)tCMND.MESS_XSET, 88, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.NAVI15_O03,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI1, (int)eANIM.NAVI15_I02,
			(int)tCMND.MESS_XSET, 89, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI1, (int)eANIM.NAVI15_O02,
			(int)tCMND.ANIM_XSET, (int)tANIM.NAVI2, (int)eANIM.WINDOW_NAVI_IN,
			(int)tCMND.ANIM_XSET, (int)tANIM.ARRW1, (int)eANIM.WINDOW_BONUS_IN,
			(int)tCMND.MESS_XSET, MSG_COUNT, (int)tCMND.MESS_DISP, (int)tCMND.TAPP_WAIT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.NAVI2, (int)eANIM.WINDOW_NAVI_OUT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.ARRW1, (int)eANIM.WINDOW_BONUS_OUT,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MESS1, (int)eANIM.MESS_O01,
			(int)tCMND.ANIM_XDEL, (int)tANIM.MASK1, (int)eANIM.MASK_O01,
			(int)tCMND.ANIM_WDEL, -1,
			(int)tCMND.END
		},
	};

	/// <summary>
	/// Message strings in id order: entry i becomes id i+1 while MSG_BASE is 0, so inserting or
	/// removing a string renumbers every later MESS_XSET reference in tutorialList.
	/// </summary>
	string[] tempMessage = new string[]
	{
		"きゃああああああっ！！",		//0001
		"な、なによこのキモいモンスターは！！\nちょ、こっちに来ないでよ！",	// 0002

		"き、きっとこんな時には白馬に乗ったナイト様が颯爽と登場して助けてくれるんだよねっ！\nそして最後は熱い……",	// 0003

		"……ってそんなこと考えてる場合じゃないよっ！\n誰か助けて～っ！！\n……んにゃ？",	// 0004

		"おおっ、にゃいすたいみんぐ～！\nちょっとそこのあなた～！",	// 0005

		"そう、そこのあなた！\nいまあたし、モンスターに絡まれてるんだけど、助けてくれないかなぁ……？",	// 0006

		"（白馬に乗ったナイト様……には程遠いけどこの際しかたにゃいわね）",	//0007

		"よかった！助けてくれるのね！\nありがとう！",	//0008

		"あたしの名前はココ！\nこの島に住んでる獣人なんだよっ！",	//0009

		"そういえばあなた、この辺じゃ見ない顔だね？\nもしかして、新人のサモンハンターさん？",	// 0010

		"そっか、この島にはさっき着いたばかりなんだね～",	// 0011

		"（うーん、まいったにゃぁ、大丈夫かにゃ……？）",	// 0012

		"よし！\nそれじゃ、あたしがこの島での戦い方を教えるよっ！\nよ～く覚えておいてねっ！",	//0013

		"大丈夫！\nど～んと泥船（？）に乗ったつもりで、サクっとモンスターを倒しちゃお！",	//0014

		"……って、おしゃべりしてる間にモンスターが来てるよっ！\nとりあえず場所を変えよう！",	// 0015

		"近くの森に逃げこもう！\nそこでアイツらを迎え撃とうよっ！",	//0016

		"ここは「ダンジョン」って呼ばれてて、モンスターを倒していくとどんどん次のステージへ進めるようになるんだよっ！",	// 0017

		"こんなドタバタで申し訳ないけど、あなたのサモンハンターデビューだよ！\n最初のステージであのキモいモンスターたちをどーんと倒しちゃおう！",	//0018

		"ダンジョンには他のサモンハンターさんを1人だけ連れていけるんだよ！",	//0019

		"あとね、お友達になってくれた人のユニットを連れて行くと「フレンドスキル」っていうのが使えるようになるよっ！\nとっても強いんだよ！",	// 0020

		"まだ来たばっかりのあなたにはとりあえずあたしのユニットを貸してあげるね！",	// 0021

		"おっ！素敵なユニットたちだね！\nパーティーは５つまで組めるから、これからいろんなユニットと出会っていろんなパーティーを組んでみるのも良いかもねっ！",	//0022

		"よし！じゃあ準備万端だねっ！\nいよいよアイツらを迎え撃つよっ！",	//0023

		"アイツらがあたしに絡んできたモンスターよ！",	//0024
		"今から戦い方を説明するから、サクっとやっつけちゃって！",	// 0025

		"手札に５枚のカードがあるよね？\nあなたたちサモンハンターはこのカードの力で戦うの！",	//0026

		"２枚ある山札のカードの上に「隣り合う数字のカード」を手札から置く事でモンスターに攻撃するの！",	//0027

		"いっぱいカードを置くほどコンボ数が増えてモンスターに与えるダメージが多くなるから覚えておいてね♪",	//0028
		"数字のカードは「A」が「1」、\n「2～10」はそのまま、\n「J」は「11」、「Q」は「12」\n「K」は「13」を表しているよ！",	//0029

		"「とらんぷ」？っていう遊びと同じって聞いたことがあるね！",	//0030

		"って……ニャ？\n隣り合う数字のカードが無いね……",	// 0031

		"大丈夫！\nこんな時は手札の下にある\n【シャッフルボタン】を押すと５回\nまで手札を全部入れ替えられるよ！",	//0032

		"ニャ！良いカードきたきたっ♪\n今回の配られたカードだと手札の\n「4」は山札の「3」に重ねることが出来るよっ！",	//0033

		"それじゃさっそく攻撃してみよ～！\n「4」のカードをつかんで「3」の上まで運んでみてね！",	//0034

		"カードを置いたらタイマーが少しずつ減っていくの。\nタイマーが無くなるまでにいっぱい手札を出そう！",	//0035

		"減ったタイマーはコンボを繋げると少しだけ回復するんだ！\nだから素早く手札を置いていくのが大コンボのポイントだよっ！",	//0036

		"でもね、間違えたカードを置くとタイマーが少し減っちゃうから気をつけてね。",	//0037

		"それじゃ続けて残りのカードも置いてみよう♪",		//0038

		"あれれ、置ける手札がなくなっちゃったね……\nそんな時は手札を画面の下に引っ張ってみてっ！",	//0039

		"今みたいに１枚ずつ交換もできるし\n【シャッフルボタン】を押せば全部交換することもできるよ！",	//0040

		"次は「属性」について説明するね！\nここ、重要なポイントだから、耳をピンっと立ててよく聞いてねっ！",	//0041

		"カードの真ん中の絵は「属性」って呼ばれていて「火、水、地、風」の４タイプがあるんだ！",	//0042

		"ハートマークのカードでコンボをつなげると味方のＨＰが回復するから覚えておいてねっ♪",	//0043

		"モンスターにも「属性」があって\n「火属性」のモンスターは\n「水属性」の攻撃に弱いの！",	//0044

		"実はこの「属性」はね、狙って集めることも出来るんだよ！",	//0045

		"それじゃ、試しにやってみようか！\n一度シャッフルしてみてね♪",	//0046

		"「J」が2枚きたね！\n同じ数字は山札に置く前に手札の中でまとめることが出来るんだ！",	//0047

		"このとき「水のJ」を「火のJ」に重ねると「火J×２になるんだ！\nつまり「火属性」のカードを増やすことができるんだねっ！",	//0048

		"それじゃ早速やってみようか♪",	//0049

		"「J」の上に「×２」って表示されたでしょ？この「J」を山札に置くと「火属性」が「６コンボ」になるんだよっ！",	//0050

		"これで準備完了♪\nそれじゃ手札にあるカードを全部、山札に置いてみてね！",	//0051
		"やったね！１０コンボ達成だね！\nコンボ数が多いほど最後の集計でボーナスコンボが上乗せされるからガンガン狙っていこうねっ！",	//0052

		"やったね！モンスターを１ターンで倒すと「Over Kill」がでるよ！\n実はこのときにしか貰えない戦利品もあるみたい……？",	//0053

		"あ、モンスターを倒した後にもらえる宝箱は、やられちゃうと持って帰れないから注意してね……",	//0054

		"それじゃ最後にとっておきの技をおしえてあげるね！",	//0055
		"実はもう１枚、とっても強いカードがあるんだよ！\nそれはね……",		//0056

		"この【Joker】カード！\nこのカードは山札にある全ての数字に重ねられるスペシャルカード！",	//0057

		"このカードを重ねてコンボをつなげると最後の集計のときに「４属性」全て「＋１コンボ」になるの！お得でしょ～♪",	//0058
		"あ！でもね、山札にある【Joker】に手札の【Joker】を重ねられないから気をつけてね……",	//0059

		"実はこの【Joker】にはもっとすごい能力があるんだっ！",	//0060

		"さっき手札の「J」を２枚重ねたのを覚えてるかな？",	//0061

		"あの時と同じように手札の中で\n【Joker】を重ねてから山札に置くと、究極技が発動するの！！",	//0062

		"とりあえずやってみようか♪\nシャッフルボタンを押してみてね！",	//0063

		"手札のカードが全部【Joker】になったね♪\nそれじゃ【Joker】を一番左に全部重ねちゃおう！",	//0064

		"うん、これで準備ＯＫ～♪\nさっそく重ねた【Joker】を山札に置いてみよう！",	//0065

		"アルティメットジョーカー！\nこんな感じで大コンボになるの！\n重ねた【Joker】の枚数が多いほどコンボ数も多くなるからね～♪",	//0066
		"さらに山札が2か所とも【Joker】になっちゃうスペシャル技なんだっ！うまく組み合わせて超コンボを狙ってみてねっ♪",	//0067

		"おっと、大物が出てきたね……！\nステージＢＯＳＳは強力なモンスターが多いから油断しちゃダメだぞっ！",	//0068
		"あたしが教えたことを思い出して！\nコンボをたくさんつなげて一気に倒しちゃおう！",	//0069

		"にゃ！\nいてて、ダメージ受けちゃったね……",	//0070

		"でも大丈夫だよ！\nパーティーにアイコンが光っている子がいるよね？\nその子をタップしてみて！",	//0071

		"ユニットのアイコンが光っている時はそのユニットのスキルが使えるよ！スキルは回復や攻撃、ダメージＵＰ等いろいろな効果があるんだ！",	//0072

		"このユニットのスキルだとＨＰを回復することができるんだ！\nさっそく使ってみよう！",	//0073

		"うんっ！元気全快～っ♪\nみ・な・ぎ・っ・て・る・にゃ！！",	//0074

		"スキル毎に決まっているターン数があって、それが終わると発動できるよ！タイマーが無くなって攻撃したら「１ターン」だよっ！",	//0075

		"そういえばもう一人スキルを使える子がいるねっ！\nこの子は攻撃系のスキルみたいだから、これでとどめをさしちゃお！",	//0076

		"にゃっしゃ～！\nモンスターを全部やっつけたね！\n思ったよりやるにゃ～ん♪\nおどろいちゃったよ！！",	//0077
		"これだけ戦えればサモンハンターとしての素質は十分だねっ！",	//0078

		"レベルが上がるとパーティーを組む時に必要なコストがアップするよ！",	//0079

		"それじゃモンスターも倒したことだし、あたしの住んでる町に案内してあげるね♪",	//0080

		"ここ「ディール港」の街はサモンハンターが集う拠点でもあるの！\nここにはサモンハンターたちに用意された施設がい～っぱいあるから、簡単に説明するねっ！",	//0081

		"ユニットや装備の「編成」「強化」「限界突破」\n「売却」には【ユニット】からいけるよっ！\nダンジョンに行くパーティーを組んだり、契約したユニットや装備する武器を鍛えたりできるみたい♪",	//0082

		"新しいユニットと契約したいときは【ガチャ】にいってみてね♪",	//0083

		"さっき、一緒にクリアしたダンジョンにはここからいけるよ！\nきっとキミなら天空神殿にも……\nいやっ、なんでもないよ！",	//0084

		"１人では手に負えないような凶悪なモンスターはギルドから討伐依頼が出ることがあるの！すっ～ごく強いからみんなで力を合わせよう！",	//0085

		"モンスターを討伐したときに条件をクリアしていると、いつもと違う報酬をもらえることがあるの！ここではミッション内容も確認できるよ！",	//0086

		"そうそう、今話した場所にはあたしの友だちがいるから、詳しいことはそれぞれの施設でみんなに直接聞いてみてね！",	//0087

		"あたしから教えられるのはこんな感じかな！\n分からないことがあれば下の【その他】からヘルプを確認してねっ！",	//0088

		"今日は本当に助けてくれてありがとう♪\nこれからもこの島でのあなたのサポートをさせてもらうから、よろしくね！",	//0089

		"そうだ、大事なこと忘れてた！\n今日あたしのこと助けてくれたお礼にプレゼントを受け取ってくれないかなぁ……\nほんの気持ちだけど良かったらホームのプレゼントボックスから受け取ってねっ♪"		//0090
	};

	/// <summary>
	/// Steps the script without skipping on each frame, but only while this type is the active
	/// tutorial and start has set RUN.
	/// </summary>
	protected void Update()
	{
		if (isTutorial && tutorialExec == T_STEP.RUN)
		{
			exec(false);
		}
	}

	/// <summary>
	/// チュートリアルの初期設定.
	/// </summary>
	/// <param name="type">Type.</param>
	public void init(int type = 0)
	{
		// Reads the persisted PointB progress record; its step is the value END last saved, which
		// is the finished step plus one.
		t_tutorials tutorials = new TTutorial().getDataByType(TTutorial.TYPE.PointB);
		if (tutorials != null)
		{
			tutorialStep = tutorials.step;
		}
		else
		{
			// With no record yet, progress starts at 0 and is saved at once, and the "tutorial"
			// event is sent only on this first creation.
			tutorialStep = 0;
			new TTutorial().insert(TTutorial.TYPE.PointB, tutorialStep);
			sendGMOMars("tutorial");
		}

		// Raising a lower stored step to type lets a later tutorial start even when earlier ones
		// were never recorded; a higher stored step leaves isTutorial false, so this type is
		// passed over.
		tutorialType = type;
		if (tutorialStep < tutorialType)
		{
			tutorialStep = tutorialType;
		}

		// Animation prefabs are cached only when this type will actually run.
		if (isTutorial)	//チュートリアル中
		{
			Utility.CachePrefab(animTable);
		}
	}

	/// <summary>
	/// チュートリアルの開始.
	/// </summary>
	public void start()
	{
		// Must follow init, since it relies on tutorialStep and tutorialType already being
		// settled; it does nothing when isTutorial is false.
		if (isTutorial)
		{
			// Rebuilt from scratch on each call, so calling start again does not hit a duplicate
			// key in Add.
			tutorialMessage = new Dictionary<int, m_message>();
			for (int i = 0; i < tempMessage.Length; ++i)
			{
				// Example: index 0 becomes id 1 and index 89 becomes id 90.
				m_message tutorialMsg = new m_message(MSG_BASE + i + 1, tempMessage[i]);
				tutorialMessage.Add(tutorialMsg.id, tutorialMsg);
			}

			// Restarts from the first command of the array selected by tutorialStep.
			tutorialExec = T_STEP.RUN;
			tutorialIndex = 0;
			// Example: a UIRoot manualHeight of 1136 gives (1136 - 960) / 2 = 88; at exactly 960
			// the offset is 0, and integer division drops an odd remainder.
			screenHeight = ((transform.root.GetComponent<UIRoot>().manualHeight - 960) / 2);

			// All slots start empty, so the first ANIM_XSET into each slot has nothing to destroy.
			for(int i = 0; i < animBuffer.Length; ++i)
			{
				animBuffer[i] = -1;
			}
		}
	}

	/// <summary>
	/// チュートリアルの進行.
	/// </summary>
	public void next()
	{
		// Called from outside to release the current WAIT. If the script is already at a WAIT it
		// only steps past it. Otherwise it runs every command up to the next WAIT with skip set,
		// so messages show in full and animation and press waits pass at once, and then it steps
		// past that WAIT. At END it stops without running it.
		if (isTutorial)
		{
			while (true)
			{
				// END and WAIT at the current position are handled by this loop rather than passed
				// to exec.
				int cmnd = tutorialList[tutorialStep][tutorialIndex];
				if (cmnd == (int)tCMND.END)
				{
					break;
				}
				else if (cmnd == (int)tCMND.WAIT)
				{
					// After stepping past WAIT, Update resumes the script on the next frame
					// without skipping.
					++tutorialIndex;
					break;
				}
				else
				{
					// With skip set, every command other than END and WAIT completes, so each call
					// advances tutorialIndex and the loop cannot spin in place.
					exec(true);
				}
			};
		}
	}

	/// <summary>
	/// 矢印表示の削除.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void deleteArrow(int id)
	{
		// CURSOR_BATTLE05 is 21, so this looks for the child named "21", which exists only while
		// that cursor prefab is alive.
		int childNo = (int)eANIM.CURSOR_BATTLE05;
		Transform child = transform.Find(childNo.ToString());
		if (child != null)
		{
			// The id is written after a literal 0, so ids 1 to 9 map to suffixes "-01" to "-09".
			child.Find(string.Format("Tutorial_cursol_battle_05-0{0}", id)).gameObject.SetActive(false);
			if (id == 3)
			{
				// Hiding part 3 also moves part 4 to a fixed spot.
				child.Find("Tutorial_cursol_battle_05-04").localPosition = new Vector3(240, -250);
			}
		}
	}

	/// <summary>
	/// 矢印表示の削除2.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void deleteArrow2(int id)
	{
		// Same lookup for the CURSOR_BATTLE01 prefab, the child named "17".
		int childNo = (int)eANIM.CURSOR_BATTLE01;
		Transform child = transform.Find(childNo.ToString());
		if (child != null)
		{
			// The id is zero-based here: id 0 hides part "-01".
			child.Find(string.Format("Tutorial_cursol_battle_01-0{0}", id + 1)).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// GMO マーズ送信.
	/// </summary>
	/// <param name="msg">Message.</param>
	private void sendGMOMars(string msg)
	{
		// Forwards the event name to GMOMarsPlugin.doEvent with two fixed configuration strings;
		// it is called with "tutorial" when the progress record is first created and with
		// "tutorial2" at the end of type 2.
		GMOMarsPlugin.doEvent("YOUR_GMO_MARS_APP_ID", "YOUR_GMO_MARS_SECRET", msg);
	} // sendGMOMars ()

	/// <summary>
	/// 実行制御.
	/// </summary>
	/// <param name="skip">スキップ中は、アニメやウェイトを飛ばす.</param>
	private void exec(bool skip)
	{
		// ANIM_XSET and ANIM_XDEL repeat the loop, so one call handles every consecutive animation
		// command plus the one command after them; any other command ends the call. A command
		// whose condition is not met leaves tutorialIndex unchanged and is tested again on the
		// next call. Example: the start of tutorial 0 spawns three prefabs and then tests
		// ANIM_WEND once in the same frame.
		bool loop;
		do
		{
			int[] list = tutorialList[tutorialStep];

			tCMND cmnd = (tCMND)list[tutorialIndex];

			// Decided before the switch, so only animation commands chain and a waiting command
			// never spins within one frame; MESS_DISP and the TAPP_WAIT after it therefore run in
			// different calls.
			loop = (cmnd == tCMND.ANIM_XSET || cmnd == tCMND.ANIM_XDEL);

			switch(cmnd)
			{
			case tCMND.END:		// チュートリアル終了

				// Only type 2 switches scene when it ends.
				if (tutorialType == 2)
				{
					// If a scene load is already under way, nothing else happens and the index
					// stays on END, so the same test repeats each frame while tutorialExec stays
					// RUN.
					if (SceneLoader.instance.sceanLoaderStart)
					{
						break;
					}

					sendGMOMars("tutorial2"); // GMO マーズ送信

					// Set before the switch request, so the test above stops a second request on
					// later frames.
					SceneLoader.instance.sceanLoaderStart = true;
					SceneLoader.instance.SendMessage("SwitchScene", "Downloader");
				}

				// Saving step + 1 makes the stored step exceed this type, so isTutorial is false
				// for it on the next init.
				new TTutorial().insert(TTutorial.TYPE.PointB, tutorialStep + 1);

				// Stops Update from calling exec again.
				tutorialExec = T_STEP.END;
				Debug.Log("Tutorial : END");
				break;

			case tCMND.ANIM_XSET:	// アニメー設定
				// Logs the eANIM number, the second operand.
				debugLog(cmnd, list[tutorialIndex + 2]);
				setAnimation(list, true);
				// Opcode, slot and animation: three entries.
				tutorialIndex += 3;
				break;

			case tCMND.ANIM_XDEL:	// アニメー削除
				debugLog(cmnd, list[tutorialIndex + 2]);
				// Same layout as ANIM_XSET, but the slot ends up empty and any animation given
				// plays as an unrecorded outgoing object.
				setAnimation(list, false);
				tutorialIndex += 3;
				break;

			case tCMND.ANIM_WEND:	// アニメー待ち
				// With skip the wait passes whatever isAnimation is, which is how next() runs past
				// it.
				if (isAnimation || skip)
				{
					debugLog(cmnd);
					++tutorialIndex;
				}
				break;

			case tCMND.ANIM_WDEL:	// アニメー削除待ち
				// Starts as skip, so fast-forwarding passes without looking at the children.
				bool isDeleted = skip;
				if (!skip)
				{
					if (list[tutorialIndex + 1] < 0)
					{
						// Example: -1 waits for 0 children, so every outgoing object must have
						// gone; -2 waits for 1, leaving room for one object such as a cursor that
						// stays up. Unity completes Destroy at the end of the frame, so a count
						// taken right after XDELs in the same call still includes them and the
						// test passes on a later frame.
						isDeleted = (transform.childCount == ((-list[tutorialIndex + 1]) - 1));
					}
					else
					{
						// A non-negative operand is compared with child names, which are eANIM
						// numbers.
						isDeleted = (transform.Find(list[tutorialIndex + 1].ToString()) == null);
					}
				}
				if (isDeleted)
				{
					debugLog(cmnd);
					// Opcode plus one operand.
					tutorialIndex += 2;
				}
				break;

			case tCMND.POS_SET:
				debugLog(cmnd);
				setPosition(list);
				// Opcode, slot, x and y: four entries.
				tutorialIndex += 4;
				break;

			case tCMND.MESS_XSET:
				debugLog(cmnd, list[tutorialIndex + 1]);
				// The Dictionary indexer throws KeyNotFoundException for an id it lacks, for
				// instance if start has not run or tempMessage has fewer entries than the id.
				messageText = tutorialMessage[list[tutorialIndex + 1]].text;
				messageIndex = 0;
				messageWait = 0f;
				// Hides the message arrow while the new text is typed; it is shown again when
				// MESS_DISP completes.
				setMessageArrow(false);
				tutorialIndex += 2;
				break;

			case tCMND.MESS_DISP:
				// Fetched each frame, since the message prefab can be replaced between commands.
				messageLabel = GetComponentInChildren<UILabel>();
				// A press shows the whole text at once and ends the typing.
				if (Input.GetMouseButtonDown(0) || skip)
				{
					messageLabel.text = messageText;
					setMessageArrow(true);
					++tutorialIndex;
				}
				else
				{
					// Subtracting deltaTime ties the pace to time rather than frames; each time
					// the counter runs out, one more character appears.
					if ((messageWait -= Time.deltaTime) <= 0f)
					{
						// Example: a 40-character message takes about 40 × 0.05 = 2 seconds to
						// appear in full.
						messageWait = 0.05f;
						// When the count reaches the length, the full string is set instead of a
						// substring and the command completes. Example: for "abc", successive
						// steps show "a", "ab", then "abc" and advance.
						if (++messageIndex < messageText.Length)
						{
							messageLabel.text = messageText.Substring(0, messageIndex);
						}
						else
						{
							messageLabel.text = messageText;
							setMessageArrow(true);
							++tutorialIndex;
						}
					}
				}
				break;

			case tCMND.TAPP_WAIT:
				// Needs a new press after MESS_DISP completes, because GetMouseButtonDown is true
				// only in the frame of the press and the two commands run in separate calls.
				if (Input.GetMouseButtonDown(0) || skip)
				{
					debugLog(cmnd);
					setMessageArrow(false);
					++tutorialIndex;
				}
				break;

			case tCMND.SET_MODE:
				// Type 0 expects a DungeonSelect component on the root and other types a Dungeon
				// component; GetComponent returns null when it is absent.
				if (tutorialType == 0)
				{
					transform.root.GetComponent<DungeonSelect>().setTutorialMode();
				}
				else
				{
					transform.root.GetComponent<Dungeon>().setTutorialMode();
				}
				debugLog(cmnd);
				++tutorialIndex;
				break;

			}

		}
		while (loop);
	}

	/// <summary>
	/// デバグログ.
	/// </summary>
	/// <param name="cmnd">Cmnd.</param>
	/// <param name="param">Parameter.</param>
	private void debugLog(FirstTutorial.tCMND cmnd, int param = 0)
	{
		// Logs position, array length, opcode and optional operand.
		Debug.Log(string.Format("tutorialIndex : {0}/{1}={2}, {3}", tutorialIndex, tutorialList[tutorialStep].Length, cmnd, param));
	}

	/// <summary>
	/// アニメーションの生成/削除.
	/// </summary>
	/// <param name="table">Table.</param>
	/// <param name="save">If set to <c>true</c> save.</param>
	private void setAnimation(int[] table, bool save)
	{
		// Reads the slot and animation of the current ANIM_XSET or ANIM_XDEL, destroys whatever
		// the slot held, records the new state, spawns the given prefab as a child named by its
		// number, and then places it.
		int type = table[tutorialIndex + 1];
		int anim = table[tutorialIndex + 2];

		// An empty slot, marked -1, skips the lookup.
		if (animBuffer[type] >= 0)
		{
			Transform child = transform.Find(animBuffer[type].ToString());
			if (child != null)
			{
				Destroy(child.gameObject);
			}
		}

		// An outgoing object spawned by ANIM_XDEL is not recorded, so later slot commands leave it
		// alone; only ANIM_WDEL's child count waits for it to disappear.
		animBuffer[type] = save ? anim : -1;

		// An animation of -1 in ANIM_XDEL only destroys.
		if (anim >= 0)
		{
			// Each spawn clears the flag, so after several spawns ANIM_WEND waits until it is set
			// again after the last one.
			isAnimation = false;

			// The child is named anim.ToString(), which is how animBuffer entries, ANIM_WDEL and
			// deleteArrow find it.
			GameObject go = Utility.CreatePrefab(anim.ToString(), animTable[anim], this.gameObject, -1);

			if (type == (int)tANIM.NAVI1 || type == (int)tANIM.NAVI2)
			{
				// Example: NAVI15_I02 (2) and WINDOW_NAVI_IN (79) keep their prefab position and
				// only lower their "menu" child by screenHeight.
				if (anim <= 7 || anim >= 79)
				{
					go.transform.Find("menu").localPosition += new Vector3(0, -screenHeight);
				}
				else if (anim <= 56)
				{
					// 49 and 50 are NAVI_I04 and NAVI_O04.
					if (anim == 49 || anim == 50)
					{
						go.transform.localPosition = new Vector3(-70, -270);
					}
					else
					{
						go.transform.localPosition = new Vector3(-150, -270);
					}
				}
				else
				{
					// 63 and 64 are M_I04 and M_O04.
					if (anim == 63 || anim == 64)
					{
						go.transform.localPosition = new Vector3(270, 170);
					}
					else
					{
						go.transform.localPosition = new Vector3(220, 170);
					}
				}
				// Sprites whose names start with "bott" keep their depth; the others get 10 for an
				// arriving navigator and 11 for a leaving one. So when ANIM_XDEL on one navigator
				// slot and ANIM_XSET on the other run in the same frame, the leaving navigator
				// draws above the arriving one.
				foreach (UISprite sprite in go.GetComponentsInChildren<UISprite>())
				{
					if (sprite.transform.name.StartsWith("bott") == false)
					{
						sprite.depth = save ? 10 : 11;
					}
				}
			}
			else
			{
				// Prefabs not listed keep the position defined in the prefab.
				switch((eANIM)anim)
				{
				case eANIM.CURSOR_MAP01:
					go.transform.localPosition = new Vector3(0, 60);
					break;
				case eANIM.CURSOR_STAGE01:
					go.transform.localPosition = new Vector3(220, 110);
					break;
				case eANIM.CURSOR_STAGE02:
					go.transform.localPosition = new Vector3(120, -290);
					break;
				case eANIM.CURSOR_BATTLE02:
					go.transform.localPosition = new Vector3(0, -8);
					break;
				case eANIM.CURSOR_BATTLE03:
					// Example: with screenHeight 88 this cursor sits at y = -410 - 88 = -498,
					// following the lower part of a taller layout.
					go.transform.localPosition = new Vector3(0, -410 - screenHeight);
					break;
				case eANIM.CURSOR_BATTLE04:
					go.transform.localPosition = new Vector3(0, -190);
					break;
				case eANIM.CURSOR_BATTLE06:
					go.transform.localPosition = new Vector3(120, -250);
					break;
				case eANIM.CURSOR_BATTLE08:
					go.transform.localPosition = new Vector3(-240, -250);
					break;
				case eANIM.CURSOR_BATTLE09:
					go.transform.localPosition = new Vector3(40, 50);
					break;
				case eANIM.CURSOR_BATTLE10:
					go.transform.localPosition = new Vector3(-114, -48);
					break;
				case eANIM.CURSOR_BATTLE11:
					go.transform.localPosition = new Vector3(120, 50);
					break;
				case eANIM.CARD_I02:
					go.transform.localPosition = new Vector3(0, -80);
					break;
				case eANIM.CARD_I03:
					go.transform.localPosition = new Vector3(0, -80);
					break;
				case eANIM.WINDOW_IN:
				case eANIM.WINDOW_OUT:
					go.transform.localPosition = new Vector3(-16, -160);
					break;
				case eANIM.CURSOR_HOME01:
					// Example: with screenHeight 88 the y is -375 - 88 = -463; HOME02 mirrors it
					// at x = 159.
					go.transform.localPosition = new Vector3(-159, -375 - screenHeight);
					break;
				case eANIM.CURSOR_HOME02:
					go.transform.localPosition = new Vector3(159, -375 - screenHeight);
					break;
				case eANIM.CURSOR_HOME03:
					go.transform.localPosition = new Vector3(0, -120 - screenHeight);
					break;
				case eANIM.CURSOR_HOME04:
					go.transform.localPosition = new Vector3(-200, -160 - screenHeight);
					break;
				case eANIM.CURSOR_HOME05:
					go.transform.localPosition = new Vector3(200, -160 - screenHeight);
					break;
				case eANIM.MASK_I02:
				case eANIM.MASK_O02:
					// MASK_I02 and MASK_O02 share the same offset, so the incoming and outgoing
					// masks line up.
					go.transform.localPosition = new Vector3(0, 0 - screenHeight);
					break;
				case eANIM.WINDOW_BONUS_IN:
					go.transform.localPosition = new Vector3(0, 0 - screenHeight);
					break;
				case eANIM.WINDOW_BONUS_OUT:
					go.transform.localPosition = new Vector3(0, 0 - screenHeight);
					break;
				}
			}

			// The in and out bonus windows get the same three texts, written to labels txt01 to
			// txt03 under the matching in or out path.
			if (anim == (int)eANIM.WINDOW_BONUS_IN || anim == (int)eANIM.WINDOW_BONUS_OUT)
			{
				string path = string.Format("Tutorial_window_15_10_bonus_{0}/txt", anim == (int)eANIM.WINDOW_BONUS_IN ? "in" : "out");
				Utility.SetLabelText(go, path + "01", "クリスタル×5\n様々な用途で使用出来る\n不思議な宝石");
				Utility.SetLabelText(go, path + "02", "2000ガチャP\nユニットガチャが回せる");
				Utility.SetLabelText(go, path + "03", "10,000G\n強化や限界突破に使用\nするこの世界の通貨");
			}
		}

		// Logs the child count after each change, the value ANIM_WDEL tests.
		Debug.Log(string.Format("Child Count : {0}", transform.childCount));
	}

	/// <summary>
	/// アニメーションの位置設定.
	/// </summary>
	/// <param name="table">Table.</param>
	private void setPosition(int[] table)
	{
		// Operands are the slot, then x and y as integers, used as a local position with z left at
		// 0.
		int type = table[tutorialIndex + 1];
		Vector3 position = new Vector3(table[tutorialIndex + 2], table[tutorialIndex + 3]);

		// An empty slot makes this a Find for "-1", which matches no spawned prefab, so nothing
		// moves.
		Transform child = transform.Find(animBuffer[type].ToString());
		// A Transform converts to false when no object was found.
		if (child)
		{
			child.localPosition = position;
		}
	}

	/// <summary>
	/// メッセージの矢印状態設定.
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	private void setMessageArrow(bool enabled)
	{
		// The arrow is looked up under the parent of the first UILabel found under this object.
		messageLabel = GetComponentInChildren<UILabel>();
		Transform arrow = messageLabel.transform.parent.Find("Tutorial_message_01_in_yazirusi_on");
		// When the arrow object is absent, the call changes nothing.
		if (arrow != null) {
			arrow.gameObject.SetActive(enabled);
		}
	}
}

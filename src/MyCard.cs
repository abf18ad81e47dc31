/*
 * Controls one card in the player's hand row. Awake finds the Dungeon, Battle and PanelCard, and
 * Start takes the card's slot id from the GameObject name, which fixes its home x at -240 + id *
 * 120. Dragging moves the card with the touch. On release, OnPress plays it through PanelCard,
 * merges it onto a matching card, reshuffles it when dropped low enough, or tweens it home.
 * Drawing a card goes through init and shuffleMyCard, which also keep PanelCard's NG card list in
 * step with the hand.
 */
using System.Collections;
using UnityEngine;

public class MyCard : MonoBehaviour
{
	// カードサイズ
	private const int CARD_OVERLAP_Y  = 80;			// カード　ドラッグ中判定(Y座標)
	/// <summary>
	/// A card released at or below y -100 may reshuffle (see isShuffleCard); a release above y 80
	/// is instead a play attempt.
	/// </summary>
	private const int CARD_SHUFFLE_Y  = -100;		// カード　シャッフル判定(Y座標)
	/// <summary>
	/// Starting x limit of the first overlap search; OVERLAP_DIST_M is how far from its slot a card
	/// must be before the wider search runs.
	/// </summary>
	private const int OVERLAP_DIST_X  = 120 - 5;	// カードＶＳカード　重なり具合判定(X座標)
	private const int OVERLAP_DIST_Y  = 100;		// カードＶＳカード　重なり具合判定(Y座標)
	public	const int OVERLAP_DIST_M  = 40;			// カードＶＳカード　重なり具合判定(X座標)


	[SerializeField] private GameObject	animFire;	// 燃えるプレハブ

    private Dungeon             dungeon;	// ダンジョン
    private Battle              battle;		// 戦闘
    private PanelCard           panCard;	// カードパネル

    public  CardInfo			card;		// 手持ちのカード
    private MyCard				overCard;	// 重なっているカード

    public  int					id;			// カードのreal_id
    /// <summary>
    /// True while returnCard's tween runs; OnDrag and isOverlapMyCard ignore the card until the
    /// tween ends.
    /// </summary>
    public  bool                isReturn;	// カード完全戻るまでハマりとめ
    public  bool                isDrag;		// ドラッグしている時はtrue
    /// <summary>
    /// Sealed cards are never chosen as merge targets in isOverlapMyCard.
    /// </summary>
    public  bool				msSealed = false;	// shfuller 対象ガード TRUE


	//////////////////////////////////////////
	// ノンジョーカー　出現率
	//////////////////////////////////////////
	private static readonly int[] nextJoker = new int[] {
		5,
		10,
		15,
		20,
		25
	};


	//////////////////////////////////////////
	// 起動時
	//////////////////////////////////////////
	protected void Awake()
	{
		this.dungeon  = GameObject.Find("UI Root").GetComponent<Dungeon>();
        this.battle   = GameObject.Find("PanelBattle").GetComponent<Battle>();
        this.panCard  = GameObject.Find("PanelCard").GetComponent<PanelCard>();
	}

	//////////////////////////////////////////
	// 更新前初期化
	//////////////////////////////////////////
	protected void Start()
	{
		// Convert.ToInt32 throws if the name is not an integer, so each card object must be named
		// by its slot number.
		this.id		  = System.Convert.ToInt32(this.name);	// gameobjectの名前をintに変換
	}

	//////////////////////////////////////////
	// カード１枚のみシャッフル
	//////////////////////////////////////////
	public void newCard(int ypos, bool same = false)
	{
		// Depth 0 is used, and returnCard then slides the card from ypos to its home at y 0; a
		// ypos of -290 makes the new card rise from below.
		this.init(ypos, 0, same);

		this.returnCard();

		// チュートリアル用なら主人公カードを押せないようにOFF
		if (dungeon.tutorialFlg == true && dungeon.tutorialStep != 36) {
			// In the tutorial the collider stays off except at step 36, so the card cannot be
			// touched.
			Utility.SetBoxColliderEnabled(gameObject, false);
		}
    }


	//////////////////////////////////////////
	// カード初期化・データ書き換え
	//////////////////////////////////////////
	public void init(int ypos, int depth, bool same = false)
	{
		// Example: id 2 sits at x 0 and id 0 at x -240.
		this.transform.localPosition = new Vector3(-240 + this.id * 120, ypos);		// カード座標初期化
		this.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);					// カードスケール初期化
		this.isReturn = false;
		this.overCard = null;

		// NGカードのチェックはここで
		shuffleMyCard(ypos != 0, same);
        // shuffleMyCard has just replaced card, and jokers are only possible when ypos is not 0,
        // so newCard(0) never yields one. The new card is then added to the NG list.
        this.panCard.addNgCard(this.card);										// 変えられないカードを記録
		this.dispCard(depth);
	}


	//////////////////////////////////////////
	// ドラッグ中
	//////////////////////////////////////////
	protected void OnDrag(Vector2 delta)
	{
		if (this.isReturn == false)
		{
			// 時間切れなら戻す
			if (this.dungeon.timeupFlg && this.dungeon.isCardBattle)
			{
				// When time is up in a card battle, any drag sends the card home.
				this.returnCard();
			}
			else
			{
				// Only the first drag event stops the guide and plays the pickup sound; isDrag is
				// reset by each press.
				if (!this.isDrag)
				{
					panCard.cguide.stop();
					SoundManager.Instance.PlaySE(SE_NUM.SE_19);
				}

				this.isDrag = true;
				Vector2 draggedPos = UICamera.lastTouchPosition;
				// The last touch point is converted to world space and only x and y follow it, so
				// the card keeps its z.
				Vector2 worldPos = (Vector2)UICamera.currentCamera.ScreenToWorldPoint(draggedPos);
				this.transform.position = new Vector3(worldPos.x, worldPos.y, this.transform.position.z);
			}
		}
	}


	//////////////////////////////////////////
	// カードが放されたとき 被りの判定 戻るとき
	//////////////////////////////////////////
	public void	OnPress(bool pressed)
    {
        if (pressed)
        {
			if (this.dungeon.playEasy)
			{ this.panCard.cguide.stop(); }
			// Pressing clears isDrag and lifts the card to depth 20 so it draws above the row.
			isDrag = false;
            this.panCard.setMyCardDepth(gameObject, 20);
        }
        // 放したとき オートモード オートオン 動かしてなければ
        else if (!this.panCard.autoBattleFlg && !this.dungeon.playEasy && !this.isDrag)
        {
            // A release without dragging, outside auto and easy modes, just sends the card home.
            this.returnCard();
        }
        else
        {
            if (this.dungeon.tutorialFlg == false || this.dungeon.tutorialStep == 36)
            {
                this.panCard.cguide.start();
            }

            // シャッフルドラッグの処理 上下判定はドラッグ出されたら直接位置を変更するように
            if (! this.isDrag || this.transform.localPosition.y > CARD_OVERLAP_Y)
            {
                // An undragged release (only reachable in auto or easy mode) or one above y 80
                // tries to play the card; if PanelCard refuses, the card goes home.
                if (this.panCard.intoPlayCard(this) == false)
                { this.returnCard(); }
            }
            else
            {
				this.overCard = this.isOverlapMyCard();
                if (this.overCard != null)
                {
                    // カードを重ねる演出
                    this.panCard.moveCard = this.overCard.card.id;
                    // The card scales to 1 and slides onto the target's slot in 0.07 s; moveCard
                    // marks the target meanwhile and is cleared to -1 when the tween ends.
                    Utility.SetTweenScale(this.gameObject,0.07f,Vector3.one);
                    Utility.SetTweenPosition(this.gameObject, 0.07f, new Vector3(-240 + overCard.id * 120, 0f), () => {
                        // Rechecked because init clears overCard, so a card redrawn before the
                        // tween ends skips the merge.
                        if (this.overCard != null)
                        {
                            // レベルアップ演出　実データ書き換え
                            this.overCard.card.overlap += this.card.overlap;
                            if (this.overCard.card.overlap > 5)
                            {
								// Levels add up and cap at 5: merging a level 3 card onto a level
								// 4 card gives 5.
								this.overCard.card.overlap = 5;
                            }
                            // overlapと通常カードと交換するジョーカー
                            if (this.overCard.card.attrib == ATTRIBUTE.ALL && this.overCard.card.number < this.card.number)
                            {
                                // A joker target takes the higher number of the two.
                                this.overCard.card.number = this.card.number;
                                Utility.SetSprite(this.overCard.gameObject,"SpriteCard",this.overCard.card.getCardImage());
                            }
                            this.overCard.dispOverlap();

							dungeon.nextTutorial(this.card.id);
                            this.panCard.overlapNgCardWithBeforeCardPos(this.card.id, this.overCard.card.id);

                            SoundManager.Instance.PlaySE(SE_NUM.SE_MIX_1);
							// The dragged card is used up: a fresh card rises from y -290, and the
							// timer bonus is recalculated afterwards.
							newCard(-290, false);
                            this.panCard.calcAddTimer();
                        }
                        this.panCard.moveCard = -1;
                    });
                }
                //  PLAYCARDが空いてない場合 or すでにシャッフル後の場合
                else if (! this.isShuffleCard)
                { this.returnCard(); }
                // 他はカードシャッフル
                else
                {
					// The tutorial allows this shuffle only at steps 11 and 36; otherwise the card
					// returns.
					if (dungeon.tutorialFlg && dungeon.tutorialStep != 11 && dungeon.tutorialStep != 36) {
						// チュートリアル時は他のカードはシャッフルさせない
						returnCard();
    				} else {
	                    // The old card leaves the NG list before newCard draws a replacement that,
	                    // with same set, avoids its previous number.
	                    this.panCard.removeNgCard(this.card);
						newCard(-290, true);
						dungeon.nextTutorial(0);
    				}
                }
            }
        }
    }


    //////////////////////////////////////////
    // ドラッグされた時に動く(end)
    //////////////////////////////////////////
    public void autoShuffleComplete()
    {
        this.panCard.moveCard = -1;
        // isDrag is forced on so OnPress skips the plain return branch and runs the full drop
        // logic at the card's current position.
        this.isDrag = true;
        this.OnPress(false);
    }


    //////////////////////////////////////////
    // ドラッグされた時に動く(update)
    //////////////////////////////////////////
	private void autoShuffleUpdate(float value)
    {
		// Moves the card vertically only, leaving x and z unchanged.
		Vector3 pos = transform.localPosition;
		pos.y = value;
		transform.localPosition = pos;
    }

    
    //////////////////////////////////////////
	// シールが適用された時 実データ書き換え → 火エフェクト → 見た目 実データの資料
	//////////////////////////////////////////
	public IEnumerator cardChangeOfSealed()
    {
        // The fire effect starts first, and the card data changes after 0.1 s.
        Utility.CreatePrefab("Fire", animFire, gameObject, 14);
        yield return new WaitForSeconds(0.1f);
        // レベル１　通常カードだったら
        if (this.card.overlap <= 1)
        {
            // A level 1 card is replaced outright, and ypos 0 rules out a joker.
            this.panCard.removeNgCard(this.card);
            this.newCard(0);
        }
        // レベルアップカードだったら
        else {
            // A merged card keeps its level but takes the attribute of the first NG entry with its
            // id and a different attribute. If no such entry exists, the card is only redrawn.
            foreach (CardInfo ci in this.panCard.ngCardList)
            {
                if (this.card.id == ci.id && this.card.attrib != ci.attrib)
                {
                    this.card.attrib = ci.attrib;
                    break;
                }
            }
            this.dispCard(0);
        }
    }


	//////////////////////////////////////////
	// カード表示
	//////////////////////////////////////////
	public void	dispCard(int depth)
	{
		Utility.SetSprite(gameObject, "SpriteCard", card.getCardImage(), depth + 1);
		dispOverlap();
	}

	public void dispOverlap()
	{
		// This local hides the card field; it is the card sprite, whose depth places the overlap
		// sprite one above it, or at 1 if the sprite is missing.
		UISprite card = Utility.GetObject<UISprite>(gameObject, "SpriteCard");
		int d = card == null ? 0 : card.depth;
		// The overlap sprite is reset at that depth first, then given a level sprite only when the
		// level is above 1.
		Utility.SetSprite(gameObject, "SpriteOverlap", null, d + 1, false);

		if (this.card.overlap > 1)
		{
			Utility.SetSprite(gameObject, "SpriteOverlap", "cd_cnt_" + this.card.overlap + "-hd");
		}
	}


	//////////////////////////////////////////
	// カード表示/非表示
	//////////////////////////////////////////
	public void	display(bool enabled)
	{
		Utility.SetVisible<UISprite>(gameObject, new string[] { "SpriteCard", "SpriteOverlap" }, enabled);
	}


	//////////////////////////////////////////
	// 戻すアニメーション演出
	//////////////////////////////////////////
	public void returnCard()
	{
		// isReturn stays true for the 0.07 s tween, blocking drags and overlap checks until the
		// card is home.
		this.isDrag = false;
		this.isReturn = true;
        
		Utility.SetTweenScale(gameObject, 0.07f, new Vector3(0.8f, 0.8f, 0.8f));
		Utility.SetTweenPosition(gameObject, 0.07f, new Vector3(-240 + this.id * 120, 0f), () => {
			// On arrival the tween components are removed, scale and depth 0 are restored, and the
			// set sound plays.
			this.isReturn = false;
			Destroy(this.gameObject.GetComponent<TweenPosition>());
			Destroy(this.gameObject.GetComponent<TweenScale>());
			this.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			this.panCard.setMyCardDepth(gameObject, 0);
            SoundManager.Instance.PlaySE(SE_NUM.SE_CARD_SET);
        });
	}


	//////////////////////////////////////////
	// シャッフル可能ならtrue それ以外false
	//////////////////////////////////////////
	private bool isShuffleCard
	{
		get {
			// Outside the timer, ultimate view and auto battle, checkShuffleCount returning true
			// forbids the shuffle.
			if (! dungeon.isTimerRunning && ! this.panCard.isUltimateView && ! this.panCard.autoBattleFlg)
			{
				// シャッフル処理
				if (this.panCard.checkShuffleCount() == true)
					return false;
			}

			// Y座標がシャッフル判定以下ならシャッフル
			if (this.transform.localPosition.y > CARD_SHUFFLE_Y)
			{
				// Otherwise the card must be dropped at y -100 or lower; y -120 shuffles and y -90
				// does not.
				return false;
			}
			return true;
		}
	}


	//////////////////////////////////////////
	// 重なりの判定
	//////////////////////////////////////////
	private MyCard	isOverlapMyCard()
	{
		// A returning card never merges.
		if (this.isReturn)
			return null;

		// 閾値
		MyCard	mc			= null;				// 最終的に重ねるカードの情報
		// Each hit lowers maxDistX to its dx, so the nearest target in x wins among those under
		// 115 apart in x and under 100 apart in y.
		int		maxDistX	= OVERLAP_DIST_X;	// 重なり閾値(X座標)

		// 他のカードと比較
		foreach (MyCard emc in this.panCard.myCards)
		{
			if( emc != null && this.id != emc.id && !emc.msSealed )
			{
				// X,Y座標差分
				int dx	= (int)Mathf.Abs(this.transform.localPosition.x - emc.transform.localPosition.x);
				int dy	= (int)Mathf.Abs(this.transform.localPosition.y - emc.transform.localPosition.y);

				if( dy < OVERLAP_DIST_Y	&&	dx < maxDistX	&&	this.checkOverlap(emc)	)
				{
					mc        = emc;
					maxDistX  = dx;
				}
			}
		}

		// If nothing was close but the card has moved more than 40 from its slot, the search
		// widens to any matching card within y 100, again keeping the nearest in x.
		if( mc == null  &&  Mathf.Abs(-240 + this.id * 120 - this.transform.localPosition.x) > OVERLAP_DIST_M )
		{
			maxDistX = 960;

			foreach (MyCard emc in this.panCard.myCards)
			{
				if( emc != null && emc.card != null && this.id != emc.id  &&  ! emc.msSealed  &&  this.checkOverlap(emc) )
				{
					// X,Y座標差分
					int dx = (int)Mathf.Abs(this.transform.localPosition.x - emc.transform.localPosition.x);
					int dy = (int)Mathf.Abs(this.transform.localPosition.y - emc.transform.localPosition.y);

					if (dy < OVERLAP_DIST_Y && dx < maxDistX)
					{
						mc       = emc;
						maxDistX = dx;
					}
				}
			}
		}
		return mc;
	}


	//////////////////////////////////////////
	// 重ねられるカードか判定
	//////////////////////////////////////////
	private bool checkOverlap(MyCard mc)
	{
		// Two jokers merge while the target is below level 5.
		if( card.attrib == ATTRIBUTE.ALL  &&  mc.card.attrib == ATTRIBUTE.ALL  &&  mc.card.overlap < 5 )
			return true;

		// Two non-jokers merge when their numbers match, whatever their attributes; a joker and a
		// non-joker never merge.
		if ( card.attrib != ATTRIBUTE.ALL  &&  mc.card.attrib != ATTRIBUTE.ALL  &&  mc.card.number == card.number )
			return true;

		return false;
	}


	//////////////////////////////////////////
	// シャッフル処理
	//////////////////////////////////////////
	private void shuffleMyCard(bool isJoker, bool same = false)
	{
		// Resumed battles rebuild the card from saved data instead of drawing a new one.
		if( battle.tmResume.isResumeCard )
		{
			ResumeCard resume = battle.tmResume.getCard(this.id);
			this.card = new CardInfo(this.id, resume);
			if(resume.overlap > 1) {
				int ngcard = resume.ngcard;
				// A level n card adds n - 1 NG entries; level 3 adds two, using bits 0-3 and then
				// bits 4-7 of ngcard.
				for(int i=1; i<resume.overlap; i++) {
					CardInfo ngCard = new CardInfo(this.card.id, resume);
					if (resume.attrib != ATTRIBUTE.ALL)
					{
						// Each further level reads its attribute from the next 4 bits of ngcard,
						// low bits first; jokers keep ATTRIBUTE.ALL.
						ngCard.attrib = (ATTRIBUTE)(ngcard & 0x0F);
					}
					this.panCard.addNgCard(ngCard);
					ngcard = ngcard >> 4;
				}
			}
			return;
		}

        // num is the previous number to avoid, and cnt limits how often that avoidance is retried.
        var num = this.card == null ? 0 : this.card.number;
        int cnt = 10;

		this.card = new CardInfo(this.id);
        for (; ; )
        {
            // チュートリアルは一定時間シャッフルさせない
            if (this.dungeon.tutorialFlg && this.battle.tmResume.turnNow < 3)
            {
                // Tutorial turns 0 to 2 use fixed cards.
                this.tutorialMyCardShuffle();
                break;
            }
            else if (isJoker && this.isJokerPicup())
            {
                this.card.attrib = ATTRIBUTE.ALL;
				this.card.number = 0;
				// Range(0, 1000) gives 0 to 999, so in the GORGEOUS event 301 in 1000 jokers
				// become number 1.
				if (this.battle.eventId == Dungeon.EVENT.GORGEOUS && Random.Range(0, 1000) <= 300)
				{
					this.card.number++;
				}
                break;
            }
            else
            {
                this.card.number = CardInfo.Number;
                //  さっきのカード表記と被ってるならシャッフルし直す。10度引いても無理なら false
                if (same && this.card.number == num)
                {
                    // cnt starts at 10 and reaches -1 on the 11th repeat, after which a repeated
                    // number is accepted.
                    if (--cnt < 0) same = false;
                    continue;
                }

                // 中央のカード表記を２つ選ぶ
                if (this.isInCard())
                {
                    // The loop repeats until the number passes isInCard and the drawn attribute is
                    // not already in the NG list.
                    this.card.attrib = CardInfo.Attribute(this.panCard.msSealedAttrib,this.panCard.usCardAttrib,panCard.usCardRate);
                    if (!this.panCard.isNgCard(this.card)) break;
                }
            }
        }
	}


    // シャッフルでジョーカーがピックアップされた
    private bool isJokerPicup()
	{
        if (!this.panCard.isUltimateView)
        {
            int n = this.panCard.getJokerCount();
            // n is the count of jokers already held; with one held, 10 joker combos are needed.
            // The combo count resets when a joker is granted, and none is granted with 5 held or
            // during the ultimate view.
            if (n < 5 && this.battle.tmResume.jokerCombos >= nextJoker[n])
            {
                this.battle.tmResume.jokerCombos = 0;
                return true;
            }
        }
		return false;
	}

    //////////////////////////////////////////
    // 各カードが中央のカード表記に近いか判定
    //////////////////////////////////////////
    private bool isInCard()
    {
        // dx0 and dx1 are the distances from this number to the two board cards.
        int dx0 = Mathf.Abs(panCard.onBoard[0].number - this.card.number);
        int dx1 = Mathf.Abs(panCard.onBoard[1].number - this.card.number);

        // 中央のカードが重なる確率
        int rate = UnityEngine.Random.Range(0, 10000);
		int pers;

		// pers is a percentage that is later scaled to 0-10000. It is 50 at combo 0, 60 for 1-20,
		// 55 for 21-30, 50 for 31-40 and 45 from 41.
		if (panCard.shuffleCount >= 3) {
			// シャッフル３回目以降は、必ずコンボのボードと被るカードを表示
			pers = OVERLAP_DIST_Y;
		} else if (this.battle.isDekirumonDn) {
			pers = 45;
			if (panCard.comboNowNum < 41) {
				if (panCard.comboNowNum >= 31) {
					pers = 50;
				} else if (panCard.comboNowNum >= 21) {
					pers = 55;
				} else if (panCard.comboNowNum >= 1) {
					pers = 60;
				} else {
					pers = 50;
				}
			}
		} else {
			pers = 45;
			if (panCard.comboNowNum < 41) {
				if (panCard.comboNowNum >= 31) {
					pers = 50;
				} else if (panCard.comboNowNum >= 21) {
					pers = 55;
				} else if (panCard.comboNowNum >= 1) {
					pers = 60;
				} else {
					pers = 50;
				}
			}
		}
		// 敵の表示カードに近いカードが出る確率 1UP 10 表記
		pers = (pers + panCard.usCardPlus) * OVERLAP_DIST_Y;

        // With pers 60 and usCardPlus 0, the roll passes on 0-6000, about 60%; from the third
        // shuffle with usCardPlus 0, pers is 10000 and the roll always passes. A pass accepts a
        // number 0, 1 or 12+ away from either board card, and a miss accepts 0-2 or 11+; with
        // board cards 5 and 9, a 7 is rejected on a pass and accepted on a miss.
        return rate <= pers
			? !(1 < dx0 && dx0 < 12 && 1 < dx1 && dx1 < 12)
			: !(2 < dx0 && dx0 < 11 && 2 < dx1 && dx1 < 11);
	}
		

	// チュートリアルカードシャッフル 右から順番に0,1,2,3,4
	private void tutorialMyCardShuffle()
	{
		// Numbers are fixed per tutorial step and slot; steps or slots not listed keep the values
		// from new CardInfo(id).
		int step = dungeon.tutorialStep;
		if (battle.tmResume.turnNow <= 1) {
			switch (step) {
			case 0:
				switch (id) {
				case 0:
					card.attrib = ATTRIBUTE.FIRE;
					card.number = 0;
					break;
				case 1:
					card.attrib = ATTRIBUTE.ICE;
					card.number = 4;
					break;
				case 2:
					card.attrib = ATTRIBUTE.EARTH;
					card.number = 5;
					break;
				case 3:
					card.attrib = ATTRIBUTE.WIND;
					card.number = 9;
					break;
				case 4:
					card.attrib = ATTRIBUTE.ICE;
					card.number = 0;
					break;
				}
				break;
			case 3:
				switch (id) {
				case 0:
					card.attrib = ATTRIBUTE.WIND;
					card.number = 0;
					break;
				case 1:
					card.attrib = ATTRIBUTE.ICE;
					card.number = 3;
					break;
				case 2:
					card.attrib = ATTRIBUTE.EARTH;
					card.number = 4;
					break;
				case 3:
					card.attrib = ATTRIBUTE.WIND;
					card.number = 8;
					break;
				case 4:
					card.attrib = ATTRIBUTE.ICE;
					card.number = 9;
					break;
				}
				break;
			case 5:
				card.attrib = ATTRIBUTE.ICE;
				card.number = 1;
				break;
			case 8:
			case 9:
			case 10:
				switch (id) {
				case 2:
					card.attrib = ATTRIBUTE.EARTH;
					card.number = 2;
					break;
				case 3:
					card.attrib = ATTRIBUTE.WIND;
					card.number = 6;
					break;
				case 4:
					card.attrib = ATTRIBUTE.EARTH;
					card.number = 11;
					break;
				}
				break;
			case 11:
				card.attrib = ATTRIBUTE.FIRE;
				card.number = 3;
				break;
			case 14:
				switch (id) {
				case 0:
					card.attrib = ATTRIBUTE.FIRE;
					card.number = 10;
					break;
				case 1:
					card.attrib = ATTRIBUTE.ICE;
					card.number = 10;
					break;
				case 2:
					card.attrib = ATTRIBUTE.EARTH;
					card.number = 11;
					break;	
				case 3:
					card.attrib = ATTRIBUTE.WIND;
					card.number = 12;
					break;
				case 4:
					card.attrib = ATTRIBUTE.HEAL;
					card.number = 0;
					break;
				}
				break;
			case 16:
				card.attrib = ATTRIBUTE.ICE;
				card.number = 2;
				break;
			case 17:
			case 18:
			case 19:
				switch (id) {
				case 0:
					card.attrib = ATTRIBUTE.FIRE;
					card.number = 6;
					break;
				case 1:
					card.attrib = ATTRIBUTE.ICE;
					card.number = 7;
					break;
				case 2:
					card.attrib = ATTRIBUTE.EARTH;
					card.number = 8;
					break;
				case 3:
					card.attrib = ATTRIBUTE.HEAL;
					card.number = 10;
					break;
				case 4:
					card.attrib = ATTRIBUTE.WIND;
					card.number = 0;
					break;
				}
				break;
			}		
		} else if (battle.tmResume.turnNow == 2) {
			if (step == 24) {
				// At step 24 of turn 2, every slot gets a joker.
				card.attrib = ATTRIBUTE.ALL;
				card.number = 0;
			} else {
				switch (id) {
				case 0:
					card.attrib = ATTRIBUTE.ICE;
					card.number = 7;
					break;
				case 1:
					card.attrib = ATTRIBUTE.ICE;
					card.number = 8;
					break;
				case 2:
					card.attrib = ATTRIBUTE.EARTH;
					card.number = 8;
					break;
				case 3:
					card.attrib = ATTRIBUTE.FIRE;
					card.number = 9;
					break;
				case 4:
					card.attrib = ATTRIBUTE.WIND;
					card.number = 6;
					break;
				}
			}
		}
	}

}

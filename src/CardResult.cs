/*
 * Plays the card result sequence. startResult builds one hidden row for each attribute from FIRE
 * to HEAL. Update then drives execCardResult as a step machine: it shows each attribute's icon and
 * cards, collects and fades the cards with an impact effect and sound, and prints each attribute's
 * count. It then shows the max combo and sends it to the icons through To and From effects. Update
 * counts resultWait down before each step, and cattrib and cindex carry the current attribute and
 * card between frames; END destroys the rows and reports COMBO_VIEW_END to the Dungeon.
 */
using UnityEngine;
using System.Collections;

public class CardResult : MonoBehaviour
{
    /// <summary>
    /// Steps run in declared order, and Update compares them with &lt; and &lt;=, so reordering the
    /// values changes which steps a click skips.
    /// </summary>
    enum RESULT_STEP
    {
        NONE,

        VIEW_ICON,
        VIEW_CARD,
        COLLECT_CARD,
        DEL_CARD,
        VIEW_NUM,
        MAX_COMBO,
        TO_ICON,
        ADD_COMBO,
        FROM_ICON,
        ICON_UP,

        END_WAIT,
        END,
    }

    [SerializeField] GameObject		prefabResult;
    [SerializeField] GameObject		prefabCard;
    /// <summary>
    /// The three effect arrays are indexed by the attribute's value minus one wherever they are
    /// used.
    /// </summary>
    [SerializeField] GameObject[]	effectImpact;
    [SerializeField] GameObject[]	effectTo;
    [SerializeField] GameObject[]	effectFrom;
    Dungeon		dungeon;
    Battle		battle;
    PanelCard	panCard;

    /// <summary>
    /// cattrib is the attribute the current step works on; cindex is the next card to show from
    /// that attribute's list.
    /// </summary>
    ATTRIBUTE			cattrib;
    int				cindex;
    RESULT_STEP		resultStep;
    /// <summary>
    /// Seconds left before execCardResult runs again; zero means it runs on the next frame.
    /// </summary>
    float			resultWait;

    /// <summary>
    /// Sets the step and its delay together; callers that leave out wait run the new step on the
    /// next frame.
    /// </summary>
    void nextStep(RESULT_STEP step, float wait = 0)
    {
        resultStep = step;
        resultWait = wait;
    }

    protected void Start()
    {
        // Looks up the Dungeon on the scene root and the Battle and PanelCard panels by object
        // name; the steps depend on all three.
        dungeon  = transform.root.GetComponent<Dungeon>();
        battle	 = GameObject.Find("PanelBattle").GetComponent<Battle>();
        panCard  = GameObject.Find("PanelCard").GetComponent<PanelCard>();

        // Hides any leftover MaxCombo and keeps the machine idle until startResult is called.
        resetMaxCombo();
        prefabCache();
        nextStep(RESULT_STEP.NONE);
    }

    void prefabCache()
    {
        Utility.CachePrefab(prefabResult);
        Utility.CachePrefab(prefabCard);
        Utility.CachePrefab(effectImpact);
        Utility.CachePrefab(effectTo);
        Utility.CachePrefab(effectFrom);
    }

    public void startResult()
    {
        // Puts the Dungeon into its wait step; the END step later releases it with COMBO_VIEW_END.
        dungeon.waitStep();

        // Rows start at x -360, y 0 and move down 100 per attribute, so the third row sits at y
        // -200.
        Vector3 pos = new Vector3(-360, 0);
        for (ATTRIBUTE at = ATTRIBUTE.FIRE; at <= ATTRIBUTE.HEAL; at++)
        {
            // Each row is named after its attribute, and later steps find it and its ccCard,
            // ccCount, ccSpriteX and Effect children by that name.
            GameObject prefab = Utility.CreatePrefab(at.ToString(), prefabResult, gameObject, 13);
            prefab.transform.localPosition = pos;
            pos.y -= 100;

            Utility.SetLayer(prefab, "Effect", 14);
            Utility.SetSprite(prefab, "ccIcon", string.Format("at_icon0{0}-hd", (int)at));
            // Rows and their parts start hidden; VIEW_ICON and setCardNummber reveal them.
            prefab.SetActive(false);
            Utility.SetActive(prefab, new string[] { "ccCard", "ccIcon", "ccCount", "ccSpriteX" }, false);
        }

		SoundManager.Instance.PlaySE(SE_NUM.SE_SLIDE);

        cattrib = ATTRIBUTE.FIRE;
        nextStep(RESULT_STEP.VIEW_ICON);
    }

    protected void OnClick()
    {
        Debug.Log("OnClick");
    }

    // Update is called once per frame
    protected void Update()
    {
        // Clicks are ignored while idle. Before COLLECT_CARD, a click runs the steps back to back,
        // ignoring their waits, until every icon and card is shown, then pauses half a second.
        // Later, a click moves the skill window and jumps to END.
        if (resultStep != RESULT_STEP.NONE && Input.GetMouseButtonDown(0))
        {
            if (resultStep < RESULT_STEP.COLLECT_CARD)
            {
                while (resultStep < RESULT_STEP.COLLECT_CARD)
                {
                    execCardResult();
                }
                resultWait = 0.5f;
            }
            else
            {
                battle.cardResultMoveSkillWindow();
                // At TO_ICON or earlier the panel's max combo has not been erased yet, so it is
                // erased here; the TO_ICON step does this itself once it runs.
                if (resultStep <= RESULT_STEP.TO_ICON)
                {
                    StartCoroutine(panCard.eraseMaxCombo());
                }

                nextStep(RESULT_STEP.END);
            }
        }

        // The step runs only on the frame the wait reaches zero; a 0.1 second wait at 60 frames
        // per second takes about six frames.
        if (resultWait > 0)
        {
            resultWait -= Time.deltaTime;
            if (resultWait > 0)
            {
                return;
            }
            resultWait = 0;
        }

        execCardResult();
    }

    /// <summary>
    /// Runs one step per call. Steps that walk the cards or wait on an effect leave resultStep
    /// unchanged or repeat it, so they run again on the next call.
    /// </summary>
    void execCardResult()
    {
        switch (resultStep)
        {
            case RESULT_STEP.VIEW_ICON:
                setSkillIcon();
                cindex = 0;
                // An attribute with no cards moves to VIEW_CARD at once; otherwise there is a 0.2
                // second pause after the icon appears.
                nextStep(RESULT_STEP.VIEW_CARD, battle.intoCardCount[(int)cattrib] == 0 ? 0 : 0.2f);
				SoundManager.Instance.PlaySE(SE_NUM.SE_SLIDE);
				break;

            case RESULT_STEP.VIEW_CARD:
                // Creates one card per call with a 0.01 second gap. When the list is done, the
                // next attribute starts, and after HEAL the attribute wraps back to FIRE for
                // collection.
                if (cindex < battle.intoCardList[(int)cattrib].Count)
                {
                    setResultCard();
                    cindex++;
                    resultWait = 0.01f;
                }
                else
                {
                    if (++cattrib <= ATTRIBUTE.HEAL)
                    {
                        nextStep(RESULT_STEP.VIEW_ICON, 0.1f);
                    }
                    else
                    {
                        cattrib = ATTRIBUTE.FIRE;
                        nextStep(RESULT_STEP.COLLECT_CARD, 0.5f);
                    }
                }
                break;

            case RESULT_STEP.COLLECT_CARD:
                // An empty attribute is skipped without changing the step, so the next call checks
                // the next attribute; past HEAL, the max combo shows directly.
                if (battle.intoCardCount[(int)cattrib] == 0)
                {
                    if (++cattrib > ATTRIBUTE.HEAL)
                    {
                        viewMaxCombo();
                        nextStep(RESULT_STEP.MAX_COMBO, 0.1f);
                    }
                }
                else
                {
                    setCollectCard();
                    nextStep(RESULT_STEP.DEL_CARD, 0.1f);
                }
                break;

            case RESULT_STEP.DEL_CARD:
                setFadeOutCard();
                if (battle.intoCardCount[(int)cattrib] == 0)
                {
                    nextStep(RESULT_STEP.VIEW_NUM);
                }
                else
                {
                    // The impact is placed under the row's Effect child so that
                    // isEffectFinished("Impact") can find it.
                    Utility.CreatePrefab("Impact", effectImpact[(int)cattrib - 1], gameObject, string.Format("{0}/Effect", cattrib), 14);

					// HEAL's sound is the default for any attribute not listed.
					SE_NUM effect = SE_NUM.SE_SKILL_HEAL; 
					switch( cattrib )
					{
						case ATTRIBUTE.FIRE:  effect = SE_NUM.SE_SKILL_FIRE;  break;
						case ATTRIBUTE.ICE:   effect = SE_NUM.SE_SKILL_ICE;   break;
						case ATTRIBUTE.EARTH: effect = SE_NUM.SE_SKILL_EARTH; break;
						case ATTRIBUTE.WIND:  effect = SE_NUM.SE_SKILL_WIND;  break;
						case ATTRIBUTE.HEAL:  effect = SE_NUM.SE_SKILL_HEAL;  break;
					}
					SoundManager.Instance.PlaySE( effect );

                    nextStep(RESULT_STEP.VIEW_NUM, 0.1f);
                }
                break;

            case RESULT_STEP.VIEW_NUM:
                if (battle.intoCardCount[(int)cattrib] != 0)
                {
                    // Shows the card list length; for attributes before HEAL, addMaxCombo later
                    // rewrites it from intoCardCount.
                    setCardNummber(cattrib, battle.intoCardList[(int)cattrib].Count);
                }

                // Returns to COLLECT_CARD for the next attribute without waiting.
                if (++cattrib <= ATTRIBUTE.HEAL)
                {
                    nextStep(RESULT_STEP.COLLECT_CARD);
                }
                else
                {
                    viewMaxCombo();
                    nextStep(RESULT_STEP.MAX_COMBO, 0.1f);
                }
                break;

            case RESULT_STEP.MAX_COMBO:
                // Holds until every impact effect has gone before the max combo moves.
                if (isEffectFinished("Impact"))
                {
                    nextStep(RESULT_STEP.TO_ICON, 0.1f);
                }
                break;

            case RESULT_STEP.TO_ICON:
                setEffectTo();
                // Fades out the MaxCombo display while the To effects head for the icons.
                Utility.StartTween<TweenAlpha>(Utility.Find(transform, "MaxCombo"), 0);
                StartCoroutine(panCard.eraseMaxCombo());

				SoundManager.Instance.PlaySE( SE_NUM.SE_DUNGEON_COMBO_NUM_TO_SKILL_ICON );

                nextStep(RESULT_STEP.ADD_COMBO, 0.2f);
                break;

            case RESULT_STEP.ADD_COMBO:
                StartCoroutine(addMaxCombo());
                nextStep(RESULT_STEP.FROM_ICON);
                break;

            case RESULT_STEP.FROM_ICON:
                // The From effects and the number fade start only after every To effect has gone.
                if (isEffectFinished("To"))
                {
                    setEffectFrom();
                    fadeCardNummber();
                    nextStep(RESULT_STEP.ICON_UP, 0.5f);

					SoundManager.Instance.PlaySE( SE_NUM.SE_DUNGEON_COMBO_NUM_TO_SKILL_ICON );
				}
                break;

            case RESULT_STEP.ICON_UP:
                battle.cardResultMoveSkillWindow();
                nextStep(RESULT_STEP.END_WAIT);
                break;

            case RESULT_STEP.END_WAIT:
                if (isEffectFinished("From"))
                {
                    nextStep(RESULT_STEP.END);
                }
                break;

            case RESULT_STEP.END:
                // Hides the max combo and destroys the rows built by startResult before handing
                // control back to the Dungeon.
                resetMaxCombo();
                for (ATTRIBUTE at = ATTRIBUTE.FIRE; at <= ATTRIBUTE.HEAL; at++)
                {
                    Destroy(Utility.Find(gameObject, at.ToString()));
                }
                nextStep(RESULT_STEP.NONE);

                dungeon.nextStep(Dungeon.MAIN_STATUS.COMBO_VIEW_END);
                break;
        }
    }

    /// <summary>
    /// Runs for each attribute before HEAL that had cards: it tweens that attribute's count, then
    /// after 0.1 seconds rewrites it from intoCardCount. HEAL's count is left as VIEW_NUM set it.
    /// </summary>
    IEnumerator addMaxCombo()
    {
        for (ATTRIBUTE at = ATTRIBUTE.FIRE; at < ATTRIBUTE.HEAL; at++)
        {
            if (battle.intoCardCount[(int)at] != 0)
            {
                Utility.StartTween<TweenPosition>(gameObject, string.Format("{0}/ccCount", at));
            }
        }

        yield return new WaitForSeconds(0.1f);

        for (ATTRIBUTE at = ATTRIBUTE.FIRE; at < ATTRIBUTE.HEAL; at++)
        {
            if (battle.intoCardCount[(int)at] != 0)
            {
                setCardNummber(at, battle.intoCardCount[(int)at]);
            }
        }
    }

    void setCollectCard()
    {
        // Acts on every ResultCard under the current attribute's ccCard child.
        Transform trCard = transform.Find(string.Format("{0}/ccCard", cattrib));
        ResultCard[] cards = trCard.GetComponentsInChildren<ResultCard>();
        foreach (ResultCard card in cards)
        {
            card.collect();
        }
    }

    void setFadeOutCard()
    {
        Transform trCard = transform.Find(string.Format("{0}/ccCard", cattrib));
        ResultCard[] cards = trCard.GetComponentsInChildren<ResultCard>();
        foreach (ResultCard card in cards)
        {
            card.fadeOut();
        }
    }

    /// <summary>
    /// Returns true when no object with the given name exists under any attribute's Effect child,
    /// so the waiting steps hold until those effects are removed.
    /// </summary>
    bool isEffectFinished(string name)
    {
        bool finish = true;
        for (ATTRIBUTE at = ATTRIBUTE.FIRE; at <= ATTRIBUTE.HEAL; at++)
        {
            if(transform.Find(string.Format("{0}/Effect/{1}", at, name)) != null)
            {
                finish = false;
            }
        }
        return finish;
    }

    void setEffectTo()
    {
        // Only attributes before HEAL that had cards get a To effect.
        for (ATTRIBUTE at = ATTRIBUTE.FIRE; at < ATTRIBUTE.HEAL; at++)
        {
            if (battle.intoCardCount[(int)at] != 0)
            {
                Transform trIcon = transform.Find(at.ToString());
                GameObject prefab = Utility.CreatePrefab("To", effectTo[(int)at-1], gameObject, string.Format("{0}/Effect", at), 14);
                Vector3 pos = trIcon.localPosition;
                // Places the effect at x 180 and a y derived from the row's own y. For example, a
                // row at y -200 with attribute value 4 gives -190 + 200 - 20 = -10.
                pos.x = 180;
                pos.y = -190 - pos.y - ((int)at - 3) * 20;
                prefab.transform.localPosition = pos;
            }
        }
    }

    void setEffectFrom()
    {
        for (ATTRIBUTE at = ATTRIBUTE.FIRE; at <= ATTRIBUTE.HEAL; at++)
        {
            if (battle.intoCardCount[(int)at] != 0)
            {
                Utility.CreatePrefab("From", effectFrom[(int)at - 1], gameObject, string.Format("{0}/Effect", at), 14);
            }
        }
    }

    void viewMaxCombo()
    {
        // Shows PanelCard's comboMaxNum with fixed digit slots at (550, -160), at full alpha, and
        // starts its position tween.
        GameObject prefab = Utility.SetActive(gameObject, "MaxCombo");
        setComboNumber(prefab, panCard.comboMaxNum, true);

        prefab.transform.localPosition = new Vector3(550, -160);
        prefab.transform.GetComponent<UIPanel>().alpha = 1;
        Utility.StartTween<TweenPosition>(prefab);
    }

    void resetMaxCombo()
    {
        // Stops both tweens and hides MaxCombo; it does nothing if MaxCombo is not found.
        GameObject gobj = Utility.Find(gameObject, "MaxCombo");
        if (gobj != null)
        {
            Utility.StopTween<TweenPosition>(gobj);
            Utility.StopTween<TweenAlpha>(gobj);
            gobj.SetActive(false);
        }
    }

    void setSkillIcon()
    {
        GameObject prefab = transform.Find(cattrib.ToString()).gameObject;
        prefab.SetActive(true);
        Utility.SetActive(prefab, new string[] { "ccCard", "ccIcon" });
        Utility.StartTween<TweenScale>(prefab, "ccIcon");
        Utility.StartTween<TweenAlpha>(prefab, "ccIcon");
    }

    void setResultCard()
    {
        // Names the card by its index, parents it to the row's ccCard, and copies attribute and
        // number from the matching intoCardList entry.
        GameObject prefab = Utility.CreatePrefab(cindex, prefabCard, transform.Find(string.Format("{0}/ccCard", cattrib)).gameObject);
        ResultCard card = prefab.GetComponent<ResultCard>();
        card.attrib = battle.intoCardList[(int)cattrib][cindex].attrib;
        card.number = battle.intoCardList[(int)cattrib][cindex].number;
    }

    void fadeCardNummber()
    {
        for (ATTRIBUTE at = ATTRIBUTE.FIRE; at <= ATTRIBUTE.HEAL; at++)
        {
            string at_name = string.Format("{0}/ccCount/Sprite", at);
            // Fades all three count digits of every row, including rows that showed no count.
            for (int i = 1; i <= 3; i++)
            {
                Utility.SetTweenAlpha(gameObject, at_name + i, 0.5f, 0);
            }
        }
    }

    void setCardNummber(ATTRIBUTE at, int count)
    {
        // Shows the count and the ccSpriteX beside it; a row without ccCount is left unchanged.
        Transform trAt = transform.Find(string.Format("{0}/ccCount", at));
        if (trAt != null)
        {
            trAt.gameObject.SetActive(true);
            setComboNumber(trAt.gameObject, count, false);
            trAt = transform.Find(string.Format("{0}/ccSpriteX", at));
            if (trAt != null)
            {
                trAt.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Writes up to three digits to Sprite1..Sprite3, clamping values above 999. With right set,
    /// Sprite3 holds hundreds and Sprite1 ones, and leading zeros are passed with the show flag
    /// off; for example, 42 gives 0 (off) in Sprite3, 4 in Sprite2 and 2 in Sprite1.
    /// </summary>
    void setComboNumber(GameObject gobj, int combo, bool right)
    {
        if (combo > 999)
        {
            combo = 999;
        }

        int djust = combo;
        int mask = 100;
        int spri = 3;
        for (int dig = 3; dig > 0; dig--)
        {
            // The ones digit is always shown, so zero prints as 0.
            bool disp = (combo >= mask) || dig == 1;
            if ((right || disp))
            {
                Utility.SetSprite(gobj, "Sprite" + spri, string.Format("combo_num_{0}-hd", (djust == 0) ? 0 : (djust / mask)), disp);
            }
            // Without right, only shown digits use a slot, filling from Sprite3 down; for example,
            // 42 puts 4 in Sprite3 and 2 in Sprite2, and the loop below hides Sprite1.
            if (right || (!right && disp))
            {
                spri--;
            }
            djust %= mask;
            mask /= 10;
        }

        for (; spri > 0; spri--)
        {
            Utility.SetVisible<UISprite>(gobj, "Sprite" + spri, false);
        }
    }
}

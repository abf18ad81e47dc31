/*
 * Draws a battle panel's HP and skill-timer gauges every LateUpdate. The two HP marks live on
 * Battle and close in on each other at the step startHpEffect sets. The timer counts down only
 * while the dungeon timer runs and startTimer is set. initTimer restarts it, and a longer maximum
 * widens the gauge through an iTween tween that calls UpdateScale.
 */
using UnityEngine;

public class PanelGage : MonoBehaviour
{
    [SerializeField] private GameObject[] hpGage;
    [SerializeField] private GameObject[] tmGage;
    [SerializeField] private GameObject timeEffect;
    private Dungeon dungeon = null;
    private Battle battle = null;
    private float hpDelta;

    /// <summary>
    /// The setter clamps to 0..maxTimer, so whatever maxTimer holds at the time of assignment
    /// limits the value.
    /// </summary>
    public float atTimer
    {
        set
        {
            if (value < 0f) value = 0f;
            else if (value > maxTimer) value = maxTimer;
            _atTimer = value;
        }
        get
        {
            return _atTimer;
        }
    }
    public bool startTimer = false;
    private float _atTimer;
    public float maxTimer;
    private float tmScale;

    protected void Awake()
    {
        dungeon = transform.root.GetComponent<Dungeon>();
        battle = GameObject.Find("PanelBattle").GetComponent<Battle>();
        atTimer = 10.3f;
        maxTimer = 10.3f;
        initTimer();
        hpDelta = 0f;
        tmScale = 0f;
    }

    public void startHpEffect(int direction)
    {
        // Steps the gap between the two HP marks over 20 LateUpdate frames; after damage (0) it is
        // negated, so LateUpdate moves hpAtEffect2 down to the new HP instead of hpAtEffect1 up.
        hpDelta = (battle.hpAtEffect2 - battle.hpAtEffect1) / 20f;
        if (direction == (int)BattleHpEffectType.Heal)
            hpDelta = -hpDelta;
    }

    protected void LateUpdate()
    {
        float displayHp = battle.hpAtEffect1;
        if (hpDelta != 0f)
        {
            if (hpDelta > 0f)
            {
                battle.hpAtEffect1 += hpDelta;
                // Clamping stops an overshoot on the last step and also ends the effect by zeroing
                // hpDelta.
                if (battle.hpAtEffect1 > battle.hpAtEffect2)
                {
                    battle.hpAtEffect1 = battle.hpAtEffect2;
                    hpDelta = 0f;
                }
            }
            else
            {
                battle.hpAtEffect2 += hpDelta;
                if (battle.hpAtEffect2 < battle.hpAtEffect1)
                {
                    battle.hpAtEffect2 = battle.hpAtEffect1;
                    hpDelta = 0f;
                }
                displayHp = battle.hpAtEffect2;
            }
        }

        hpGage[0].transform.localScale = new Vector3(250 * getHpScale(battle.hpAtEffect1), 1, 1);
        hpGage[1].transform.localScale = new Vector3(250 * getHpScale(battle.hpAtEffect2), 1, 1);
        Utility.SetLabelText(gameObject, "Hp/ccHpNum", string.Format("{0}/{1}", Mathf.FloorToInt(displayHp), battle.hpAtTeamMaxStatus));

        if (dungeon.isTimerRunning == true && startTimer == true)
        {
            if ((atTimer -= Time.deltaTime) < 0f)
                atTimer = 0f;
        }

        // The last 0.3 s is excluded, so the bar empties with 0.3 left. For example, with max 10.3
        // and atTimer 5.3, cwh is 5/10 = 0.5.
        float totalTimer = maxTimer - 0.3f;
        if (totalTimer < 0f) totalTimer = 0f;
        float leftTimer = atTimer - 0.3f;
        if (leftTimer < 0f) leftTimer = 0f;
        float cwh = totalTimer == 0f ? 1f : leftTimer / totalTimer;
        // tmScale adds 10 units per second above 10.3. With max 12.3, tmScale is 20, so the full
        // bar is 220, the frame is 224 and the end cap sits at 214.
        tmGage[0].transform.localScale = new Vector3((tmScale + 200) * cwh, 1, 1);
        tmGage[1].transform.localScale = new Vector3(tmScale + 204, 1, 1);
        tmGage[2].transform.localPosition = new Vector3(174 + tmScale * 2, 0);
    }

    private float getHpScale(float hp)
    {
        // Flooring makes the bars move in whole HP steps, and a zero maximum draws a full bar
        // instead of dividing by zero.
        return battle.hpAtTeamMaxStatus == 0 ? 1 : Mathf.Floor(hp) / battle.hpAtTeamMaxStatus;
    }

    public void addSkillTimer(float addTimer) {
        setSkillTimer(maxTimer + addTimer);
    }

    private void setSkillTimer(float timer)
    {
        if (maxTimer == 0f) maxTimer = 10.3f;
        // An unchanged maximum leaves a running countdown alone.
        if (timer != maxTimer) initTimer(timer);
    }

    public void initTimer(){
        initTimer(maxTimer);
    }

    public void initTimer(float timer)
    {
        Debug.Log("TIMER : " + timer);
        Utility.SetActive(gameObject, "Timer", true);
        if (timer != maxTimer)
        {
            // Turning the effect off and then on again restarts it.
            timeEffect.SetActive(false);
            timeEffect.SetActive(true);

            tmScale = (maxTimer - 10.3f) * 10;
            iTween.ValueTo(gameObject, iTween.Hash("from", tmScale, "to", (timer - 10.3f) * 10, "time", 0.3f
                , "onupdate", "UpdateScale"));
        }
        startTimer = false;
        maxTimer = timer;
        atTimer = timer;
    }

    private void UpdateScale(float value)
    {
        tmScale = value;
    }

}

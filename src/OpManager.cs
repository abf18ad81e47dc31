/*
 * Shows four starter units, one per scroll page, along with a status card for the page in view.
 * Start loads the units with the configured ids and then their skills. It fills every page and
 * fills the card for fire. Each frame, Update reads the scroll view's x position to find the
 * centred page and toggles the edge arrows. On a page change, Update plays the card's rotation
 * forward, sets selectLaderNo and raises bChange. ChangeStatus acts only while bChange is set: it
 * rewrites the card for the current page, plays the rotation back and clears the flag.
 */
using UnityEngine;

public class OpManager : MonoBehaviour {
	[SerializeField]private GameObject UnitFire;
	[SerializeField]private GameObject UnitWater;
	[SerializeField]private GameObject UnitEarth;
	[SerializeField]private GameObject UnitWind;
	[SerializeField]private GameObject ArrowRight;
	[SerializeField]private GameObject ArrowLeft;
	[SerializeField]private GameObject scrollview;
	[SerializeField]private GameObject Sprite_Status_BG;
	private m_units fire;
	private m_units water;
	private m_units earth;
	private m_units wind;
	private m_skills fireskill;
	private m_skills waterskill;
	private m_skills earthskill;
	private m_skills windskill;

	public int _selectLaderNo;
	/// <summary>
	/// Holds 0 to 3 for fire, water, earth and wind. It is set in Start and on every page change.
	/// </summary>
	public int selectLaderNo { get; set; }

	[SerializeField] private int UnitFireId = 175;
	[SerializeField] private int UnitWaterId = 176;
	[SerializeField] private int UnitEarthId = 177;
	[SerializeField] private int UnitWindId = 178;

	/// <summary>
	/// When a flag is true, its arrow is hidden. An arrow object is only touched on the frame its
	/// flag flips.
	/// </summary>
	private bool bArrowRight = false;
	private bool bArrowLeft = false;

	private bool bOldArrowRight = false;
	private bool bOldArrowLeft = false;

	/// <summary>
	/// Set by Update on a page change and cleared by ChangeStatus after it has rewritten the card.
	/// </summary>
	private bool bChange = false;

	/// <summary>
	/// Star sprites are numbered Sprite_Star1 to Sprite_Star6.
	/// </summary>
	private const int MAX_RARE = 6;

	private const float FIRE_BASE_X = 0;
	private const float WATER_BASE_X = -640;
	private const float EARTH_BASE_X = -1280;
	private const float WIND_BASE_X = -1920;

	private enum NATURE {
		NATURE_FIRE = 1, 	//火	赤い炎
		NATURE_WATER,		//[2]:水	青い水　雫
		NATURE_EARTH,		//[3]:地	緑の葉っぱ
		NATURE_WIND,		//[4]:風	紫の風
	};

	private NATURE nature = NATURE.NATURE_FIRE;
	/// <summary>
	/// Holds last frame's value so that Update can detect a page change.
	/// </summary>
	private NATURE oldNature = NATURE.NATURE_FIRE;

	/// <summary>
	/// Hides every star numbered above unit.rare. For rare 4, this hides Sprite_Star5 and
	/// Sprite_Star6. Stars are never shown again, so each page object expects a single call. The
	/// sprite name for nature_type 2 is "FirstUnit2".
	/// </summary>
	private void SetUnit(GameObject go, m_units unit) {
		go.transform.FindChild ("Label_Name").GetComponent<UILabel>().text = unit.name;
		for( int i = 1; i < MAX_RARE+1; i++ )
		{
			if( i > unit.rare )
			{
				string s = "Sprite_Star" + i.ToString();
				go.transform.FindChild (s).gameObject.SetActive(false);
			}
		}
		UISprite us = go.transform.FindChild ("Sprite_SelectUnit").GetComponent<UISprite>();
		us.spriteName = "FirstUnit"+unit.nature_type;
	}

	/// <summary>
	/// Every child path must exist under Sprite_Status_BG, or GetComponent on the missing lookup
	/// throws. If max_lv_min is 30, the level label reads "1(最大Lv30)".
	/// </summary>
	private void SetStatus(m_units unit, m_skills skill) {
		Sprite_Status_BG.transform.FindChild ("Label_Atk").GetComponent<UILabel>().text 	= unit.atk_default.ToString();
		Sprite_Status_BG.transform.FindChild ("Label_Cost").GetComponent<UILabel>().text 	= unit.cost.ToString();
		Sprite_Status_BG.transform.FindChild ("Label_HP").GetComponent<UILabel>().text 	= unit.hp_default.ToString();
		Sprite_Status_BG.transform.FindChild ("Label_Level").GetComponent<UILabel>().text 	= "1(最大Lv"+unit.max_lv_min.ToString()+")";
		Sprite_Status_BG.transform.FindChild ("Sprite_DescriptionBG/Label_UnitDescription").GetComponent<UILabel>().text 	= unit.description;

		Sprite_Status_BG.transform.FindChild ("Label_SkillTitle").GetComponent<UILabel>().text 	= skill.name;
		// The skill text comes from getDescription called with 1 and the unit's rare value.
		Sprite_Status_BG.transform.FindChild ("Label_SkillDescription").GetComponent<UILabel>().text 	= skill.getDescription(1, unit.rare);

	}

	public void ChangeStatus() {
		float time = Time.realtimeSinceStartup;
		Debug.Log ("changeStatus");

		TweenRotation tr = Sprite_Status_BG.GetComponent<TweenRotation>();
		// The reverse play undoes the forward play that Update started on the page change. Elapsed
		// real time is logged around the work.
		if ( bChange ) {
			switch ( nature ) {
			case NATURE.NATURE_FIRE:
				SetStatus(fire, fireskill);
				tr.enabled = true;
				tr.PlayReverse();
				break;
			case NATURE.NATURE_WATER:
				SetStatus(water, waterskill);
				tr.enabled = true;
				tr.PlayReverse();
				break;
			case NATURE.NATURE_EARTH:
				SetStatus(earth, earthskill);
				tr.enabled = true;
				tr.PlayReverse();
				break;
			case NATURE.NATURE_WIND:
				SetStatus(wind, windskill);
				tr.enabled = true;
				tr.PlayReverse();
				break;
			default:
				break;
			}
			bChange = false;
		}
		
		time = Time.realtimeSinceStartup - time;
		Debug.Log ("check time : "+time.ToString("0.00000"));
	}

	private void onPressDescription()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		// onPressDescription shows this panel and onPressAbility hides it.
		Sprite_Status_BG.transform.FindChild ("Sprite_DescriptionBG").gameObject.SetActive (true);
	}

	private void onPressAbility()
	{
		SoundManager.Instance.PlaySE(SE_NUM.SE_CLICK);
		Sprite_Status_BG.transform.FindChild ("Sprite_DescriptionBG").gameObject.SetActive (false);
	}


	// Use this for initialization
	void Start () {
		MSkill skill = new MSkill ();
		MUnit unit = new MUnit ();
		fire = unit.getForId (UnitFireId);
		water = unit.getForId (UnitWaterId);
		earth = unit.getForId (UnitEarthId);
		wind = unit.getForId (UnitWindId);

		SetUnit (UnitFire, fire);
		SetUnit (UnitWater, water);
		SetUnit (UnitEarth, earth);
		SetUnit (UnitWind, wind);

		// Skills are looked up after the units because each skill id is read from its unit's
		// m_skill_id.
		fireskill 	= skill.getDataById(fire.m_skill_id);
		waterskill 	= skill.getDataById(water.m_skill_id);
		earthskill 	= skill.getDataById(earth.m_skill_id);
		windskill 	= skill.getDataById(wind.m_skill_id);

		// Only the fire card is filled here, matching the initial nature, so the first page needs
		// no flip.
		SetStatus(fire, fireskill);

		selectLaderNo = 0;


	}

	// Update is called once per frame
	void Update () {

		// The previous values are saved before recomputing, so the comparisons below see a change
		// only on the frame it happens.
		bOldArrowRight = bArrowRight;
		bOldArrowLeft = bArrowLeft;
		oldNature = nature;

		// Clipping is forced off whenever it is found set to anything else.
		if ( scrollview.GetComponent<UIPanel>().clipping != UIDrawCall.Clipping.None ) {
			scrollview.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.None;
		}
		// A page is recognised only inside an open band of ±10 around 0, -640, -1280 or -1920. For
		// example, x = -645 selects water. At x = -300 no band matches, so nature and the arrows
		// keep their last values during a drag.
		if (scrollview.transform.localPosition.x < 10 && scrollview.transform.localPosition.x > -10) {
			nature = NATURE.NATURE_FIRE;
			bArrowLeft = true;
			bArrowRight = false;
		} else if (scrollview.transform.localPosition.x < -630 && scrollview.transform.localPosition.x > -650) {
			nature = NATURE.NATURE_WATER;
			bArrowLeft = false;
			bArrowRight = false;
		} else if (scrollview.transform.localPosition.x < -1270 && scrollview.transform.localPosition.x > -1290) {
			nature = NATURE.NATURE_EARTH;
			bArrowLeft = false;
			bArrowRight = false;
		} else if (scrollview.transform.localPosition.x < -1910 && scrollview.transform.localPosition.x > -1930) {
			nature = NATURE.NATURE_WIND;
			bArrowLeft = false;
			bArrowRight = true;
		}

		// The fire page hides the left arrow and the wind page hides the right one. Water and
		// earth show both arrows.
		if ( bArrowRight != bOldArrowRight ) {
			if ( bArrowRight ) {
				ArrowRight.SetActive(false);
			} else {
				ArrowRight.SetActive(true);
			}
		}
		if ( bArrowLeft != bOldArrowLeft ) {
			if ( bArrowLeft ) {
				ArrowLeft.SetActive(false);
			} else {
				ArrowLeft.SetActive(true);
			}
		}

		TweenRotation tr = Sprite_Status_BG.GetComponent<TweenRotation>();
		// A change of page starts the forward rotation. If the page changes again before
		// ChangeStatus runs, bChange stays set and the card is filled for the latest page.
		if ( nature != oldNature ) {
			bChange = true;

			switch ( nature ) {
			case NATURE.NATURE_FIRE:
				SoundManager.Instance.PlaySE(SE_NUM.SE_SLIDE);
				tr.enabled = true;
				tr.PlayForward();
				selectLaderNo = 0;
				Debug.Log("fire");
				break;
			case NATURE.NATURE_WATER:
				SoundManager.Instance.PlaySE(SE_NUM.SE_SLIDE);
				tr.enabled = true;
				tr.PlayForward();
				selectLaderNo = 1;
				Debug.Log("water");
				break;
			case NATURE.NATURE_EARTH:
				SoundManager.Instance.PlaySE(SE_NUM.SE_SLIDE);
				tr.enabled = true;
				tr.PlayForward();
				selectLaderNo = 2;
				Debug.Log("earth");
				break;
			case NATURE.NATURE_WIND:
				SoundManager.Instance.PlaySE(SE_NUM.SE_SLIDE);
				tr.enabled = true;
				tr.PlayForward();
				selectLaderNo = 3;
				Debug.Log("wind");
				break;
			default:
				break;
			}
		}

	}
}

/*
 * Fills a detail panel, the parent of this object, with either a unit's or an equip's master data
 * and slides it in from the right. setUnitData and setEquipData each cache the parent and look up
 * the atlas cache manager. They then show one footer section, fill its labels and start a
 * coroutine that loads the portrait atlas. MoveDetailLeft slides the panel back out and destroys
 * it when its tween finishes. The Show/Hide explain methods toggle the description overlay and
 * point the same button's UIButtonMessage at the opposite method for the next click.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelUnitEquipDetailManager : MonoBehaviour
{

    /// <summary>
    /// Parent GameObject of this component, set by setUnitData or setEquipData. One of those must
    /// run before any other method here, since they all reach the panel through this field.
    /// </summary>
    private GameObject PanelDetail;

    private SUJAtlasCacheManager atlasManager;
    /// <summary>
    /// Atlases already requested, keyed by unit id and by equip id. A repeated id on this instance
    /// reuses the stored atlas instead of asking the cache manager again.
    /// </summary>
    private Hashtable AtlasListUnit = new Hashtable();
    private Hashtable AtlasListEquip = new Hashtable();


    public void setUnitData(int user_id)
    {
        PanelDetail = transform.parent.gameObject;
        atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();

        // Starts the panel 700 units to the right at normal scale, the same point MoveDetailRight
        // tweens from.
        PanelDetail.transform.localPosition = new Vector3(700, 0);
        PanelDetail.transform.localScale = Vector3.one;

        //Unitだけ
        PanelDetail.transform.FindChild( "Footer/Unit" ).gameObject.SetActive( true );
        PanelDetail.transform.FindChild( "Footer/Equip" ).gameObject.SetActive( false );
        PanelDetail.transform.FindChild( "Header/SpriteAttribute" ).gameObject.SetActive( true );
        
        MoveDetailRight();
        // HideUnitDetailExplain also plays the click sound, since it doubles as the explain
        // button's handler; here it opens the panel with the description closed.
        HideUnitDetailExplain();
        
        // user_id is the key into the unit master list. Skill data is looked up only when the
        // unit's skill id is non-zero.
        m_units unitInfo = SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList()[user_id];

        m_skills skillInfo = null;
        if( unitInfo.m_skill_id != 0 ){
        	skillInfo = SingletonMonoBehaviour<DataManager>.Instance.GetMSkillList()[unitInfo.m_skill_id];
        }

        // The name block sits at (8, 16) in the unit layout and at (-35, 15) in the equip layout,
        // which also hides the attribute icon.
        PanelDetail.transform.FindChild( "Header/NameRare" ).transform.localPosition = new Vector3(8, 16);
        PanelDetail.transform.FindChild( "Header/NameRare/LabelUnitName" ).GetComponent<UILabel>().text = unitInfo.name;
        SetUnitDetailRare( unitInfo.rare );

        // The attribute sprite name is built from nature_type, e.g. nature_type 3 gives
        // at_icon03_s-hd.
        string spriteName = string.Format( "at_icon0{0}_s-hd", unitInfo.nature_type );
        PanelDetail.transform.FindChild( "Header/SpriteAttribute" ).GetComponent<UISprite>().spriteName = spriteName;

        // The coroutine fetches the atlas right away but assigns it to the sprite one frame later;
        // the labels below are filled in this call.
        StartCoroutine( SetDetailUnitSprite( user_id ) );


        PanelDetail.transform.FindChild( "Footer/Unit/LabelLevel" ).GetComponent<UILabel>().text = "1/" + unitInfo.max_lv_min.ToString();
        PanelDetail.transform.FindChild( "Footer/Unit/LabelCost" ).GetComponent<UILabel>().text = unitInfo.cost.ToString();
        PanelDetail.transform.FindChild( "Footer/Unit/LabelHp" ).GetComponent<UILabel>().text = unitInfo.hp_default.ToString();
        PanelDetail.transform.FindChild( "Footer/Unit/LabelAtk" ).GetComponent<UILabel>().text = unitInfo.atk_default.ToString();


        // Special units get a GenkaiToppa label of 0, a fixed skill-name text and empty skill
        // texts. Other units show 3, the skill name, getDescription(1, rare) and the turn count.
        if( !SUJDefinition.isSpecialUnit( user_id ) ) {
            PanelDetail.transform.FindChild( "Footer/Unit/LabelGenkaiToppa" ).GetComponent<UILabel>().text = 3.ToString();
            PanelDetail.transform.FindChild( "Footer/Unit/LabelSkillName" ).GetComponent<UILabel>().text = skillInfo.name;
            PanelDetail.transform.FindChild( "Footer/Unit/LabelSkillExplain" ).GetComponent<UILabel>().text = skillInfo.getDescription( 1, unitInfo.rare );
            PanelDetail.transform.FindChild( "Footer/Unit/LabelSkillTurn" ).GetComponent<UILabel>().text = "ターン：" + skillInfo.need_turn.ToString();
        } else {
            PanelDetail.transform.FindChild( "Footer/Unit/LabelGenkaiToppa" ).GetComponent<UILabel>().text = "0";
            PanelDetail.transform.FindChild( "Footer/Unit/LabelSkillName" ).GetComponent<UILabel>().text = "なし";
			PanelDetail.transform.FindChild( "Footer/Unit/LabelSkillExplain" ).GetComponent<UILabel>().text = string.Empty;
			PanelDetail.transform.FindChild( "Footer/Unit/LabelSkillTurn" ).GetComponent<UILabel>().text = string.Empty;
        }
        PanelDetail.transform.FindChild( "Footer/Unit/LabelUnitExplain" ).GetComponent<UILabel>().text = unitInfo.description;
    }

    public void setEquipData(int user_id)
    {
        PanelDetail = transform.parent.gameObject;
        atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();

        PanelDetail.transform.localPosition = new Vector3(700, 0);
        PanelDetail.transform.localScale = Vector3.one;

        // An id of 0 destroys the panel and fills nothing. Any other id fills the equip footer in
        // the same way setUnitData fills the unit footer.
        switch( user_id ){
			case 0: 
				Destroy( PanelDetail );
				break;

			default:
		        //Equipだけ
		        PanelDetail.transform.FindChild( "Footer/Unit" ).gameObject.SetActive( false );
		        PanelDetail.transform.FindChild( "Footer/Equip" ).gameObject.SetActive( true );
		        
		        PanelDetail.transform.FindChild( "Header/SpriteAttribute" ).gameObject.SetActive( false );
		        
		        MoveDetailRight();
		        HideEquipDetailExplain();
		        
		        m_equips equipInfo = SingletonMonoBehaviour<DataManager>.Instance.GetMEquipsList()[user_id];

				// Equip skill data is fetched by skill_group with a second argument of 1; it is
				// read only when the equip is not special.
				m_equip_skills equipSkillInfo = SingletonMonoBehaviour<DataManager>.Instance.getEquipSkills( equipInfo.skill_group, 1 );

		        PanelDetail.transform.FindChild( "Header/NameRare" ).transform.localPosition = new Vector3(-35, 15);
		        PanelDetail.transform.FindChild( "Header/NameRare/LabelUnitName" ).GetComponent<UILabel>().text = equipInfo.name;
		        SetUnitDetailRare( equipInfo.rare );

		        // The level label shows 1/max_lv_min, e.g. 1/40 when max_lv_min is 40.
		        PanelDetail.transform.FindChild( "Footer/Equip/LabelLevel" ).GetComponent<UILabel>().text = "1/" + equipInfo.max_lv_min;
		        PanelDetail.transform.FindChild( "Footer/Equip/LabelCost" ).GetComponent<UILabel>().text = equipInfo.cost.ToString();

		        if( !SUJDefinition.isSpecialEquip( user_id ) ) {
		            PanelDetail.transform.FindChild( "Footer/Equip/LabelGenkaiToppa" ).GetComponent<UILabel>().text = 3.ToString();
		            PanelDetail.transform.FindChild( "Footer/Equip/LabelSkillName" ).GetComponent<UILabel>().text = equipSkillInfo.name;
		            PanelDetail.transform.FindChild( "Footer/Equip/LabelSkillExplain" ).GetComponent<UILabel>().text = equipSkillInfo.description;
		        } else {
		            PanelDetail.transform.FindChild( "Footer/Equip/LabelGenkaiToppa" ).GetComponent<UILabel>().text = "0";
		            PanelDetail.transform.FindChild( "Footer/Equip/LabelSkillName" ).GetComponent<UILabel>().text = "なし";
		            PanelDetail.transform.FindChild( "Footer/Equip/LabelSkillExplain" ).GetComponent<UILabel>().text = string.Empty;
		        }
		        PanelDetail.transform.FindChild( "Footer/Equip/LabelEquipExplain" ).GetComponent<UILabel>().text = equipInfo.description;

		        // Unlike the unit path, the portrait coroutine starts only after all labels are
		        // filled.
		        StartCoroutine( SetDetailEquipSprite( user_id ) );
		        
				break;
        }
    }

    /// <summary>
    /// Tweens the panel from x=700 to x=0. ResetToBeginning puts the tween back at its from point,
    /// so it replays even if it has run before.
    /// </summary>
    public void MoveDetailRight()
    {

        TweenPosition twp = PanelDetail.GetComponent<TweenPosition>();
        twp.from.x = 700;
        twp.from.y = 0;
        twp.to.x = 0;
        twp.to.y = 0;
        twp.ResetToBeginning();
        twp.enabled = true;
        twp.enabled = true;
    }

    /// <summary>
    /// Reverse slide from x=0 to x=700 with the cancel sound; the panel is destroyed when this
    /// tween finishes.
    /// </summary>
    public void MoveDetailLeft()
    {
        SoundManager.Instance.PlaySE(SE_NUM.SE_CANCEL, 0);

        TweenPosition twp = PanelDetail.GetComponent<TweenPosition>();
        twp.from.x = 0;
        twp.from.y = 0;
        twp.to.x = 700;
        twp.to.y = 0;
        twp.ResetToBeginning();
        twp.enabled = true;
        twp.enabled = true;
        // EventDelegate.Set replaces earlier onFinished callbacks, so deleteObject is the only one
        // run when this slide ends.
        EventDelegate.Set( twp.onFinished, new EventDelegate.Callback( deleteObject ) );
    }

    public void deleteObject()
    {
        Destroy( PanelDetail );
        Debug.Log( "delete" );
    }

    /// <summary>
    /// Opens the description overlay and swaps the button sprite. It also points the button's
    /// UIButtonMessage at HideUnitDetailExplain, so the next click closes the overlay.
    /// </summary>
    public void ShowUnitDetailExplain()
    {
        SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f );

        PanelDetail.transform.FindChild( "Footer/Unit/LabelUnitExplain" ).gameObject.SetActive( true );
        PanelDetail.transform.FindChild( "Footer/Unit/SpriteUnitExplainBK" ).gameObject.SetActive( true );

        PanelDetail.transform.FindChild( "Footer/Unit/ButtonViewExplain" ).GetComponent<UISprite>().spriteName = "st_btn-hd";
        PanelDetail.transform.FindChild( "Footer/Unit/ButtonViewExplain" ).GetComponent<UIButtonMessage>().functionName = "HideUnitDetailExplain";
    }

    public void HideUnitDetailExplain()
    {
        SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f );

        PanelDetail.transform.FindChild( "Footer/Unit/LabelUnitExplain" ).gameObject.SetActive( false );
        PanelDetail.transform.FindChild( "Footer/Unit/SpriteUnitExplainBK" ).gameObject.SetActive( false );

        PanelDetail.transform.FindChild( "Footer/Unit/ButtonViewExplain" ).GetComponent<UISprite>().spriteName = "info_btn-hd";
        PanelDetail.transform.FindChild( "Footer/Unit/ButtonViewExplain" ).GetComponent<UIButtonMessage>().functionName = "ShowUnitDetailExplain";
    }

    /// <summary>
    /// Same toggle as the unit pair, acting on the Footer/Equip children.
    /// </summary>
    public void ShowEquipDetailExplain()
    {
        SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f );

        PanelDetail.transform.FindChild( "Footer/Equip/LabelEquipExplain" ).gameObject.SetActive( true );
        PanelDetail.transform.FindChild( "Footer/Equip/SpriteEquipExplainBK" ).gameObject.SetActive( true );

        PanelDetail.transform.FindChild( "Footer/Equip/ButtonViewExplain" ).GetComponent<UISprite>().spriteName = "st_btn-hd";
        PanelDetail.transform.FindChild( "Footer/Equip/ButtonViewExplain" ).GetComponent<UIButtonMessage>().functionName = "HideEquipDetailExplain";
    }

    public void HideEquipDetailExplain()
    {
        SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK, 0.0f );

        PanelDetail.transform.FindChild( "Footer/Equip/LabelEquipExplain" ).gameObject.SetActive( false );
        PanelDetail.transform.FindChild( "Footer/Equip/SpriteEquipExplainBK" ).gameObject.SetActive( false );

        PanelDetail.transform.FindChild( "Footer/Equip/ButtonViewExplain" ).GetComponent<UISprite>().spriteName = "info_btn-hd";
        PanelDetail.transform.FindChild( "Footer/Equip/ButtonViewExplain" ).GetComponent<UIButtonMessage>().functionName = "ShowEquipDetailExplain";
    }

    /// <summary>
    /// Shows the first rare stars out of six. For example, rare 4 turns on SpriteRare1 to
    /// SpriteRare4 and hides 5 and 6. Rare 0 or below hides all six, and 6 or above shows all six.
    /// </summary>
    private void SetUnitDetailRare( int rare )
    {
        for( int i = 1; i < 7; i++ ){
            if( i <= rare ){
                PanelDetail.transform.FindChild( string.Format( "Header/NameRare/SpriteRare{0}", i ) ).gameObject.SetActive( true );
            }else{
                PanelDetail.transform.FindChild( string.Format( "Header/NameRare/SpriteRare{0}", i ) ).gameObject.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Shows the loading indicator and asks the cache manager for the unit atlas unless this
    /// instance already holds one. It then waits one frame, assigns the atlas and sprite name, and
    /// hides the indicator.
    /// </summary>
    private IEnumerator SetDetailUnitSprite( int unitId )
    {
        UISprite sprite = PanelDetail.transform.FindChild( "UnitEdit_DetailUnit" ).GetComponent<UISprite>();
        PanelDetail.transform.FindChild( "UnitEdit_DetailUnit/Indicator" ).gameObject.SetActive( true );
        
        string atlasName = SUJAtlasCacheManager.GetUnitAtlasName( unitId );
        string bundleName = SUJAtlasCacheManager.GetUnitAssetBundleName( unitId );

        // If atlasManager is null and the id was never stored, the Hashtable lookup below returns
        // null and that null becomes the sprite's atlas.
        if (!AtlasListUnit.Contains( unitId ) && atlasManager != null) {
           AtlasListUnit[ unitId ] = atlasManager.GetAtlas( atlasName, bundleName );
        }
        yield return null;
        sprite.atlas = (UIAtlas)AtlasListUnit[ unitId ];
        sprite.spriteName = SUJAtlasCacheManager.GetUnitSpriteName( unitId );
        PanelDetail.transform.FindChild( "UnitEdit_DetailUnit/Indicator" ).gameObject.SetActive( false );

        yield return null;
    }
    
    /// <summary>
    /// Equip version of SetDetailUnitSprite. It uses the equip atlas names and its own cache table,
    /// but fills the same UnitEdit_DetailUnit sprite.
    /// </summary>
    private IEnumerator SetDetailEquipSprite( int equipId )
    {
        UISprite sprite = PanelDetail.transform.FindChild( "UnitEdit_DetailUnit" ).GetComponent<UISprite>();
        PanelDetail.transform.FindChild( "UnitEdit_DetailUnit/Indicator" ).gameObject.SetActive( true );

        string atlasName = SUJAtlasCacheManager.GetEquipAtlasName( equipId );
        string bundleName = SUJAtlasCacheManager.GetEquipAssetBundleName( equipId );

        if (!AtlasListEquip.Contains( equipId ) && atlasManager != null) {
           AtlasListEquip[ equipId ] = atlasManager.GetAtlas( atlasName, bundleName );
        }
        yield return null;

        sprite.atlas = (UIAtlas)AtlasListEquip[ equipId ];
        sprite.spriteName = SUJAtlasCacheManager.GetEquipSpriteName( equipId );
        PanelDetail.transform.FindChild( "UnitEdit_DetailUnit/Indicator" ).gameObject.SetActive( false );

        yield return null;
    }

    
    // Use this for initialization
    void Start ()
    {
    }
    
    // Update is called once per frame
    void Update ()
    {
        
    }
}

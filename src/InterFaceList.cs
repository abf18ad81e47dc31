/*
 * Drives the list screen's controls: two tabs that show either the equipment group or the unit
 * group, a sort window that slides in and out, and a row of attribute buttons under the unit
 * group. Opening the sort window also shows the mBlack overlay. Each sort choice slides the window
 * back, hides the overlay and swaps the sort button's sprite to show the chosen order. The
 * attribute buttons act as a radio group: SetPropertyOff turns all five to their btn01 sprites,
 * then the tapped one gets its btn02 sprite. Only sprites and active states change in this class.
 */
using UnityEngine;

public class InterFaceList : MonoBehaviour
{
		[SerializeField]
		private GameObject mGroupEquipList;

		[SerializeField]
		private GameObject mGroupUnitList;

		[SerializeField]
		private GameObject mSortWindow;

		[SerializeField]
		private GameObject mSortButton;

		[SerializeField]
		private GameObject mPropertyAll;

		[SerializeField]
		private GameObject mPropertyFire;
		
		[SerializeField]
		private GameObject mPropertyWater;
		
		[SerializeField]
		private GameObject mPropertyEarth;
		
		[SerializeField]
		private GameObject mPropertyWind;

		[SerializeField]
		private GameObject mBlack;


		private void Start ()
		{
		}

		private void Update ()
		{

		}

		/// <summary>
		/// The two tab handlers set the groups to opposite states, so exactly one group is active
		/// after either tap.
		/// </summary>
		private void OnClickEquiplist ()
		{
				mGroupEquipList.SetActive (true);
				mGroupUnitList.SetActive (false);
		}

		private void OnClickUnitlist ()
		{
				mGroupEquipList.SetActive (false);
				mGroupUnitList.SetActive (true);
		}

		/// <summary>
		/// Slides the sort window in and shows the dark overlay behind it.
		/// </summary>
		private void OnClickSortButton ()
		{
				SortWindowPlay (true);
				mBlack.SetActive (true);
		}

		private void OnClickSortButtonNew ()
		{
				// Every sort handler keeps this order: close the window, set the button sprite,
				// hide the overlay. The suffixes btn01 and btn02 mark the two directions of one
				// key, here newest and oldest.
				SortWindowPlay (false);

				UISprite uiSprite = mSortButton.transform.GetComponent<UISprite> ();
				uiSprite.spriteName = "sort_get_btn01-hd";

				mBlack.SetActive (false);
		}

		private void OnClickSortButtonOld ()
		{
				SortWindowPlay (false);

				UISprite uiSprite = mSortButton.transform.GetComponent<UISprite> ();
				uiSprite.spriteName = "sort_get_btn02-hd";

				mBlack.SetActive (false);
		}

		/// <summary>
		/// Rarity, cost, attack and HP handlers repeat the pattern, each with its own pair of
		/// sprite names.
		/// </summary>
		private void OnClickSortButtonRareHigh ()
		{
				SortWindowPlay (false);

				UISprite uiSprite = mSortButton.transform.GetComponent<UISprite> ();
				uiSprite.spriteName = "sort_rare_btn01-hd";

				mBlack.SetActive (false);
		}

		private void OnClickSortButtonRareLow ()
		{
				SortWindowPlay (false);

				UISprite uiSprite = mSortButton.transform.GetComponent<UISprite> ();
				uiSprite.spriteName = "sort_rare_btn02-hd";

				mBlack.SetActive (false);
		}

		private void OnClickSortButtonCostHigh ()
		{
				SortWindowPlay (false);

				UISprite uiSprite = mSortButton.transform.GetComponent<UISprite> ();
				uiSprite.spriteName = "sort_cost_btn01-hd";

				mBlack.SetActive (false);
		}

		private void OnClickSortButtonCostLow ()
		{
				SortWindowPlay (false);

				UISprite uiSprite = mSortButton.transform.GetComponent<UISprite> ();
				uiSprite.spriteName = "sort_cost_btn02-hd";

				mBlack.SetActive (false);
		}

		private void OnClickSortButtonAtkHigh ()
		{
				SortWindowPlay (false);

				UISprite uiSprite = mSortButton.transform.GetComponent<UISprite> ();
				uiSprite.spriteName = "sort_atk_btn01-hd";

				mBlack.SetActive (false);
		}

		private void OnClickSortButtonAtkLow ()
		{
				SortWindowPlay (false);

				UISprite uiSprite = mSortButton.transform.GetComponent<UISprite> ();
				uiSprite.spriteName = "sort_atk_btn02-hd";

				mBlack.SetActive (false);
		}

		private void OnClickSortButtonHPHigh ()
		{
				SortWindowPlay (false);

				UISprite uiSprite = mSortButton.transform.GetComponent<UISprite> ();
				uiSprite.spriteName = "sort_hp_btn01-hd";

				mBlack.SetActive (false);
		}

		private void OnClickSortButtonHPLow ()
		{
				SortWindowPlay (false);

				UISprite uiSprite = mSortButton.transform.GetComponent<UISprite> ();
				uiSprite.spriteName = "sort_hp_btn02-hd";

				mBlack.SetActive (false);
		}

		private void OnClickPropertyAll ()
		{
				// The sprite is fetched before SetPropertyOff, which resets it to its off sprite
				// as well. The assignment must come after the reset, or the tapped button would
				// stay off.
				UISprite uiSprite = mGroupUnitList.transform.FindChild ("property_all").transform.GetComponent<UISprite> ();
				SetPropertyOff ();

				uiSprite.spriteName = "atr_06_btn02-hd";
		}

		private void OnClickPropertyFire ()
		{

				UISprite uiSprite = mGroupUnitList.transform.FindChild ("property_fire").transform.GetComponent<UISprite> ();
				SetPropertyOff ();

				uiSprite.spriteName = "atr_01_btn02-hd";
		}

		private void OnClickPropertyEarth ()
		{

				UISprite uiSprite = mGroupUnitList.transform.FindChild ("property_earth").transform.GetComponent<UISprite> ();
				SetPropertyOff ();

				uiSprite.spriteName = "atr_03_btn02-hd";
		}

		private void OnClickPropertyWater ()
		{

				UISprite uiSprite = mGroupUnitList.transform.FindChild ("property_water").transform.GetComponent<UISprite> ();
				SetPropertyOff ();

				uiSprite.spriteName = "atr_02_btn02-hd";
		}

		private void OnClickPropertyWind ()
		{

				UISprite uiSprite = mGroupUnitList.transform.FindChild ("property_wind").transform.GetComponent<UISprite> ();
				SetPropertyOff ();

				uiSprite.spriteName = "atr_04_btn02-hd";
		}

		/// <summary>
		/// true plays the slide forward to open the window, and false plays the same TweenPosition
		/// in reverse to close it.
		/// </summary>
		private void SortWindowPlay (bool direction)
		{
				TweenPosition tweenPosition = mSortWindow.transform.GetComponent<TweenPosition> ();

				if (direction) {
						tweenPosition.PlayForward ();
				} else {
						tweenPosition.PlayReverse ();
				}

		}

		/// <summary>
		/// Each off sprite has the same atr number as that button's on sprite, with btn01 instead
		/// of btn02; fire, for example, is atr_01 in both states.
		/// </summary>
		private void SetPropertyOff ()
		{
				UISprite uiSprite1 = mGroupUnitList.transform.FindChild ("property_all").transform.GetComponent<UISprite> ();
				UISprite uiSprite2 = mGroupUnitList.transform.FindChild ("property_earth").transform.GetComponent<UISprite> ();
				UISprite uiSprite3 = mGroupUnitList.transform.FindChild ("property_fire").transform.GetComponent<UISprite> ();
				UISprite uiSprite4 = mGroupUnitList.transform.FindChild ("property_water").transform.GetComponent<UISprite> ();
				UISprite uiSprite5 = mGroupUnitList.transform.FindChild ("property_wind").transform.GetComponent<UISprite> ();

				uiSprite1.spriteName = "atr_06_btn01-hd";
				uiSprite2.spriteName = "atr_03_btn01-hd";
				uiSprite3.spriteName = "atr_01_btn01-hd";
				uiSprite4.spriteName = "atr_02_btn01-hd";
				uiSprite5.spriteName = "atr_04_btn01-hd";
		}
}

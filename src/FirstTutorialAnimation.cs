/*
 * Handles the end of a tutorial animation by branching on the exact GameObject name. Some names
 * set isAnimation on the FirstTutorial of the parent, and others set it on the grandparent. Some
 * names destroy this object, others destroy its parent, a listed set does nothing, and any other
 * name is logged.
 */
using UnityEngine;

public class FirstTutorialAnimation : MonoBehaviour
{
	/// <summary>
	/// Empty handler; calling it has no effect.
	/// </summary>
	public void None()
	{	
	}
	public void animationFinished(){
		
			 // Matching is on the exact name, so a renamed object, or one with Unity's "(Clone)"
			 // suffix from Instantiate, falls to the default branch.
			 switch (name) {
			  case "8":
			  case "10":
			  case "12":
			  case "14":
			  case "36":
			  case "39":
			  case "41":
			  case "43":
			  case "45":
			  case "47":
			  case "49":
			  case "51":
			  case "53":
			  case "55":
			  case "57":
			  case "59":
			  case "61":
			  case "63":
			  case "65":
			  case "67":
			  case "69":
			  case "75":
			  case "77":
			  case "79":
				// Numbered objects expect the FirstTutorial directly on their parent; without it
				// this line throws a NullReferenceException.
				transform.parent.GetComponent<FirstTutorial>().isAnimation = true;
				break;
			  case "Tutorial_card_01_in_a":
			  case "Tutorial_15-01_navi002_in":
			  case "Tutorial_15-02_navi006_in":
			  case "Tutorial_15-03_navi004_in":
			  case "Tutorial_15-04_navi005_in":
			  case "Tutorial_window_15_10_bonus_in":
				// These in-clips sit one level deeper, so the FirstTutorial is looked up on the
				// grandparent.
				transform.parent.parent.GetComponent<FirstTutorial>().isAnimation = true;
				break;
			  case "9":
			  case "11":
			  case "13":
			  case "15":
			  case "37":
			  case "40":
			  case "42":
			  case "44":
			  case "46":
			  case "48":
			  case "50":
			  case "52":
			  case "54":
			  case "56":
			  case "58":
			  case "60":
			  case "62":
			  case "64":
			  case "66":
			  case "68":
			  case "70":
			  case "76":
			  case "78":
			  case "80":
			  case "81":
				Destroy(gameObject);
				break;
			  case "Tutorial_15-01_navi002_out":
			  case "Tutorial_15-02_navi006_out":
			  case "Tutorial_15-03_navi004_out":
			  case "Tutorial_15-04_navi005_out":
			  case "Tutorial_window_15_10_bonus_out":
			  case "3":
			  case "5":
			  case "7":
			  case "Tutorial_card_01_out_a":
			  case "Tutorial_card_02_out_01":
			  case "Tutorial_card_03_out_01":
				// Destroying the parent also removes this object and its siblings.
				Destroy(transform.parent.gameObject);
				break;	
			  case "71":
			  case "72":
			  case "73":
			  case "74":
			  case "Tutorial_card_01_in_b":
			  case "Tutorial_card_01_in_c":
			  case "Tutorial_card_01_in_d":
			  case "Tutorial_card_01_out_b":
			  case "Tutorial_card_01_out_c":
			  case "Tutorial_card_01_out_d":
				// Known names that need no action; listing them keeps them out of the log below.
				break;
			  default: 
				Debug.Log("animationFinished : " + name);		
				break;
			  }
	}
}

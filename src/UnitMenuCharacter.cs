/*
 * At start, if the mix-up campaign is open, the character comment turns red and announces the
 * campaign's experience multiplier.
 */
using UnityEngine;

public class UnitMenuCharacter : MonoBehaviour 
{
	// Update is called once per frame
	void Update () {
	
	}

	void Start () {
		int value;
		bool isOpenCampaign = Utility.isOpenCampaign(SUJDefinition.CAMPAIGN_TYPE.CAMPAIGN_TYPE_MIX_UP, out value);
		
		UILabel characterComment = transform.FindChild ("CharacterCommentBg/CharacterComment").GetComponent<UILabel>();
		UISprite characterCommentBg = transform.FindChild ("CharacterCommentBg").GetComponent<UISprite>();

		if (isOpenCampaign) 
		{
			characterComment.color = Color.red;
			// A value of 2 reads as a twofold experience boost.
			characterComment.text = string.Format ("強化経験値{0}倍アップ\nキャンペーン実施中", value);
		} 
	}
}

/*
 * Animates one card image. Even ids slide in from the left and odd ids from the right while
 * shrinking from 1.5 to 1 in 0.1 s. PanelCard is then told the side (id & 1) and the card, and the
 * object destroys itself. card must be set before Start runs.
 */
using UnityEngine;

public class Ultimate : MonoBehaviour {
	private PanelCard panCard;
	public int id;
	public CardInfo card;

	protected void Awake() {
		panCard = GameObject.Find("PanelCard").GetComponent<PanelCard>();
	}

	protected void Start() {
		id = System.Convert.ToInt32(name);
		UISprite s = Utility.GetObject<UISprite>(transform, "Sprite");
		if (s == null) {
			Destroy(gameObject);
		} else {
			s.spriteName = card.getCardImage();
			// Higher ids get higher depth, so later cards draw on top.
			s.depth = id + 20;
			int posY = -120;
			if ((id & 1) == 0) {
				transform.localPosition = new Vector3(-400, posY);
				Utility.SetTweenPosition(gameObject, 0.1F, new Vector3(-116, 0));
			} else {
				transform.localPosition = new Vector3( 400, posY);
				Utility.SetTweenPosition(gameObject, 0.1F, new Vector3( 116, 0));
			}
			transform.localScale = new Vector3(1.5F, 1.5F, 1.5F);
			Utility.SetTweenScale(gameObject, 0.1F, Vector3.one, delegate() {
				panCard.overlapUltimateJoker(id & 1, card);
				Destroy(gameObject);
			});
		}
	}
}

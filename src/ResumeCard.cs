/*
 * Holds the saved form of one hand card: attribute, number, overlap capped at 5, and an ngcard
 * value passed through unchanged. BattleResume keeps seven of these and writes them to its card
 * table, and CardInfo rebuilds cards from them.
 */
using UnityEngine;

public class ResumeCard {
	public ATTRIBUTE attrib;
	public int number;
	public int overlap;
	public int ngcard;

	/// <summary>
	/// Takes its values from a fresh CardInfo: attribute NONE, number 0, overlap 1 and ngcard 0.
	/// </summary>
	public ResumeCard() : this(new CardInfo(0), 0) { }

	public ResumeCard(ATTRIBUTE attrib, int number, int overlap, int ngcard = 0) {
		this.attrib = attrib;
		this.number = number;
		this.overlap = overlap;
		if(this.overlap > 5) this.overlap = 5;
		this.ngcard = ngcard;
	}

	public ResumeCard(CardInfo ci, int ngcard) {
		this.attrib = ci.attrib;
		this.number = ci.number;
		this.overlap = ci.overlap;
		if(this.overlap > 5) this.overlap = 5;
		this.ngcard = ngcard;
	}
}

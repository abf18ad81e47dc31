/*
 * Places one result card and animates its entry. The object's name must be its numeric index,
 * because Start parses the name and a non-numeric name throws.
 */
using System;
using UnityEngine;

public class ResultCard : MonoBehaviour
{
	public int id;
	public ATTRIBUTE attrib;
	public int number;

	protected void Start()
	{
		id = Convert.ToInt32(name);

		transform.localPosition = new Vector3(id * 8, 0);
		transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

		// A depth of id + 50 draws later cards over earlier ones, and each card sits 8 units
		// further right.
		Utility.SetSprite(gameObject, null, CardInfo.getCardImage(attrib, number), id + 50);

		Utility.StartTween<TweenAlpha>(gameObject, 0);
		Utility.StartTween<TweenScale>(gameObject, 0);
	}

	public void finished()
	{
		transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
	}

	public void collect()
	{
		Utility.SetTweenPosition(gameObject, 0.085f, new Vector3(0, 0));
	}

	public void fadeOut()
	{
		Utility.SetTweenAlpha(gameObject, 0.1f, 0);
	}
}

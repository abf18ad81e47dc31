/*
 * Animates a trailing-dots label by rewriting its text every 30 frames, cycling through one, two
 * and three dots.
 */
using UnityEngine;

public class MenusPanelBlindDotManager : MonoBehaviour {
	private UILabel mLabel;
	private int mFlameCounter = 0;
	private string labelText = string.Empty;

	// Use this for initialization
	void Start () {
		mLabel = gameObject.GetComponent<UILabel>();
	}

	/// <summary>
	/// Returns one more dot than length, wrapping back to one dot from three upward: 0 gives ".", 2
	/// gives "...", 3 gives ".".
	/// </summary>
	string GetTextDot( int length )
	{
		string _text = string.Empty;
		if( length >= 3 )
		{
			_text = ".";
		}
		else
		{
			for( int i = 0; i < length + 1; i++ )
			{
				_text += ".";
			}
		}
		return _text;
	}

	void RoopTextDot()
	{
		mLabel.text = GetTextDot( mLabel.text.Length );
	}

	// Update is called once per frame
	void Update ()
	{
		mFlameCounter++;
		if( mFlameCounter >= 30 )
		{
			mFlameCounter = 0;
			RoopTextDot();
		}
	}
}

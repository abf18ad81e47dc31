// Stands in for the UI library's UISprite: a sprite of an atlas, named by spriteName.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;

	/// The atlas's data for spriteName, or null.
	public UISpriteData GetAtlasSprite()
	{
		return atlas == null ? null : atlas.GetSprite(spriteName);
	}
}

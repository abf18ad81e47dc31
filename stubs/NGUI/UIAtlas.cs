// Stands in for the UI library's UIAtlas: a material and the list of sprites cut from its texture.
// An atlas with no sprite list is blank art (the placeholder of a missing atlas): each sprite asked
// of it is there, blank (0 by 0).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	readonly List<UISpriteData> blank = new List<UISpriteData>();

	/// The sprite of that name, or null.
	public UISpriteData GetSprite(string name)
	{
		if (spriteList.Count > 0) {
			return spriteList.Find(sprite => sprite.name == name);
		}
		UISpriteData data = blank.Find(sprite => sprite.name == name);
		if (data == null) {
			data = new UISpriteData();
			data.name = name;
			blank.Add(data);
		}
		return data;
	}
}

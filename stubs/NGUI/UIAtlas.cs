// Stands in for the UI library's UIAtlas: a material and the list of sprites cut from its texture.
// There is no art: a new atlas is a blank one, one blank sprite cut from a blank texture, and each
// sprite asked of an atlas by a name it lacks is there, blank (0 by 0).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	public List<UISpriteData> spriteList = new List<UISpriteData> { new UISpriteData() };

	/// The sprite of that name (a blank one added for a name the atlas lacks).
	public UISpriteData GetSprite(string name)
	{
		UISpriteData data = spriteList.Find(sprite => sprite.name == name);
		if (data == null) {
			data = new UISpriteData();
			data.name = name;
			spriteList.Add(data);
		}
		return data;
	}
}

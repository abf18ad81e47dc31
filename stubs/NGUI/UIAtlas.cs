// Stands in for the UI library's UIAtlas: a material and the list of sprites cut from its texture.
// There is no art: a new atlas is a blank one, one blank sprite cut from a blank texture.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	public List<UISpriteData> spriteList = new List<UISpriteData> { new UISpriteData() };

	/// The sprite of that name, or null.
	public UISpriteData GetSprite(string name)
	{
		return spriteList.Find(sprite => sprite.name == name);
	}
}

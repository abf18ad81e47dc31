/*
 * Registers this object in SceneCache under its name unless already cached.
 */
using UnityEngine;

public class SceneRoot : MonoBehaviour {
	private void Start()
	{
		SceneCache sc = SceneCache.instance;
		
		if(!sc.IsCached(gameObject.name))
		{
			sc.SetCache(gameObject.name, gameObject);
		}
	}
}

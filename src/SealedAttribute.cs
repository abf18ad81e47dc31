/*
 * Plays the attribute-seal effect as a coroutine, and stop removes it. start shows the attribute's
 * icon, fades it in, spawns the first animSealed prefab and plays two sounds 0.3 seconds apart.
 */
using System.Collections;
using UnityEngine;

public class SealedAttribute : MonoBehaviour
{
	[SerializeField]
	private GameObject[] animSealed;

	public IEnumerator start(ATTRIBUTE attrib)
	{
		// NONE destroys this object instead of showing a seal.
		if (attrib == ATTRIBUTE.NONE)
		{
			Destroy(gameObject);
			yield break;
		}

		Utility.SetSprite(gameObject, "Icon", string.Format("at_icon0{0}-hd", (int) attrib));

		Utility.StartTween<TweenAlpha>(Utility.Find(gameObject, "Icon"));

		yield return new WaitForSeconds(0.1f);

		// The prefab is named sealed so that stop can find and destroy it.
		GameObject gobj = Utility.CreatePrefab("sealed", animSealed[0], gameObject);
		Utility.SetParticleLayer(gobj, 14);
		SoundManager.Instance.PlaySE(SE_NUM.SE_SKILL_WIND);

		yield return new WaitForSeconds(0.3f);

		SoundManager.Instance.PlaySE(SE_NUM.SE_DUNGEON_SKILL_SEALED);
	}

	public void stop()
	{
		Destroy(Utility.Find(gameObject, "sealed"));

		GameObject gobj = Utility.CreatePrefab("sealed", animSealed[2], gameObject);
		Utility.SetParticleLayer(gobj, 14);

		Utility.StartTween<TweenAlpha>(Utility.Find(gameObject, "Icon"), 1);
	}
}

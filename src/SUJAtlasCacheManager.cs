/*
 * Keeps UIAtlas caches for unit faces, equipment lists and quest icons, keyed by atlas name, and
 * coroutines that put an atlas and sprite name onto a UISprite. Ids become names through fixed
 * formats; face, equipment-list and quest-icon atlases each group ten ids by dividing the id by
 * 10. LoadAtlases fills the three caches from the DataManager download list. The SetUnitFace,
 * SetQuestIcon and SetEquipList coroutines read these dictionaries without creating them, so
 * LoadAtlases, which creates all three, must run first. The nowDownloading flag lets only one Set
 * coroutine load at a time, and each clears it on every exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SUJAtlasCacheManager : SingletonMonoBehaviour<SUJAtlasCacheManager>
{
	/// <summary>
	/// Each cache maps an atlas name such as "uf0012" to its atlas; a stored null makes the
	/// matching Set coroutine stop without changing the sprite.
	/// </summary>
	Dictionary<string, UIAtlas> mAtlasListFace;
	Dictionary<string, UIAtlas> mAtlasListEquipList;
	Dictionary<string, UIAtlas> mAtlasListQuestIcon;

	bool nowLoading = false;
	public bool isLoading()
	{
		return nowLoading;
	}
	/// <summary>
	/// Coroutines run on the main thread, so the check of this flag and the set that follows run
	/// with no yield between them and act as a lock.
	/// </summary>
	bool nowDownloading = false;

	static SUJAtlasCacheManager mInstance = null;

	/// <summary>
	/// Same prefix-to-folder mapping as SOCAssetBundleManager plus the "ug" folder; its result is
	/// the download-list key used by the banner and unit coroutines.
	/// </summary>
	static string GetAssetBundleName(string atlasName)
	{
		string pathName = string.Empty;
		if (!string.IsNullOrEmpty(atlasName))
		{
			if (atlasName.StartsWith("eq"))
			{
				pathName = string.Format("Equip/{0}.unity3d", atlasName);
			}
			else if (atlasName.StartsWith("uf"))
			{
				pathName = string.Format("UnitFace/{0}.unity3d", atlasName);
			}
			else if (atlasName.StartsWith("ut"))
			{
				pathName = string.Format("Unit/{0}.unity3d", atlasName);
			}
			else if (atlasName.StartsWith("el"))
			{
				pathName = string.Format("EquipList/{0}.unity3d", atlasName);
			}
			else if (atlasName.StartsWith("ms"))
			{
				pathName = string.Format("Monster/{0}.unity3d", atlasName);
			}
			else if (atlasName.StartsWith("cb"))
			{
				pathName = string.Format("CampaignBanner/{0}.unity3d", atlasName);
			}
			else if (atlasName.StartsWith("bg"))
			{
				pathName = string.Format("DungeonBG/{0}.unity3d", atlasName);
			}
			else if (atlasName.StartsWith("gb"))
			{
				pathName = string.Format("GuildBoss/{0}.unity3d", atlasName);
			}
			else if (atlasName.StartsWith("ug"))
			{
				pathName = string.Format("UnitGachaBanner/{0}.unity3d", atlasName);
			}
			else if (atlasName.StartsWith("qi"))
			{
				pathName = string.Format("QuestIcon/{0}.unity3d", atlasName);
			}
			else
			{
				pathName = string.Format("TextureUI/{0}.unity3d", atlasName);
			}
		}
		return string.Format("/Assets/AssetBundles/{0}/{1}", DeviceTool.GetPlatformName(), pathName);
	}

	public IEnumerator SetUnitFaceAtlas(GameObject obj, int unitId)
	{
		// The id is remapped before naming, so ids 10002 to 10005 share the atlas and sprite of
		// 10001.
		unitId = ChangeSpecialUnitId(unitId);
		while (nowDownloading)
		{
			yield return null;
		}
		nowDownloading = true;

		string atlasName = GetUnitFaceAtlasName(unitId);
		string spriteName = GetUnitFaceSpriteName(unitId);
		UISprite sp = obj.transform.GetComponent<UISprite>();

		UIAtlas atlas = null;
		// On a cache miss the atlas comes from GetAtlas, which can switch to the Downloader scene
		// and return null.
		if (!mAtlasListFace.ContainsKey(atlasName))
		{
			atlas = GetAtlas(atlasName, string.Empty);
		}
		else
		{
			atlas = mAtlasListFace[atlasName];
		}

		// The flag is cleared on this early exit so waiting coroutines are not held forever.
		if (atlas == null)
		{
			nowDownloading = false;
			yield break;
		}

		if (!mAtlasListFace.ContainsKey(atlasName))
		{
			mAtlasListFace.Add(atlasName, atlas);
		}

		sp.atlas = atlas;
		sp.spriteName = spriteName;

		nowDownloading = false;
		yield break;
	}

	public IEnumerator SetQuestIconAtlas(GameObject obj, int questIconId)
	{
		while (nowDownloading)
		{
			yield return null;
		}
		nowDownloading = true;

		string atlasName = GetQuestIconAtlasName(questIconId);
		string spriteName = GetQuestIconSpriteName(questIconId);
		UISprite sp = obj.transform.GetComponent<UISprite>();

		UIAtlas atlas = null;
		if (!mAtlasListQuestIcon.ContainsKey(atlasName))
		{
			atlas = GetAtlas(atlasName, string.Empty);
		}
		else
		{
			atlas = mAtlasListQuestIcon[atlasName];
		}

		if (atlas == null)
		{
			nowDownloading = false;
			yield break;
		}

		if (!mAtlasListQuestIcon.ContainsKey(atlasName))
		{
			mAtlasListQuestIcon.Add(atlasName, atlas);
		}

		sp.atlas = atlas;
		sp.spriteName = spriteName;

		nowDownloading = false;
		yield break;
	}

	public IEnumerator SetCampaignBannerAtlas(GameObject obj, int bannerId)
	{
		GameObject indicator;
		// The Indicator is taken from obj's children or else from its parent's; if neither has
		// one, this throws before the flag is touched.
		if (obj.transform.FindChild("Indicator") != null) {
			indicator = obj.transform.FindChild("Indicator").gameObject;
		} else {
			indicator = obj.transform.parent.FindChild("Indicator").gameObject;
		}
		indicator.SetActive(true);
		while (nowDownloading)
		{
			yield return null;
		}

		string atlasName = GetCampaignBannerAtlasName(bannerId);
		UISprite sp = obj.transform.FindChild("SpriteBanner").transform.GetComponent<UISprite>();

		// The flag is set only after the wait loop, with no yield in between, and is held while
		// waiting for the cache.
		nowDownloading = true;
		// Wait for the Caching system to be ready
		while (!Caching.ready)
			yield return null;

		string url = string.Format("{0}/{1}", "http://cdn.content.example/sp/suj/suj_prod2", GetAssetBundleName(atlasName));
		// A bundle missing from the list leaves the sprite unchanged, but the indicator is still
		// hidden and the flag released.
		if (SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDownloadList().ContainsKey(GetAssetBundleName(atlasName))) {
			t_member_downloads downloadInfo = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDownloadList()[GetAssetBundleName(atlasName)];
			int version = int.Parse(downloadInfo.version);
			sp.atlas = AssetBundleManager.Load<UIAtlas>(atlasName, url, version);
			sp.spriteName = GetCampaignBannerSpriteName(bannerId);
		}
		indicator.SetActive(false);
		nowDownloading = false;
		yield return null;
	}

	public IEnumerator SetUnitGachaBannerAtlas(GameObject obj, int bannerId, int spriteId)
	{
		GameObject indicator;
		if (obj.transform.FindChild("Indicator") != null) {
			indicator = obj.transform.FindChild("Indicator").gameObject;
		} else {
			indicator = obj.transform.parent.FindChild("Indicator").gameObject;
		}
		indicator.SetActive(true);

		while (nowDownloading)
		{
			yield return null;
		}

		string atlasName = GetUnitGachaBannerAtlasName(bannerId);
		// Unlike the campaign banner, the sprite is on obj itself, and its sprite name comes from
		// spriteId rather than bannerId.
		UISprite sp = obj.transform.GetComponent<UISprite>();

		nowDownloading = true;
		// Wait for the Caching system to be ready
		while (!Caching.ready)
			yield return null;

		string url = string.Format("{0}/{1}", "http://cdn.content.example/sp/suj/suj_prod2", GetAssetBundleName(atlasName));
		if (!SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDownloadList().ContainsKey(GetAssetBundleName(atlasName)))
		{
			indicator.SetActive(false);
			nowDownloading = false;
			yield break;
		}
		t_member_downloads downloadInfo = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDownloadList()[GetAssetBundleName(atlasName)];
		int version = int.Parse(downloadInfo.version);
		sp.atlas = AssetBundleManager.Load<UIAtlas>(atlasName, url, version);
		nowDownloading = false;
		sp.spriteName = GetUnitGachaBannerSpriteName(spriteId);
		indicator.SetActive(false);
		yield return null;
	}

	public IEnumerator SetEquipListAtlas(GameObject obj, int equipId)
	{
		while (nowDownloading)
		{
			yield return null;
		}
		nowDownloading = true;

		string atlasName = GetEquipListAtlasName(equipId);
		string spriteName = GetEquipListSpriteName(equipId);
		UISprite sp = obj.transform.GetComponent<UISprite>();

		UIAtlas atlas = null;
		if (!mAtlasListEquipList.ContainsKey(atlasName))
		{
			atlas = GetAtlas(atlasName, string.Empty);
		}
		else
		{
			atlas = mAtlasListEquipList[atlasName];
		}

		if (atlas == null)
		{
			nowDownloading = false;
			yield break;
		}

		if (!mAtlasListEquipList.ContainsKey(atlasName))
		{
			mAtlasListEquipList.Add(atlasName, atlas);
		}

		sp.atlas = atlas;
		sp.spriteName = spriteName;

		nowDownloading = false;
		yield break;
	}

	public UIAtlas GetUnitFaceAtlas(int unitId)
	{
		unitId = ChangeSpecialUnitId(unitId);
		string atlasName = GetUnitFaceAtlasName(unitId);
		// Creates the face cache on first use, so this getter never throws; it returns null until
		// the atlas has been cached.
		if (mAtlasListFace == null)
		{
			mAtlasListFace = new Dictionary<string, UIAtlas>();
		}
		if (mAtlasListFace.ContainsKey(atlasName))
		{
			return mAtlasListFace[atlasName];
		}
		return null;
	}

	public UIAtlas GetEquipListAtlas(int equipId)
	{
		string atlasName = GetEquipListAtlasName(equipId);
		if (mAtlasListEquipList == null)
		{
			mAtlasListEquipList = new Dictionary<string, UIAtlas>();
		}
		if (mAtlasListEquipList.ContainsKey(atlasName))
		{
			return mAtlasListEquipList[atlasName];
		}
		return null;
	}

	public static string GetUnitFaceSpriteName(int unitId)
	{
		unitId = ChangeSpecialUnitId(unitId);
		// Ids above 999 get four digits and the rest three: 57 gives "057" and 1234 gives "1234".
		if (unitId > 999)
		{
			return string.Format("{0:D4}", unitId);
		}
		else
		{
			return string.Format("{0:D3}", unitId);
		}
	}

	/// <summary>
	/// Ten consecutive ids share one atlas: 1234 gives 123 and 57 gives 5, which
	/// GetUnitFaceAtlasName turns into "uf0123" and "uf0005".
	/// </summary>
	public static int GetAtlasId(int unitId)
	{
		unitId = ChangeSpecialUnitId(unitId);
		return unitId / 10;
	}

	public static string GetUnitFaceAtlasName(int unitId)
	{
		unitId = ChangeSpecialUnitId(unitId);
		return string.Format("uf{0:D4}", GetAtlasId(unitId));
	}
	public static string GetUnitFaceAssetBundleName(int unitId)
	{
		unitId = ChangeSpecialUnitId(unitId);
		return string.Format("/UnitFace/ut{0:D4}", unitId);
	}

	public static string GetEquipListAtlasName(int equipId)
	{
		// D4 pads to at least four digits and never truncates, so id 12345 gives "el1234".
		return string.Format("el{0:D4}", GetAtlasId(equipId));
	}
	public static string GetEquipListSpriteName(int equipId)
	{
		// The sprite name keeps the full id: 42 gives "equip_s_0042-hd", inside atlas "el0004".
		return string.Format("equip_s_{0:D4}-hd", equipId);
	}
	public static string GetEquipListAssetBundleName(int equipId)
	{
		return string.Format("/EquipList/el{0:D4}", equipId);
	}

	public static string GetUnitSpriteName(int unitId)
	{
		unitId = ChangeSpecialUnitId(unitId);
		return string.Format("card_l_{0:D4}-hd", unitId);
	}

	public static string GetUnitSpriteNameM(int unitId)
	{
		unitId = ChangeSpecialUnitId(unitId);
		return string.Format("card_m_{0:D4}-hd", unitId);
	}

	public static string GetUnitSpriteNameB(int unitId)
	{
		unitId = ChangeSpecialUnitId(unitId);
		return string.Format("battle_{0:D4}-hd", unitId);
	}

	public static string GetUnitAtlasName(int unitId)
	{
		unitId = ChangeSpecialUnitId(unitId);
		return string.Format("ut{0:D4}", unitId);
	}
	public static string GetUnitAssetBundleName(int unitId)
	{
		unitId = ChangeSpecialUnitId(unitId);
		return string.Format("/Unit/ut{0:D4}", unitId);
	}

	public UIAtlas GetUnitAtlas(int unitId)
	{
		unitId = ChangeSpecialUnitId(unitId);
		// The asset-bundle path is passed only as Load's path argument; the bundle itself is
		// resolved from the atlas name.
		return GetAtlas(GetUnitAtlasName(unitId), GetUnitAssetBundleName(unitId));
	}

	public IEnumerator SetUnitAtlas(GameObject obj, int unitId)
	{
		unitId = ChangeSpecialUnitId(unitId);
		GameObject indicator;
		if (obj.transform.FindChild("Indicator") != null) {
			indicator = obj.transform.FindChild("Indicator").gameObject;
		} else {
			indicator = obj.transform.parent.FindChild("Indicator").gameObject;
		}
		indicator.SetActive(true);
		while (nowDownloading)
		{
			yield return null;
		}

		string atlasName = GetUnitAtlasName(unitId);
		Debug.Log(atlasName);
		UISprite sp = obj.transform.GetComponent<UISprite>();

		nowDownloading = true;
		// Wait for the Caching system to be ready
		while (!Caching.ready)
			yield return null;

		string url = string.Format("{0}/{1}", "http://cdn.content.example/sp/suj/suj_prod2", GetAssetBundleName(atlasName));
		Debug.Log(url);
		if (!SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDownloadList().ContainsKey(GetAssetBundleName(atlasName)))
		{
			indicator.SetActive(false);
			nowDownloading = false;
			yield break;
		}
		t_member_downloads downloadInfo = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDownloadList()[GetAssetBundleName(atlasName)];
		int version = int.Parse(downloadInfo.version);
		Debug.Log(version);
		sp.atlas = AssetBundleManager.Load<UIAtlas>(atlasName, url, version);
		nowDownloading = false;
		// Every unit sprite uses the large card name, for example "card_l_0123-hd".
		sp.spriteName = GetUnitSpriteName(unitId);
		Debug.Log(unitId);
		indicator.SetActive(false);
		yield return null;
	}

	public static string GetEquipSpriteName(int equipId)
	{
		return string.Format("equip_l_{0:D4}-hd", equipId);
	}

	public static string GetEquipAtlasName(int equipId)
	{
		return string.Format("eq{0:D4}", equipId);
	}
	public static string GetEquipAssetBundleName(int equipId)
	{
		return string.Format("/Equip/eq{0:D4}", equipId);
	}

	public UIAtlas GetEquipAtlas(int equipId)
	{
		return GetAtlas(GetEquipAtlasName(equipId), GetEquipAssetBundleName(equipId));
	}

	public static string GetMonsterSpriteName(int monsterId)
	{
		return string.Format("{0:D4}-hd", monsterId);
	}

	public static string GetMonsterAtlasName(int monsterId)
	{
		return string.Format("ms{0:D4}", monsterId);
	}
	public static string GetMonsterAssetBundleName(int monsterId)
	{
		return string.Format("/Monster/ms{0:D4}", monsterId);
	}

	public UIAtlas GetMonsterAtlas(int monsterId)
	{
		return GetAtlas(GetMonsterAtlasName(monsterId), GetMonsterAssetBundleName(monsterId));
	}

	public static string GetDungeonBgSpriteName(int mapId)
	{
		return string.Format("{0:D4}-hd", mapId);
	}

	public static string GetDungeonBgAtlasName(int mapId)
	{
		return string.Format("bg{0:D4}", mapId);
	}
	public static string GetDungeonBgAssetBundleName(int mapId)
	{
		return string.Format("/DungeonBG/bg{0:D4}", mapId);
	}

	public UIAtlas GetDungeonBgAtlas(int bgId)
	{
		return GetAtlas(GetDungeonBgAtlasName(bgId), GetDungeonBgAssetBundleName(bgId));
	}

	public static string GetGuildBossSpriteName(int monsterId)
	{
		return string.Format("{0:D3}-hd", monsterId);
	}

	public static string GetGuildBossAtlasName(int monsterId)
	{
		return string.Format("gb{0:D4}", monsterId);
	}
	public static string GetGuildBossAssetBundleName(int monsterId)
	{
		return string.Format("/GuildBoss/gb{0:D4}", monsterId);
	}

	public UIAtlas GetGuildBossAtlas(int bossId)
	{
		return GetAtlas(GetGuildBossAtlasName(bossId), GetGuildBossAssetBundleName(bossId));
	}

	public static string GetQuestIconSpriteName(int questId)
	{
		return string.Format("{0:D3}-hd", questId);
	}

	public static string GetQuestIconAtlasName(int questId)
	{
		return string.Format("qi{0:D4}", GetAtlasId(questId));
	}
	public static string GetQuestIconAssetBundleName(int questId)
	{
		return string.Format("/QuestIcon/qi{0:D4}", GetAtlasId(questId));
	}

	public UIAtlas GetQuestIconAtlas(int questId)
	{
		// The indexer throws KeyNotFoundException if LoadAtlases has not cached this atlas, and
		// fails if the quest-icon cache was never created.
		return mAtlasListQuestIcon[GetQuestIconAtlasName(questId)];
	}

	public static string GetCampaignBannerSpriteName(int cbId)
	{
		// Banner sprite and atlas share a name, so each campaign banner atlas holds one sprite
		// named after its id.
		return string.Format("cb{0:D4}", cbId);
	}

	public static string GetCampaignBannerAtlasName(int cbId)
	{
		return string.Format("cb{0:D4}", cbId);
	}
	public static string GetCampaignBannerAssetBundleName(int cbId)
	{
		return string.Format("/CampaignBanner/cb{0:D4}.unity3d", cbId);
	}

	public UIAtlas GetCampaignBannerAtlas(int cbId)
	{
		return GetAtlas(GetCampaignBannerAtlasName(cbId), GetCampaignBannerAssetBundleName(cbId));
	}

	public static string GetUnitGachaBannerSpriteName(int gbId)
	{
		// Plain digits with no padding, so 7 gives "7".
		return gbId.ToString();
	}

	public static string GetUnitGachaBannerAtlasName(int gbId)
	{
		return string.Format("ug{0:D4}", gbId);
	}
	public static string GetUnitGachaBannerAssetBundleName(int gbId)
	{
		return string.Format("/UnitGachaBanner/gb{0:D4}.unity3d", gbId);
	}

	public UIAtlas GetUnitGachaBannerAtlas(int gbId)
	{
		return GetAtlas(GetUnitGachaBannerAtlasName(gbId), GetUnitGachaBannerAssetBundleName(gbId));
	}

	public IEnumerator LoadAtlases()
	{
		nowLoading = true;
		// The whole loop runs in the coroutine's first step with no yield inside, so every listed
		// atlas is loaded within one frame.
		Dictionary<string, t_member_downloads> TMemberDownloadList = SingletonMonoBehaviour<DataManager>.Instance.GetTMemberDownloadList();
		Debug.Log("TMemberDownloadList:" + TMemberDownloadList.Count);
		foreach (string assetBundleName in TMemberDownloadList.Keys)
		{
			// Only keys whose file name starts with "uf", "el" or "qi" are cached; other keys, and
			// keys with no ".unity3d" part, yield no entry.
			string atlasName = GetAssetName(assetBundleName);

			// The caches are created inside the loop, so they exist only after at least one key
			// has been processed.
			if (mAtlasListFace == null)
			{
				mAtlasListFace = new Dictionary<string, UIAtlas>();
			}
			if (mAtlasListEquipList == null)
			{
				mAtlasListEquipList = new Dictionary<string, UIAtlas>();
			}
			if (mAtlasListQuestIcon == null)
			{
				mAtlasListQuestIcon = new Dictionary<string, UIAtlas>();
			}

			if (atlasName.StartsWith("uf"))
			{
				if (!mAtlasListFace.ContainsKey(atlasName))
				{
					// GetAtlas may return null, and that null is stored, so the name is never
					// retried by this loop or by the Set coroutines.
					mAtlasListFace.Add(atlasName, GetAtlas(atlasName, string.Format("/UnitFace/{0}", atlasName)));
				}
			}
			else if (atlasName.StartsWith("el"))
			{
				if (!mAtlasListEquipList.ContainsKey(atlasName))
				{
					mAtlasListEquipList.Add(atlasName, GetAtlas(atlasName, string.Format("/EquipList/{0}", atlasName)));
				}
			}
			else if (atlasName.StartsWith("qi"))
			{
				if (!mAtlasListQuestIcon.ContainsKey(atlasName))
				{
					mAtlasListQuestIcon.Add(atlasName, GetAtlas(atlasName, string.Format("/QuestIcon/{0}", atlasName)));
				}
			}
		}

		Debug.Log("load complete! count:" + mAtlasListFace.Count);
		nowLoading = false;
		yield return null;
	}

	public UIAtlas GetAtlas(string atlasName, string bundleName)
	{
		UIAtlas atlas = null;
		// SOCAssetBundleManager.Load returns null and may switch to the Downloader scene when the
		// name is not in the download list.
		atlas = SOCAssetBundleManager.Load<UIAtlas>(atlasName, bundleName);
		return atlas;
	}

	string GetAssetName(string assetBundleName)
	{
		string atlasName = string.Empty;
		// Returns the first path segment containing ".unity3d" at a position above zero, cut
		// before it: ".../UnitFace/uf0012.unity3d" gives "uf0012", and no such segment gives an
		// empty string.
		string[] nameParts = assetBundleName.Split('/');
		foreach (string namePart in nameParts)
		{
			int ret = namePart.IndexOf(".unity3d");
			if (ret > 0)
			{
				return namePart.Substring(0, ret);
			}
		}
		return atlasName;
	}

	private static int ChangeSpecialUnitId(int unitId) {
		// Applying this more than once gives the same id, since 10001 is outside the range, so the
		// chained calls that each remap stay consistent.
		if (unitId >= 10002 && unitId <= 10005) {
			unitId = 10001;
		}
		return unitId;
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 図鑑 (the OtherBooks screen). Lists every unit, or every equipment, of the master data by book
/// number; the ones the player has got (t_member_unit_books / t_member_equip_books) show their
/// face and rarity, the others stay blank and open no detail. InterFaceBook forwards the clicks.
/// The list shows 16 entries a page (mPanelList's children ListItem01 to ListItem16); a swipe left
/// shows the next page and a swipe right the previous one. The rarity tabs are named after the
/// attributes (All, Fire, Water, Earth, Wind) but filter all, 5, 4, 3 and 2 stars, as the tabs
/// read on the screen.
/// </summary>
public class BookManager : MonoBehaviour
{
	private const int LIST_ITEM_MAX = 16;

	/// <summary>
	/// panels.
	/// </summary>
	// ListItem01 to ListItem16, each a face sprite with the children LabelNo, LabelUnitId and
	// SpriteRare1 to SpriteRare6.
	[SerializeField] private GameObject mPanelList;
	// SpriteImage, Indicator (the atlas loading sign) and Info (LabelNo, LabelName, LabelAtk,
	// LabelHp, LabelCost, LabelExplain, SpriteRare1 to SpriteRare6).
	[SerializeField] private GameObject mPanelDetail;
	// 図鑑の説明
	[SerializeField] private GameObject mPanelExplain;

	public enum eBookType {
		Unit,
		Equip,
	};
	private enum eSortType {
		COST,	// 編成コスト
		NO,		// NO
		NAME,	// 名前
		ATK,	// 攻撃力
		HP,		// ＨＰ
		RARE,	// レアリティ
		GET,	// 取得済みを先に
	};
	private enum eSortRare {
		ALL,
		RARE5,
		RARE4,
		RARE3,
		RARE2,
	};

	/// <summary>
	/// One entry of the book.
	/// </summary>
	private class BookItem {
		public int id;
		public string name;
		public int rare;
		public int cost;
		public int atk;
		public int hp;
		public string description;
		public bool isGet;
	}

	public eBookType CurrentBookType = eBookType.Unit;
	private eSortType sortType = eSortType.NO;
	private eSortRare sortRare = eSortRare.ALL;
	private int currentPage = 0;
	private List<BookItem> listedItems = new List<BookItem>();

	/// <summary>
	/// 自身のステータス
	/// </summary>
	private ManagerStatus myStatus = ManagerStatus.Init;
	private enum ManagerStatus {
		Init,
		Open,
		Play,
	};

	private Vector3 pos = Vector3.zero;

	/// <summary>
	/// 画像Atlasキャッシュ
	/// </summary>
	SUJAtlasCacheManager atlasManager;

	void Start()
	{
		if (GameObject.Find("SUJAtlasCacheManager") != null) {
			atlasManager = GameObject.Find("SUJAtlasCacheManager").GetComponent<SUJAtlasCacheManager>();
		}
		mPanelExplain.SetActive(false);
		DispUnitListPanel();
		SortBook();
	}

	void Update()
	{
		if (myStatus == ManagerStatus.Init) {
			// The loading cards are taken away once the sub-screen switch has finished.
			if (SceneLoader.instance.sceanLoaderStart == false) {
				myStatus = ManagerStatus.Open;
				GameObject.Find("SceneLoader").GetComponent<LoadingCardManager>().PlayOutro();
			}
		} else if (myStatus == ManagerStatus.Open) {
			myStatus = ManagerStatus.Play;
		} else if (myStatus == ManagerStatus.Play && InputManager.Instance != null && mPanelList.activeSelf) {
			if (InputManager.Instance.SwipeLeft(ref pos)) {
				SetPage(currentPage + 1);
			} else if (InputManager.Instance.SwipeRight(ref pos)) {
				SetPage(currentPage - 1);
			}
		}
	}

	/*
	 * 種別タブ
	 * */
	public void OnClickUnitBook()
	{
		CurrentBookType = eBookType.Unit;
		DispUnitListPanel();
		SortBook();
	}

	public void OnClickEquipBook()
	{
		CurrentBookType = eBookType.Equip;
		DispUnitListPanel();
		SortBook();
	}

	/*
	 * レアリティタブ
	 * */
	public void OnClickAttributeAll()
	{
		sortRare = eSortRare.ALL;
		SortBook();
	}

	public void OnClickAttributeFire()
	{
		sortRare = eSortRare.RARE5;
		SortBook();
	}

	public void OnClickAttributeWater()
	{
		sortRare = eSortRare.RARE4;
		SortBook();
	}

	public void OnClickAttributeEarth()
	{
		sortRare = eSortRare.RARE3;
		SortBook();
	}

	public void OnClickAttributeWind()
	{
		sortRare = eSortRare.RARE2;
		SortBook();
	}

	/*
	 * ソートタブ
	 * */
	public void OnClickSortFirst()
	{
		sortType = eSortType.COST;
		SortBook();
	}

	public void OnClickSort01()
	{
		sortType = eSortType.NO;
		SortBook();
	}

	public void OnClickSort02()
	{
		sortType = eSortType.NAME;
		SortBook();
	}

	public void OnClickSort03()
	{
		sortType = eSortType.ATK;
		SortBook();
	}

	public void OnClickSort04()
	{
		sortType = eSortType.HP;
		SortBook();
	}

	public void OnClickSort05()
	{
		sortType = eSortType.RARE;
		SortBook();
	}

	public void OnClickSortLast()
	{
		sortType = eSortType.GET;
		SortBook();
	}

	/*
	 * 一覧・詳細
	 * */

	/// <summary>
	/// buttonId is the slot on the page, 1 to 16. A slot without a got entry opens nothing.
	/// </summary>
	public void OnClickListItem(int buttonId)
	{
		int id = UnitUtil.GetUnitId(GetListItem(buttonId));
		if (id == 0) {
			return;
		}
		foreach (BookItem item in listedItems) {
			if (item.id == id) {
				DispDetailPanel(item);
				return;
			}
		}
	}

	public void DispUnitListPanel()
	{
		mPanelDetail.SetActive(false);
		mPanelList.SetActive(true);
	}

	/// <summary>
	/// Shows the picture alone, or the information over it again.
	/// </summary>
	public void OnClickUnitDetailImage()
	{
		GameObject info = mPanelDetail.transform.FindChild("Info").gameObject;
		info.SetActive(!info.activeSelf);
	}

	public void OnClickExplain()
	{
		mPanelExplain.SetActive(!mPanelExplain.activeSelf);
	}

	/// <summary>
	/// Rebuilds the book from the master data and the player's book, filtered by rarity and sorted
	/// by the current key, and shows its first page.
	/// </summary>
	private void SortBook()
	{
		List<BookItem> items = (CurrentBookType == eBookType.Unit) ? GetUnitBook() : GetEquipBook();

		int rare = 0;
		if (sortRare == eSortRare.RARE5) {
			rare = 5;
		} else if (sortRare == eSortRare.RARE4) {
			rare = 4;
		} else if (sortRare == eSortRare.RARE3) {
			rare = 3;
		} else if (sortRare == eSortRare.RARE2) {
			rare = 2;
		}
		listedItems = new List<BookItem>();
		foreach (BookItem item in items) {
			if (rare == 0 || item.rare == rare) {
				listedItems.Add(item);
			}
		}

		// Numbers high first, the number and the name in ascending order; equal keys keep book
		// number order.
		listedItems.Sort(delegate(BookItem a, BookItem b) {
			int result = 0;
			if (sortType == eSortType.COST) {
				result = b.cost.CompareTo(a.cost);
			} else if (sortType == eSortType.NAME) {
				result = string.CompareOrdinal(a.name, b.name);
			} else if (sortType == eSortType.ATK) {
				result = b.atk.CompareTo(a.atk);
			} else if (sortType == eSortType.HP) {
				result = b.hp.CompareTo(a.hp);
			} else if (sortType == eSortType.RARE) {
				result = b.rare.CompareTo(a.rare);
			} else if (sortType == eSortType.GET) {
				result = b.isGet.CompareTo(a.isGet);
			}
			if (result == 0) {
				result = a.id.CompareTo(b.id);
			}
			return result;
		});

		SetPage(0);
	}

	private List<BookItem> GetUnitBook()
	{
		ArrayList gets = new TMemberUnitBook().getAllData();
		List<BookItem> items = new List<BookItem>();
		foreach (m_units unit in SingletonMonoBehaviour<DataManager>.Instance.GetMUnitList().Values) {
			BookItem item = new BookItem();
			item.id = unit.id;
			item.name = unit.name;
			item.rare = unit.rare;
			item.cost = unit.cost;
			item.atk = unit.atk_max;
			item.hp = unit.hp_max;
			item.description = unit.description;
			item.isGet = gets != null && gets.Contains(unit.id);
			items.Add(item);
		}
		return items;
	}

	private List<BookItem> GetEquipBook()
	{
		ArrayList gets = new TMemberEquipBook().getAllData();
		List<BookItem> items = new List<BookItem>();
		foreach (m_equips equip in SingletonMonoBehaviour<DataManager>.Instance.GetMEquipsList().Values) {
			BookItem item = new BookItem();
			item.id = equip.id;
			item.name = equip.name;
			item.rare = equip.rare;
			item.cost = equip.cost;
			item.atk = equip.atk_max;
			item.hp = equip.hp_max;
			item.description = equip.description;
			item.isGet = gets != null && gets.Contains(equip.id);
			items.Add(item);
		}
		return items;
	}

	/// <summary>
	/// Fills the 16 slots with the entries of the page; slots past the end are hidden. A page
	/// outside the list is not shown.
	/// </summary>
	private void SetPage(int page)
	{
		if (page < 0 || (page > 0 && page * LIST_ITEM_MAX >= listedItems.Count)) {
			return;
		}
		currentPage = page;
		for (int slot = 1; slot <= LIST_ITEM_MAX; slot++) {
			GameObject listItem = GetListItem(slot);
			int index = page * LIST_ITEM_MAX + slot - 1;
			if (index >= listedItems.Count) {
				listItem.SetActive(false);
				continue;
			}
			listItem.SetActive(true);
			BookItem item = listedItems[index];
			Utility.SetLabelText(listItem, "LabelNo", string.Format("No.{0}", item.id));
			if (item.isGet) {
				UnitUtil.SetUnitRare(listItem, item.rare);
				UnitUtil.SetUnitId(listItem, item.id);
				SetFace(listItem, item.id);
			} else {
				UnitUtil.SetUnitRare(listItem, 0);
				UnitUtil.SetUnitId(listItem, 0);
				SetFace(listItem, 0);
			}
		}
	}

	private GameObject GetListItem(int slot)
	{
		return mPanelList.transform.FindChild(string.Format("ListItem{0:D2}", slot)).gameObject;
	}

	private void SetFace(GameObject go, int id)
	{
		if (id == 0) {
			// デフォルト無しのテクスチャーに切り替える
			UISprite sprite = go.GetComponent<UISprite>();
			sprite.atlas = Resources.Load<UIAtlas>("Atlases/common");
			sprite.spriteName = "blank-hd";
		} else if (atlasManager != null) {
			if (CurrentBookType == eBookType.Unit) {
				StartCoroutine(atlasManager.SetUnitFaceAtlas(go, id));
			} else {
				StartCoroutine(atlasManager.SetEquipListAtlas(go, id));
			}
		}
	}

	private void DispDetailPanel(BookItem item)
	{
		GameObject info = mPanelDetail.transform.FindChild("Info").gameObject;
		info.SetActive(true);
		Utility.SetLabelText(info, "LabelNo", string.Format("No.{0}", item.id));
		Utility.SetLabelText(info, "LabelName", item.name);
		Utility.SetLabelText(info, "LabelAtk", item.atk.ToString());
		Utility.SetLabelText(info, "LabelHp", item.hp.ToString());
		Utility.SetLabelText(info, "LabelCost", item.cost.ToString());
		Utility.SetLabelText(info, "LabelExplain", item.description);
		UnitUtil.SetUnitRare(info, item.rare);

		if (atlasManager != null) {
			GameObject image = mPanelDetail.transform.FindChild("SpriteImage").gameObject;
			if (CurrentBookType == eBookType.Unit) {
				StartCoroutine(atlasManager.SetUnitAtlas(image, item.id));
			} else {
				UISprite sprite = image.GetComponent<UISprite>();
				sprite.atlas = atlasManager.GetEquipAtlas(item.id);
				sprite.spriteName = SUJAtlasCacheManager.GetEquipSpriteName(item.id);
			}
		}

		mPanelList.SetActive(false);
		mPanelDetail.SetActive(true);
	}
}

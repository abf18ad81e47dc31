/*
 * Forwards button events from the book screen to a BookManager component found on the object set
 * in the inspector. Each handler fetches that component afresh with GetComponent and calls the
 * matching BookManager method, so no state is kept here. The sixteen list-item handlers pass their
 * own fixed slot number, 1 to 16, through OnClickUnitListItem to BookManager.OnClickListItem. The
 * private handlers are not called within this class, and OnClickBG, Start and Update are empty.
 */
using UnityEngine;
using System.Timers;

public class InterFaceBook : MonoBehaviour {
	
	/// <summary>
	/// The field has the same name as the component type, so inside the methods
	/// BookManager.GetComponent means this GameObject field, while the local declarations use the
	/// BookManager type.
	/// </summary>
	[SerializeField] private GameObject BookManager;

	/// <summary>
	/// Empty handler, so a click on the background does nothing.
	/// </summary>
	private void OnClickBG()
	{
	}
	
	//種別タブ－ユニット
	public void OnClickUnitBook()
	{
		// GetComponent returns null when the object has no BookManager, and the next call would
		// then throw NullReferenceException; the same holds for every handler below.
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickUnitBook();
	}

	//種別タブ－アイテム
	public void OnClickEquipBook()
	{
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickEquipBook();
	}

	//レアリティタブ-全て
	public void OnClickAttributeAll()
	{
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickAttributeAll();
	}

	//レアリティタブ-星５
	public void OnClickAttributeFire()
	{
		// Like the other tab handlers, it only calls the BookManager method of the same name;
		// which filter or sort applies is decided there.
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickAttributeFire();
	}
	
	//レアリティタブ-星４
	public void OnClickAttributeWater()
	{
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickAttributeWater();
	}
	
	//レアリティタブ-星３
	public void OnClickAttributeEarth()
	{
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickAttributeEarth();
	}
	
	//レアリティタブ-星２
	public void OnClickAttributeWind()
	{
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickAttributeWind();
	}
	
	//ソートタブ－編成コスト
	public void OnClickSortFirst()
	{
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickSortFirst();
	}

	//ソートタブ－NO
	public void OnClickSort01()
	{
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickSort01();
	}
	
	//ソートタブ－名前
	public void OnClickSort02()
	{
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickSort02();
	}
	
	//ソートタブ－攻撃力
	public void OnClickSort03()
	{
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickSort03();
	}
	
	//ソートタブ－ＨＰ
	public void OnClickSort04()
	{
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickSort04();
	}
	
	//ソートタブ－レアリティ
	public void OnClickSort05()
	{
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickSort05();
	}
	
	//ソートタブ－取度
	public void OnClickSortLast()
	{
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickSortLast();
	}

	//所持ユニット詳細を表示
	private void OnClickUnitListItem(int buttonId)
	{
		// buttonId is the slot position from 1 to 16 fixed by the wrappers below;
		// BookManager.OnClickListItem decides which entry that slot shows.
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickListItem(buttonId);
	}
	
	//所持ユニット詳細を表示
	public void OnClickListItem01()
	{
		// Each wrapper has its slot number built in, so a button event with no arguments can still
		// tell the sixteen slots apart.
		OnClickUnitListItem(1);
	}
	
	//所持ユニット詳細を表示
	public void OnClickListItem02()
	{
		OnClickUnitListItem(2);
	}
	
	//所持ユニット詳細を表示
	public void OnClickListItem03()
	{
		OnClickUnitListItem(3);
	}
	
	//所持ユニット詳細を表示
	public void OnClickListItem04()
	{
		OnClickUnitListItem(4);
	}
	//所持ユニット詳細を表示
	public void OnClickListItem05()
	{
		OnClickUnitListItem(5);
	}
	
	//所持ユニット詳細を表示
	public void OnClickListItem06()
	{
		OnClickUnitListItem(6);
	}
	
	//所持ユニット詳細を表示
	public void OnClickListItem07()
	{
		OnClickUnitListItem(7);
	}
	
	//所持ユニット詳細を表示
	public void OnClickListItem08()
	{
		OnClickUnitListItem(8);
	}
	//所持ユニット詳細を表示
	public void OnClickListItem09()
	{
		OnClickUnitListItem(9);
	}
	
	//所持ユニット詳細を表示
	public void OnClickListItem10()
	{
		OnClickUnitListItem(10);
	}
	
	//所持ユニット詳細を表示
	public void OnClickListItem11()
	{
		OnClickUnitListItem(11);
	}
	
	//所持ユニット詳細を表示
	public void OnClickListItem12()
	{
		OnClickUnitListItem(12);
	}
	//所持ユニット詳細を表示
	public void OnClickListItem13()
	{
		OnClickUnitListItem(13);
	}
	
	//所持ユニット詳細を表示
	public void OnClickListItem14()
	{
		OnClickUnitListItem(14);
	}
	
	//所持ユニット詳細を表示
	public void OnClickListItem15()
	{
		OnClickUnitListItem(15);
	}
	
	//所持ユニット詳細を表示
	public void OnClickListItem16()
	{
		OnClickUnitListItem(16);
	}

	//ユニット一覧に戻る
	private void OnClickUnitDetailBack()
	{
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		// The back action from the detail view calls DispUnitListPanel rather than a method of its
		// own name.
		bookManager.DispUnitListPanel();
	}

	//ユニットイメージ
	private void OnClickUnitDetailImage()
	{
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickUnitDetailImage();
	}

	private void OnClickExplain()
	{
		BookManager bookManager = BookManager.GetComponent<BookManager>();
		bookManager.OnClickExplain();
	}

	private void Start () {
	}
	
	private void Update () {
	}
}

using UnityEngine;

/// <summary>
/// ショップでのアイテム.
/// </summary>
public class ShopItem : MonoBehaviour {

	// アイテム名.
	public string title;

	// 価格.
	public string price;

	/// <summary>
	/// はじめに呼ばれるメソッド.
	/// </summary>
	protected void Start()
	{
		Utility.SetLabelText( gameObject, "TextName", title );
		Utility.SetLabelText( gameObject, "TextPrice", string.Format("価格：{0}", price) );
	}

	/// <summary>
	/// 購入ボタンのドラッグアウト.
	/// </summary>
	public void OnDragOut()
	{
		// Restores the button's normal scale when a drag leaves it while pressed.
		Utility.Find( gameObject, "ButtonBuy" ).transform.localScale = Vector3.one;
	}

	/// <summary>
	/// 購入ボタン押下処理.
	/// </summary>
	public void OnPressBuyButton()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CLICK );
		// The ShopWindow must sit exactly four parents up, and this object's name is passed as the
		// item id.
		transform.parent.parent.parent.parent.GetComponent<ShopWindow>().buyItem( name );
	}
}

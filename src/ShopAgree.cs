/*
 * Shows a terms window. init stores the title and body, and Start first stretches the window to
 * the UIRoot's manualHeight, then writes them to labels. The close button plays a sound and
 * destroys the window. init must run before Start, or the labels get empty strings.
 */
using UnityEngine;

/// <summary>
/// ショップ規約ウインドウ.
/// </summary>
public class ShopAgree : MonoBehaviour {

	/** タイトル */
	string title = "";

	/** 本文 */
	string body = "";

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="body">body.</param>
	public void init( string title, string body )
	{
		this.title = title;
		this.body = body;
	}

	/// <summary>
	/// はじめに呼ばれるメソッド.
	/// </summary>
	protected void Start()
	{
		// 規約用のウインドウにする
		setWindowPanel();

		Utility.SetLabelText( gameObject, "Top/LabelTitle", title );
		// The leading newline puts a blank line above the body text.
		Utility.SetLabelText( gameObject, "Mid/ScrollView/Panel/LabelText", "\n" + body );
	}

	/// <summary>
	/// ウインドウ閉じるボタン押下.
	/// </summary>
	public void OnPressClose()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_CANCEL );
		Destroy( gameObject );
	}

	/// <summary>
	/// ウインドウ位置調整.
	/// </summary>
	private void setWindowPanel(){

		int height = transform.root.GetComponent<UIRoot>().manualHeight;
		// The extra height beyond 960: with manualHeight 1136 this gives 176, so the window moves
		// up 88, Under moves down 176 and Mid grows by 176.
		height -= 960;
		
		Transform panel = transform;

		// 上下の位置をずらす
		panel.localPosition += new Vector3( 0, height / 2 );
		panel.Find("Under").localPosition -= new Vector3( 0, height );
		
		// 間を引き伸ばす
		panel = panel.Find("Mid");
		
		foreach( UISprite sprite in panel.GetComponentsInChildren<UISprite>() ){
			sprite.height += height;
			UISpriteData data = sprite.GetAtlasSprite();
			// Borders of 1 keep the stretched Mid sprites from distorting their top and bottom
			// edges.
			data.borderTop = 1;
			data.borderBottom = 1;
		}
		
		// スクロールビューを引き伸ばす
		panel.Find("ScrollView").GetComponent<UIPanel>().baseClipRegion += new Vector4( 0, -height / 2, 0, height );
	}
}

/*
 * On each left mouse press, converts the pointer position into mPanel's local space and spawns
 * mEffect there as a sibling of this object. It then spawns every prefab in mEffectPrefab as a
 * child of that effect. An empty array leaves only the parent effect.
 */
using UnityEngine;

/// <summary>
/// マウスのクリックポイントにNGUIのオブジェクトを出します
/// </summary>
/// <remarks>
/// ゲームオブジェクトそのままでは使えないので
/// プレハブにしてください
/// 個別で適用するためにネット上のものを参考に自作
/// </remarks>

public class CreateEffectTouchSprite : MonoBehaviour
{
	private Animator animator;
	private ParticleSystem particle;

	[SerializeField]
	GameObject mEffect;

	[SerializeField]
	GameObject[] mEffectPrefab;

	[SerializeField]
	GameObject mPanel;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if( Input.GetMouseButtonDown( 0 ))
		{
			//マウスを押した場所から、パネルのスケールに応じてスクリーン座標を変換する

			Vector3 touchPoint3d = mPanel.transform.InverseTransformPoint( Camera.main.ScreenToWorldPoint( Input.mousePosition ));
			// Depth is forced to -100 whatever depth ScreenToWorldPoint produced, so every effect
			// sits at the same z in the panel's space.
			touchPoint3d.z = -100;

			//指定したPrefabを生成。
			//解像度対策に強制 x=1 x=1
			GameObject effect = ( GameObject )Instantiate( mEffect,new Vector3( 0.0f,0.0f,0.0f ),Quaternion.identity );
			// ヒエラルシーを階層的にグループ化
			effect.transform.parent = transform.parent;
			effect.transform.localPosition = touchPoint3d;
			effect.transform.localScale = new Vector3( 1,1,1 );

			//エフェクトパーツを格納した配列の数だけエフェクトを表示させる
			for ( int i = 0;i < mEffectPrefab.GetLength( 0 );i++ )
			{
				GameObject effect2 = ( GameObject )Instantiate( mEffectPrefab[i],new Vector3( 0.0f,0.0f,0.0f ),Quaternion.identity );
				// ヒエラルシーを階層的にグループ化
				effect2.transform.parent = effect.transform;
				// Each part gets scale (100, 100, 1) inside a parent whose scale was just set to
				// 1.
				effect2.transform.localScale = new Vector3( 100,100,1 );
			}
		}
	}
}

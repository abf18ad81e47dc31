using UnityEngine;

/// <summary>
/// マウスのクリックポイントにNGUIのオブジェクトを出します
/// </summary>
/// <remarks>
/// ゲームオブジェクトそのままでは使えないので
/// プレハブにしてください
/// 個別で適用するためにネット上のものを参考に自作
/// </remarks>

public class CreateEffectTouch : MonoBehaviour
{
	private Animator animator;
	private ParticleSystem particle;

	[SerializeField]
	GameObject mEffectPrefab;

	[SerializeField]
	GameObject mPanel;

	int iMax = 1; 
	int jMax = 1;
	float kankaku = 100f;


	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// Spawns a touch effect at the mouse or tap point, under this object's parent.
		if( Input.GetMouseButtonDown( 0 ))
		{
			//マウスを押した場所から、パネルのスケールに応じてスクリーン座標を変換する

			Vector3 touchPoint3d = mPanel.transform.InverseTransformPoint( Camera.main.ScreenToWorldPoint( Input.mousePosition ));
			// Fixed z keeps the effect in front of the panel.
			touchPoint3d.z = -100;

			//指定したPrefabを生成。
			//解像度対策に強制 x=1 x=1
			GameObject effect = ( GameObject )Instantiate( mEffectPrefab,new Vector3( 0.0f,0.0f,0.0f ),Quaternion.identity );
			// ヒエラルシーを階層的にグループ化
			effect.transform.parent = transform.parent;
			effect.transform.localPosition = touchPoint3d;
			effect.transform.localScale = new Vector3( 1,1,1 );
			//レイヤーの調整
			effect.layer = 19;

		}
	}
	
	void OnGUI()
	{

	}
}

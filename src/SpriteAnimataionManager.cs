/*
 * Holds parameterless or single-string methods that Unity can call by name. They destroy this
 * object, swap this sprite's name, tell a scene manager found by object name that its animation
 * ended, or play a sound effect through SoundManager.
 */
using UnityEngine;

public class SpriteAnimataionManager : MonoBehaviour
{
	public SpriteAnimataionManager() {
	}
	
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{

	}

	//アニメーションコマンドの処理用関数
	//破棄
	void Delete()
	{
		Destroy( gameObject );
	}

	void None()
	{
	}

	/// <summary>
	/// Changes the UISprite on this same object to the named sprite in its atlas.
	/// </summary>
	void ChangeSpriteName( string name )
	{
		UISprite sprite = transform.GetComponent< UISprite >();
		sprite.spriteName = name;
	}

	//アタックはじまり演出終了
	void endOpAnimation()
	{
		// GameObject.Find searches by exact name on every call and throws NullReferenceException
		// if no such object exists.
		GameObject.Find("OpAnimationManager").GetComponent<OpAnimationManager>().endAnimation();
	}

	//スタンプボーナス演出終了
	void endStampBonusAnimation()
	{
		GameObject.Find("StampBonusAnimationManager").GetComponent<StampBonusAnimationManager>().endAnimation();
	}

	//ログインボーナス演出終了
	void endLoginBonusAnimation()
	{
		GameObject.Find("LoginBonusAnimationManager").GetComponent<LoginBonusAnimationManager>().endAnimation();
	}

	void endGachaStep1Animation()
	{
		GameObject.Find("EffectManager").GetComponent<GachaEffectManager>().endGachaStep1Animation();
	}

	void se5()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_COMBO_VIEW,0,false );
	}

	void seGachaAura()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_GACHA_AURA,0,false );
	}

	void seGachaAppear()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_GACHA_APPEAR,0,false );
	}

	void seGachaWhite()
	{
		SoundManager.Instance.PlaySE( SE_NUM.SE_GACHA_WHITE,0,false );
	}
}

/*
 * Sizes this camera's viewport to a strip on the left or right screen edge that covers the width
 * beyond the defaultWidth:defaultHeight reference; screens no wider than the reference get a
 * zero-width strip.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MaskCamera : MonoBehaviour
{
	public enum SIDE {LEFT = 0, RIGHT};

	public SIDE side;
	public int defaultWidth = 640;
	public int defaultHeight = 960;
	

	protected void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	protected void Start()
	{
		Rect r = new Rect(0, 0, 0, 1);
		float realScreenWidth = Screen.width;
		float realScreenHeight = Screen.height;
		float uiRect = 0.9f;
		float margin = 0.0f;
		if( Screen.width > Screen.height ) // 横向き
		{
			uiRect = (float)defaultWidth / (float)defaultHeight;
			margin = (realScreenWidth - realScreenHeight) / 3 / realScreenWidth; // 1/3だけ見切れるようにセンタリングするためのマージン
			realScreenWidth = realScreenHeight; //横向きの時はwidthをheightと同じにしてしまう。これ以下で横向きの時にはwidthが使われないようになる。
		}
		//現実のアスペクト比をUIの基準アスペクト比で割り、どっちがどのくらい基準よりもワイドかを推し量る
		float aspectRatio = realScreenWidth / realScreenHeight  /  ( (float)defaultWidth / (float)defaultHeight );
		
		
		// Example for a landscape 1920x1080 screen: the margin is 0.146 and the ratio is 1.5,
		// which becomes 0.5/2*0.667+0.146 = 0.3125, so a RIGHT strip starts at x 0.6875.
		if( aspectRatio > 1 ) {
			//基準よりワイドな場合は、はみ出した分を左右のマスク領域の幅として求める。
			aspectRatio = (aspectRatio - 1.0f) / 2 * uiRect;
			aspectRatio += margin; // 領域の調整用にマージンを加える
			if( side == SIDE.RIGHT ) {
				r.x  = 1 - aspectRatio;			
			}
			r.width = aspectRatio;
		}
		Camera cam = GetComponent<Camera>();
		cam.rect = r;
	}
}

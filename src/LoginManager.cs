using UnityEngine;

/// <summary>
/// ログインスタンプ管理
/// </summary>
public class LoginManager : MonoBehaviour {

	[SerializeField]
	GameObject Stamp; // ログインスタンプ
	t_member_logins member_logins;
	int loginCount = 5;

	// Use this for initialization
	void Start () {
		TMemberLogins tMemberLogins = new TMemberLogins();
		member_logins = tMemberLogins.getData();
		// The stamp count wraps every ten logins, e.g. 23 logins gives 3.
		loginCount = member_logins.login_count % 10;

		// Children named "1" to "10" must exist under Stamp.
		for(int i = 1; i < 11; i++)
		{
			Stamp.transform.FindChild(i.ToString()).gameObject.SetActive(i <= loginCount);
		}		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

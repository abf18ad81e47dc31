/// <summary>
/// Reads the single t_member_logins row with id 1 into a t_member_logins object, or returns null
/// when that row is absent; the query is released before either result is returned.
/// </summary>
public class TMemberLogins : BaseModel {
	
	public TMemberLogins() : base() {}
	
	public t_member_logins getData() {
		this.qr.Execute("SELECT * FROM t_member_logins WHERE (id=1);");
		t_member_logins t = this.qr.Step() ? new t_member_logins(this.qr) : null;
		this.qr.Release();
		return t;
	}
}
public class t_member_logins {
	public t_member_logins(SQLiteQuery qr) {
		id = qr.GetInteger("id");
		login_count = qr.GetInteger("login_count");
		continue_login_count = qr.GetInteger("continue_login_count");
		last_login_date = qr.GetInteger("last_login_date");
	}
	
	public int id {get; set;}
	public int login_count {get; set;}
	public int continue_login_count {get; set;}
	public int last_login_date {get; set;}
}

using System.Collections;

public class TMemberEquipBook : BaseModel {

	public TMemberEquipBook() : base() {}

	/// <summary>
	/// Returns null when the table is empty. With several rows only the last row's list is kept,
	/// because the list is recreated on each row.
	/// </summary>
	public ArrayList getAllData() {
		ArrayList result = null;
		this.qr.Execute("SELECT * FROM t_member_equip_books;");
		while (this.qr.Step()) {
			string[] strArray = this.qr.GetString("m_equip_ids").Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
			result = new ArrayList();
			for (int i = 0; i < strArray.Length; i++) {
				// m_equip_ids is a comma-separated list of integers; empty entries are skipped and a
				// non-numeric entry makes int.Parse throw.
				result.Add(int.Parse(strArray[i]));
			}
		}
		this.qr.Release();
		return result;
	}
}
public class t_member_equip_books {
	public t_member_equip_books() {}
	public long id { get; set; }
	public string m_equip_ids { get; set; }
}

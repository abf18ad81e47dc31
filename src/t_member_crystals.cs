/// <summary>
/// Copies the id and num columns of one t_member_crystals row; TMemberCrystal builds it from the
/// first row.
/// </summary>
public class t_member_crystals
{

	//===========================================================================
	//コンストラクタ
	//===========================================================================
	public t_member_crystals(SQLiteQuery qr)
	{
		id = qr.GetInteger("id");
		num = qr.GetInteger("num");
	}

	//===========================================================================
	//プロパティ
	//===========================================================================
	public int id { get; set; }
	public int num { get; set; }
}

/// <summary>
/// A plain holder for seven unit-slot ids and a created value. The constructor reads nothing, so
/// every property starts at 0 until assigned.
/// </summary>
public class t_member_decks
{
	//===========================================================================
	//コンストラクタ
	//===========================================================================
	public t_member_decks()
	{
	}

	//===========================================================================
	//プロパティ
	//===========================================================================
	public int t_unit_id_1 { get; set;}
	public int t_unit_id_2 { get; set;}
	public int t_unit_id_3 { get; set;}
	public int t_unit_id_4 { get; set;}
	public int t_unit_id_5 { get; set;}
	public int t_unit_id_6 { get; set;}
	public int t_unit_id_7 { get; set;}
	public int created { get; set;}
}

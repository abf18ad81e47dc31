/// <summary>
/// Definitions of the unit edit screens.
/// </summary>
public class UnitEdit
{
	/// <summary>
	/// What a mix (training or limit break) is opened for; stored in "DungeonSelect.MixType",
	/// where 0 means the unit list and 1 the equipment list.
	/// </summary>
	public enum MIX_TYPE
	{
		UNIT = 0,
		EQUIP = 1,
	}
}

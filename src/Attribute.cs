/// <summary>
/// Element kinds a value can carry, with NONE at zero and ALL last.
/// </summary>
public enum ATTRIBUTE
{
	NONE    = 0,
	FIRE    = 1,
	ICE     = 2,
	EARTH   = 3,
	WIND    = 4,
	HEAL    = 5,
	ALL     = 6,
};

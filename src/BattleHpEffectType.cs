/// <summary>
/// Direction of the team HP gauge effect, passed to PanelGage.startHpEffect as an int: Battle
/// passes 0 after damage (the delayed mark falls to the new HP, the value PanelGage negates its
/// step for) and 1 after a heal (the HP mark rises to the new HP).
/// </summary>
public enum BattleHpEffectType
{
	Heal = 0,
}

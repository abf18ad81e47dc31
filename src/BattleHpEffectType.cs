/// <summary>
/// Direction of the team HP gauge effect, passed to PanelGage.startHpEffect as an int: Battle
/// passes 0 after damage and 1 after a heal.
/// </summary>
public enum BattleHpEffectType
{
	Heal = 1,
}

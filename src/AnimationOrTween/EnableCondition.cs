/*
 * Values count from zero, so an unset EnableCondition equals DoNothing.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState
	}
}

/// <summary>
/// Ways a skill is activated: by tap, by direction or over an area.
/// </summary>
public enum TypeActivateSkill
{
	Tap,
	Direction,
	Area
}

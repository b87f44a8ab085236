/// <summary>
/// Settings switch kinds, with Unknown as the default zero value.
/// </summary>
public enum SwitchSettingsType
{
	Unknown,
	Music,
	Sound,
	Graphic,
	ControlMirror,
	Everplay
}

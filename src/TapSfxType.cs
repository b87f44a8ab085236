/// <summary>
/// Tap sound effect choices, with None as the default value.
/// </summary>
public enum TapSfxType
{
	None,
	Button,
	NewSound
}

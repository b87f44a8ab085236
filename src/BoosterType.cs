/// <summary>
/// Booster kinds; Unknown comes first, so it is the default value.
/// </summary>
public enum BoosterType
{
	Unknown,
	FreeLevel,
	LastChanse,
	ExtraCash,
	ExtraDrop,
	ExtraChest,
	RandomStartWeapon
}

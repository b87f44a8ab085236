/// <summary>
/// Chest kinds, with Unknown last rather than first, so Hours4 is the default.
/// </summary>
public enum TypeChest
{
	Hours4,
	Drop,
	Hours12,
	Buy,
	Unknown
}

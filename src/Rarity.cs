/// <summary>
/// Item rarity tiers in ascending order, with Common as the default.
/// </summary>
public enum Rarity
{
	Common,
	Rare,
	Epic,
	Legendary
}

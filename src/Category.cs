/// <summary>
/// The kind of a collectible item: a gacha result, a gained item, a collection page.
/// </summary>
public enum Category
{
	Character,
	Decoration,
	Structure
}

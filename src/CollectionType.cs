/// <summary>
/// Collection pages and tags. ToString() builds the translation keys UI_CollectionTag_{0} and
/// UI_GachaTag_{0}, so the names are part of the data.
/// </summary>
public enum CollectionType
{
	Scientist,
	Capitalist,
	Citizen,
	Pet,
	DecoPiece,
	Floor,
	EcoBuilding,
	NonEcoBuilding,
	Character,
	CharacterTraveler,
	CharacterSpirit,
	DecorationCarbonPositive,
	DecorationCarbonNegative,
	DecorationOthers,
	StructureEcoFriendly,
	StructureEcoUnfriendly
}

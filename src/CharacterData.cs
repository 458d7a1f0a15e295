/// <summary>
/// Character groups of the collection; the values are the character type ids 1..3 that
/// ICharacterService.GetCharacterIdsByCharacterType takes.
/// </summary>
public static class CharacterData
{
    public enum CharacterType
    {
        Normal = 1,
        Travel = 2,
        Spirit = 3,
    }
}

/// <summary>
/// Names of the character transitions a story script gives in a character command's "transition"
/// key (see VNCharacterTransition).
/// </summary>
public static class CharacterTransitionType
{
    public const string None = "none";
    public const string Flicker = "flicker";
}

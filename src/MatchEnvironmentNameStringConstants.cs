/// <summary>
/// Match environment display names; BACKSTREET's value is "Urban", not the member name.
/// </summary>
public static class MatchEnvironmentNameStringConstants
{
    public const string WASTELAND = "Wasteland";
    public const string BACKSTREET = "Urban";
    public const string DUNGEON = "Dungeon";
    public const string SYBETIX_HIGH = "Sybetix High";
}

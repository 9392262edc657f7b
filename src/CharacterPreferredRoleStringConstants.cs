/// <summary>
/// Preferred role labels; PLAYMAKER's value contains a space: "Play Maker".
/// </summary>
public static class CharacterPreferredRoleStringConstants
{
    public const string STRIKER = "Striker";
    public const string PLAYMAKER = "Play Maker";
    public const string GOALIE = "Goalie";
}

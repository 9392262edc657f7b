/// <summary>
/// Position labels; the defender values are only "Left" and "Right", shorter than those in
/// MatchPositionStringConstants.
/// </summary>
public static class CharacterPositionStringConstants
{
    public const string STRIKER = "Striker";
    public const string LEFT_DEFENDER = "Left";
    public const string RIGHT_DEFENDER = "Right";
    public const string GOALIE = "Goalie";
    public const string MID_FIELD = "Mid Field";
}

/// <summary>
/// Match position labels; NONE holds the literal "None", and the defender values are longer than in
/// CharacterPositionStringConstants.
/// </summary>
public static class MatchPositionStringConstants
{
    public const string NONE = "None";
    public const string STRIKER = "Striker";
    public const string MID_FIELD = "Mid-Field";
    public const string LEFT_DEFENDER = "Left Defender";
    public const string RIGHT_DEFENDER = "Right Defender";
    public const string GOALIE = "Goalie";
}

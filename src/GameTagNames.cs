/// <summary>
/// Tag strings; characters get separate player and opponent tags, while BALL, GOAL and WALL reuse
/// the layer name values.
/// </summary>
public static class GameTagNames
{
    public const string BALL = "Ball";
    public const string GOAL = "Goal";
    public const string WALL = "Wall";
    public const string OPPONENT_CHARACTER = "Opponent Character";
    public const string PLAYER_CHARACTER = "Player Character";
}

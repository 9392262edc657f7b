/// <summary>
/// Layer name strings; GOAL and GOAL_WALL are separate layers, and WALL is distinct from both.
/// </summary>
public static class GameLayerNames 
{
    public const string CHARACTER = "Character";
    public const string BALL = "Ball";
    public const string GOAL = "Goal";
    public const string GOAL_WALL = "Goal Wall";
    public const string FLOOR = "Floor";
    public const string WALL = "Wall";
}

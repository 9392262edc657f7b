/// <summary>
/// Dialogue expression names; DEFAULT holds the literal "Default", so it is an ordinary value, not
/// an empty or null fallback.
/// </summary>
public static class DialogueExpressionStringConstants
{
    public const string DEFAULT = "Default";
    public const string HAPPY = "Happy";
    public const string CELEBRATION = "Celebration";
    public const string ANGRY = "Angry";
    public const string SAD = "Sad";
    public const string SHOCKED = "Shocked";
    public const string EXHAUSTED = "Exhausted";
    public const string CONFUSED = "Confused";
}

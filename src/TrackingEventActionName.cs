/// <summary>
/// Action names attached to tracking events, from play, result and view to clicks and store clicks.
/// </summary>
public static class TrackingEventActionName
{
    public const string PLAY = "Play";
    public const string RESULT = "Result";
    public const string VIEW = "View";
    public const string CLICK = "Click";
    public const string STORE_CLICK = "Store Click";
    public const string STORY = "Story";
    public const string VS = "Vs";
}

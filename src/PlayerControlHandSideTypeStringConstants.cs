/// <summary>
/// Hand side labels for controls: "Left" or "Right".
/// </summary>
public static class PlayerControlHandSideTypeStringConstants
{
    public const string LEFT = "Left";
    public const string RIGHT = "Right";
}

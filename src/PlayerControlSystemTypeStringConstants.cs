/// <summary>
/// Control scheme labels: "Classic" or "Dual".
/// </summary>
public static class PlayerControlSystemTypeStringConstants
{
    public const string CLASSIC = "Classic";
    public const string DUAL = "Dual";
}

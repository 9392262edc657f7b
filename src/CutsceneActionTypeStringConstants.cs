/// <summary>
/// Cutscene action identifiers, written in lowercase with spaces, unlike the other string constant
/// sets.
/// </summary>
public static class CutsceneActionTypeStringConstants
{
    public const string INTRO_RIP = "intro rip";
    public const string INTRO_SRIN = "intro srin";
    public const string INTRO_YOKI = "intro yoki";
    public const string HECTA_REVERAL = "hecta reveal";
}

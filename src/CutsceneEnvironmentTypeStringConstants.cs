/// <summary>
/// Two cutscene environment names, separate from the match environment names.
/// </summary>
public static class CutsceneEnvironmentTypeStringConstants
{
    public const string CAFETERIA = "Cafeteria";
    public const string MATCH_FIELD = "Match Field";
}

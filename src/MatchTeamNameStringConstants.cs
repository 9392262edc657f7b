public static class MatchTeamNameStringConstants
{
    /// <summary>
    /// Same value as MatchEnvironmentNameStringConstants.SYBETIX_HIGH. Values are display names,
    /// so match on the value, not the member name.
    /// </summary>
    public const string SYBETIX_HIGH = "Sybetix High";
    public const string SIKERS = "Sikers";
    public const string BREADHEADS = "Breadheads";
    public const string NERDCORE = "Nerdcore";
    public const string BUTT_FACERS = "Buttfaces";
    public const string DUMB_DOMBS = "Dumb Dombs";
    public const string EGLAF = "Eglaf";
    public const string LONERS = "Loners";
    public const string SCHWEET = "Schweet";
    public const string KEWL = "Kewl";
    public const string XTREME_HIGH = "Xtreme High";
}

/// <summary>
/// Character names as display strings; GOG_MOG holds the combined "Gog &amp; Mog", which is
/// separate from the MOG and GOG values, so comparisons need the exact string.
/// </summary>
public static class CharacterNameStringConstants
{
    public const string MARLEE = "Marlee";
    public const string BERGER = "Berger";
    public const string DANTE = "Dante";
    public const string MOG = "Mog";
    public const string GOG = "Gog";
    public const string GOG_MOG = "Gog & Mog";
    public const string LAWFESS = "Lawfess"; 
    public const string YOKI = "Yoki";
    public const string HECTA = "Hecta";
    public const string RIP = "Rip";
    public const string SRIN = "Srin";
    public const string GILLGORE = "Gillgore";
}

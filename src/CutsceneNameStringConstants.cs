/// <summary>
/// Cutscene names by match number. Later members use a GAME_ prefix while their values still read
/// "Match N ...", only match 1 has a fail cutscene, and the numbering jumps from 5 to 11.
/// </summary>
public static class CutsceneNameStringConstants
{
    public const string INTRO = "Intro";
    public const string MATCH_1_START = "Match 1 Start";
    public const string MATCH_1_WIN = "Match 1 Win";
    public const string MATCH_1_FAIL = "Match 1 Fail";
    public const string GAME_2_START = "Match 2 Start";
    public const string GAME_2_WIN = "Match 2 Win";
    public const string GAME_3_START = "Match 3 Start";
    public const string GAME_3_WIN = "Match 3 Win";
    public const string GAME_4_START = "Match 4 Start";
    public const string GAME_4_WIN = "Match 4 Win";
    public const string GAME_5_START = "Match 5 Start";
    public const string GAME_5_WIN = "Match 5 Win";
    public const string GAME_11_WIN = "Match 11 Win";
}

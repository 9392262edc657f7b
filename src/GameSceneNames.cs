 /// <summary>
 /// Scene name strings for loading, intro, start menu, match setup, warmup, banter, cutscene,
 /// training, conflict and game completion, plus a debug match scene and one match scene per
 /// environment. Each value ends in " Scene", which the member names leave out.
 /// </summary>
 public static class GameSceneNames
{
    public const string LOADING = "Loading Scene";
    public const string GAME_INTRO = "Game Intro Scene";
    public const string START_MENU = "Start Menu Scene";
    public const string MATCH_SETUP = "Match Setup Scene";
    public const string WARMUP = "Warmup Scene";
    public const string BANTER = "Banter Scene";
    public const string CUTSCENE = "Cutscene Scene";
    public const string DEBUG_MATCH = "Debug Match Scene";
    public const string WASTELAND_MATCH = "Wasteland Match Scene";
    public const string DUNGEON_MATCH = "Dungeon Match Scene";
    public const string BACKSTREET_MATCH = "Backstreet Match Scene";
    /// <summary>
    /// The member name and the scene name differ: SYBETIX_HIGH loads "Finals Match Scene".
    /// </summary>
    public const string SYBETIX_HIGH = "Finals Match Scene";
    public const string CHEMISTRY_CONFLICT = "Chemistry Conflict Scene";
    public const string TRAINING = "Training Scene";
    public const string GAME_COMPLETE = "Game Complete Scene";
}

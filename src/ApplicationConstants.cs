/// <summary>
/// Holds app-wide constants: file names and path templates for player, config, content, string,
/// conflict and training data, service keys, the reference screen size and its ratio, and a store
/// link.
/// </summary>
public static class ApplicationConstants
{
    public const string VERSION = "0.2.19";

    public const string PLAYER_FILE_NAME = "player.dat";
    public const string CONFIG_FILE_NAME = "config.json";
    public const string CONTENT_FILE_NAME = "data.json";
    public const string STRINGS_FILE_NAME = "strings.json";
    public const string CONFLICT_DIRECTORY = "conflicts/";
    public const string CONFLICT_SEARCH_PATTERN = "conflict_*";
    /// <summary>
    /// The {0} slot is a format placeholder; formatting with 3 gives conflicts/conflict_3.json,
    /// inside CONFLICT_DIRECTORY.
    /// </summary>
    public const string CONFLICT_FILE_NAME = "conflicts/conflict_{0}.json";
    public const string CONFLICT_SPEAKER_FILE_NAME = "conflicts/speakers.json";
    public const string TRAINING_FILE_NAME = "questions/questions_{0}.json";

    public const string RAYGUN_SDK_KEY = "YOUR_RAYGUN_API_KEY";
    public const string AES_PASSWORD = "YOUR_AES_PASSWORD";

    public const float SCREEN_WIDTH = 2048;
    public const float SCREEN_HEIGHT = 1536;

    /// <summary>
    /// Computed at compile time: 2048 / 1536 = 1.333..., a 4:3 ratio.
    /// </summary>
    public const float SCREEN_RATIO = SCREEN_WIDTH / SCREEN_HEIGHT;

    public const string SYBETIX_STORE_URL = "https://shop.example/?source=midavel";
}

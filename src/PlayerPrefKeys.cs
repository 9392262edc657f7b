/// <summary>
/// PlayerPrefs key for player data; changing it leaves data saved under the old key unread.
/// </summary>
public static class PlayerPrefKeys
{
    public const string PLAYER_DATA = "playerData";
}

/// <summary>
/// Category names for tracking events, covering matches, training, match setup, offers, continuing
/// or starting a game, and the player and opponent teams.
/// </summary>
public static class TrackingEventCategory
{
    public const string MATCH = "Match";
    public const string TRAINING = "Training";
    public const string CONFLICT = "Training";
    public const string MATCH_SETUP = "Match Setup";
    public const string OFFER = "Offer";
    public const string CONTINUE_GAME = "Continue Game";
    public const string NEW_GAME = "New Game";
    public const string PLAYER_TEAM = "Player Team";
    public const string OPPONENT_TEAM = "Opponent Team";
}

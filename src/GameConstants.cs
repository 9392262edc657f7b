/// <summary>
/// Tuning values for match length, training grading, character attributes, sudden death and
/// dialogue text speed.
/// </summary>
public static class GameConstants
{
    public const int vsMatchTime = 300; // 5 mins
    public const int firstMatchTime = 180; // 3 mins
    public const int storyMatchTime = 300; // 5 mins
    public const int defaultMatchTime = 300; // 5 mins
    public const float trainingDifficultyPassScore = 75;
    /// <summary>
    /// Points per grade range from 5 to 10 inclusive of both ends as named.
    /// </summary>
    public const int minPointsPerGrade = 5;
    public const int maxPointsPerGrade = 10;
    public const float failGrade = 1;
    public const float highGrade = 3;
    public const int characterAttributeMax = 4;
    public const bool suddenDeathEnabled = true;
    public const float dialogueCharactersPerSecond = 130f;
    /// <summary>
    /// 1 / 130 is about 0.0077 seconds per character, so 130 characters take one second.
    /// </summary>
    public const float dialogueCharacterDuration = 1f / dialogueCharactersPerSecond;

}

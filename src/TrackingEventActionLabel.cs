/// <summary>
/// Tracking event labels for outcomes such as win, lose, pass or fail, and for restarts, sudden
/// death, the tutorial and improving grades or chemistry.
/// </summary>
public static class TrackingEventActionLabel
{
    public const string WIN = "Win";
    public const string LOSE = "Lose";
    public const string PASS = "Pass";
    public const string FAIL = "Fail";
    public const string RESTART = "Restart";
    public const string SUDDEN_DEATH = "Sudden Death";
    public const string TUTORIAL = "Tutorial";
    public const string IMPROVE_GRADES = "Improve Grades";
    public const string IMPROVE_CHEMISTRY = "Improve Chemistry";
}

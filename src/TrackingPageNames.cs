/*
 * Holds string constants that give one readable label to each screen or stage of the app: menus,
 * training, conflicts, matches, instructions and the preloader. All members are const, so callers
 * compile the text into their own code.
 */
using UnityEngine;

/// <summary>
/// Because the class is static and its members are const, it cannot be instantiated, and changing a
/// value only reaches callers once they are rebuilt.
/// </summary>
public static class TrackingPageNames
{
    public const string START_VIDEO = "Start Video";
    public const string COMPLETE_VIDEO = "Complete Video";
    public const string MAIN_MENU = "Main Menu";
    public const string STORY_MENU = "Story Menu";
    public const string VS_MATCH_SETUP_MENU = "Vs Match Setup Menu";
    public const string TRAINING_MENU = "Training Menu";
    /// <summary>
    /// TRAINING, TRAINING_MENU and TRAINING_RESULT are three separate labels, and the conflict and
    /// match groups follow the same pattern.
    /// </summary>
    public const string TRAINING = "Training";
    public const string TRAINING_RESULT = "Training Result";
    public const string CONFLICTS_MENU = "Conflicts Menu";
    public const string CONFLICT = "Conflict";
    public const string CONFLICT_RESULT = "Conflict Result";
    public const string MATCH = "Match";
    public const string MATCH_SETUP = "Match Setup";
    public const string MATCH_SETUP_DETAILS = "Match Setup Details";
    public const string INSTRUCTIONS = "Instructions";
    public const string PRELOADER = "Preloader";
}

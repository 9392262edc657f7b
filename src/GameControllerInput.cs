/// <summary>
/// Name strings for controller inputs: each stick splits into separate X and Y axis names,
/// alongside four face buttons, two bumpers and two triggers, all in spaced title case.
/// </summary>
public static class GameControllerInput
{
    public const string LEFT_STICK_X_AXIS = "Left Stick X Axis";
    public const string LEFT_STICK_Y_AXIS = "Left Stick Y Axis";
    public const string RIGHT_STICK_X_AXIS = "Right Stick X Axis";
    public const string RIGHT_STICK_Y_AXIS = "Right Stick Y Axis";
    public const string A_BUTTON = "A Button";
    public const string B_BUTTON = "B Button";
    public const string X_BUTTON = "X Button";
    public const string Y_BUTTON = "Y Button";
    public const string LEFT_BUMPER = "Left Bumper";
    public const string RIGHT_BUMPER = "Right Bumper";
    public const string LEFT_TRIGGER = "Left Trigger";
    public const string RIGHT_TRIGGER = "Right Trigger";
}

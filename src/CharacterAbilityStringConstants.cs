/// <summary>
/// Character ability names as display strings; values differ from member names in places, such as
/// SONIC holding "Sonic Dash" and FUR_BALL "Furball", so match on the value.
/// </summary>
public static class CharacterAbilityStringConstants
{
    public const string SONIC = "Sonic Dash";
    public const string BIG_BOY = "Big Boy";
    public const string FIRE_BALL = "Fire Ball";
    public const string BOO = "Boo";
    public const string MOGMOBILE = "Mogmobile";
    public const string HURRICANE = "Hurricane";
    public const string TOXIC_SPLAT = "Toxic Splat";
    public const string FUR_BALL = "Furball";
    public const string INVINCIBLE = "Invincible";
}

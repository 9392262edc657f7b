/*
 * Fifteen string keys with title-case values that contain spaces; most spell out their constant
 * names, but some do not. Because they are const, editing a value changes the string every caller
 * uses once it is recompiled.
 */
namespace Midavel.Match
{
    public static class PlayerFieldCharacterAudioNames
    {
        #region Constants

        public const string BIG_BOY_STOMP       = "Big Boy Stomp";
        public const string MOGMOBILE_CHARGE    = "Mogmobile Charge";
        public const string MOGMOBILE_STARTED   = "Mogmobile Started";
        public const string SONIC_DASH          = "Sonic Dash";
        public const string SONIC_KICK_CHARGING = "Sonic Kick Charging";
        public const string SONIC_KICK_RELEASE  = "Sonic Kick Release";
        /// <summary>
        /// Value is "Punch", unlike the whirlwind naming of the constant.
        /// </summary>
        public const string WHIRLWIND_HIT       = "Punch";
        public const string WHIRLWIND_SPIN      = "Whirlwind";
        public const string WHIRLWIND_SPIN_WILD = "Whirlwind Wild";
        public const string TOXIC_SPLAT_SMALL   = "Toxic Splat Small";
        public const string TOXIC_SPLAT_LARGE   = "Toxic Splat Large";
        public const string FURBALL_START       = "Furball Start";
        public const string FURBALL_CONSUME     = "Furball Consume";
        public const string FURBALL_END         = "Furball End";
        /// <summary>
        /// Value is just "Hide", with no trace of the BOO prefix.
        /// </summary>
        public const string BOO_HIDE            = "Hide";

        #endregion
    }
}

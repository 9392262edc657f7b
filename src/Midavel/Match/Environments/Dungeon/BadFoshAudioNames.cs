/*
 * Two string keys for opening and closing a mouth; unlike the trigger names, these values contain
 * spaces.
 */
namespace Midavel.Match.Environments.Dungeon
{
    public static class BadFoshAudioNames
    {
        #region Constants

        public const string OPEN_MOUTH  = "Opens Mouth";
        public const string CLOSE_MOUTH = "Closes Mouth";

        #endregion
    }
}

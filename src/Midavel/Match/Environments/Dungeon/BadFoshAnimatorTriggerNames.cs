/*
 * Two string keys for opening and closing a mouth, written without spaces.
 */
namespace Midavel.Match.Environments.Dungeon
{
    public static class BadFoshAnimatorTriggerNames
    {
        #region Constants

        public const string OPEN_MOUTH  = "OpenMouth";
        public const string CLOSE_MOUTH = "CloseMouth";

        #endregion
    }
}

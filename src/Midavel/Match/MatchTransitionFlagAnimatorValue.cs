/*
 * Two string keys, Idle and Transition, defined as compile-time constants.
 */
namespace Midavel.Match
{
    public static class MatchTransitionFlagAnimatorValue
    {
        #region Constants

        public const string IDLE = "Idle";
        public const string TRANSITION = "Transition";

        #endregion
    }
}

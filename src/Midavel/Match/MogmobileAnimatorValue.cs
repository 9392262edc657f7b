/*
 * One string key, "Movement Z", whose value differs from its constant name FORWARD_MOVEMENT.
 */
namespace Midavel.Match
{
    public static class MogmobileAnimatorValue
    {
        #region Constants

        public const string FORWARD_MOVEMENT = "Movement Z";

        #endregion
    }
}

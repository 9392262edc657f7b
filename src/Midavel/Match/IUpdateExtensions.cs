using Mode;

namespace Midavel.Match
{
    /// <summary>
    /// Helper to check for IUpdate validity
    /// </summary>
    public static class IUpdateExtensions
    {
        /// <summary>
        /// Check if a IUpdate is not valid
        /// </summary>
        /// <param name="updateObj">IUpdate to check</param>
        /// <returns>validity</returns>
        public static bool IsInvalid(this IUpdate updateObj)
        {
            // A Unity object that has been destroyed compares equal to null, so an interface whose
            // behaviour was destroyed counts as invalid.
            return (updateObj == null) || (updateObj.MonoBehaviour == null);
        }
    }
}

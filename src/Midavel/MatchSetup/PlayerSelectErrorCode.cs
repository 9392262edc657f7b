/*
 * Four explicit codes, 0 to 3, with GRADE_LOCKED as the zero default.
 */
namespace Midavel.MatchSetup
{
    public enum PlayerSelectErrorCode
    {
        GRADE_LOCKED = 0,
        AVAILABLE_LOCKED = 1,
        AVAILABLE = 2,
        SWAPABLE = 3
    }
}

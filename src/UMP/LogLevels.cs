/*
 * Explicit values skip 1: Debug 0, Notice 2, Warning 3, Error 4.
 */
namespace UMP
{
    namespace Wrappers
    {
        internal enum LogLevels
        {
            Debug   = 0,
            Notice  = 2,
            Warning = 3,
            Error   = 4
        }
    }

}

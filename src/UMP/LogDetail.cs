/*
 * Values run 0 to 3; a plain cast to LogLevels misreads them, since Error (2) would become Notice.
 */
namespace UMP
{
    public enum LogDetail
    {
        Disable = 0,
        Debug = 1,
        Error = 2,
        Warning = 3
    }
}

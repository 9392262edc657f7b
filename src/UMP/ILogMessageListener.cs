/*
 * Single callback, OnLogMassage, that receives one PlayerLog message.
 */
namespace UMP
{
    public interface ILogMessageListener
    {
        void OnLogMassage( PlayerManagerLogs.PlayerLog message );
    }
}

/*
 * Single callback that receives the new time as a 64-bit long.
 */
namespace UMP
{
    public interface IPlayerTimeChangedListener
    {
        void OnPlayerTimeChanged( long time );
    }
}

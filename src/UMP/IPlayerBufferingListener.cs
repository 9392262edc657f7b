/*
 * Single callback that receives buffering progress as a float percentage.
 */
namespace UMP
{
    public interface IPlayerBufferingListener
    {
        void OnPlayerBuffering( float percentage );
    }
}

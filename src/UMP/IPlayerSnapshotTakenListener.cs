/*
 * Single callback that receives the path of the snapshot that was taken.
 */
namespace UMP
{
    public interface IPlayerSnapshotTakenListener
    {
        void OnPlayerSnapshotTaken( string path );
    }
}

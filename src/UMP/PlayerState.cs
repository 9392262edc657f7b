/*
 * Twelve states with implicit values 0 to 11; Empty is 0 and therefore the default.
 */
namespace UMP
{
    public enum PlayerState
    {
        Empty,
        Opening,
        Buffering,
        Prepared,
        Playing,
        Paused,
        Stopped,
        EndReached,
        EncounteredError,
        TimeChanged,
        PositionChanged,
        SnapshotTaken
    }
}

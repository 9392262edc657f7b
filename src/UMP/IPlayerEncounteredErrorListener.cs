/*
 * Single parameterless callback for an encountered player error.
 */
namespace UMP
{
    public interface IPlayerEncounteredErrorListener
    {
        void OnPlayerEncounteredError();
    }
}

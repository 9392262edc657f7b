// Stand-in for the Universal Media Player plug-in's descriptor and log types that the game names: empty types.
namespace UMP.Descriptor
{
    public class MediaTrackInfo { }

    public enum EventTypes { }

    public struct MediaDescriptorUnion { }
}

namespace UMP
{
    // Named from namespace UMP without a using of UMP.Descriptor (src/UMP/ILogMessageListener.cs), so it lives in UMP.
    public class PlayerManagerLogs
    {
        public class PlayerLog { }
    }
}

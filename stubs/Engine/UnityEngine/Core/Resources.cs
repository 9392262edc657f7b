// Stand-in for Unity's Resources. The game's assets are engine assets and are not here: every load finds nothing.
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest() : base(true) { }

        public Object asset => null;
    }

    public static class Resources
    {
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest();

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(true);
    }
}

// Stand-in for Unity's WWW: reads local file:// paths only, complete at once.
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class WWW : CustomYieldInstruction
    {
        public string text { get; }
        public string error { get; }

        public WWW(string url)
        {
            try
            {
                // An http or https url is read here as a local file path, while Unity's WWW
                // downloads it.
                text = File.ReadAllText(new Uri(url).LocalPath);
            }
            catch (Exception e) when (e is IOException || e is UriFormatException || e is UnauthorizedAccessException)
            {
                error = e.Message;
                text = "";
            }
        }

        public override bool keepWaiting => false;
    }
}

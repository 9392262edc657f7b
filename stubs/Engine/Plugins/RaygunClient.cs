// Stand-in for the Raygun crash-reporting client: logs the reports it is asked to send; never contacts anything.
using UnityEngine;

namespace Mindscape.Raygun4Unity
{
    public class RaygunClient
    {
        public RaygunClient(string apiKey) { }

        public void Send(string message, string stackTrace)
        {
            Debug.Log("RaygunClient.Send: " + message + "\n" + stackTrace);
        }
    }
}

/*
 * Sends one message to a GameObject the first time the timeline processes a frame for this
 * playable.
 */
using UnityEngine;
using UnityEngine.Playables;

public class EventPlayableBehaviour : PlayableBehaviour
{
    public GameObject targetObject;
    public string methodName;
    public bool isTriggered;

    public override void PrepareFrame(Playable playable, FrameData info)
    {
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        // Nothing in this class clears isTriggered, so repeated frames do not resend the message.
        if (!isTriggered)
        {
            isTriggered = true;
            targetObject.SendMessage(methodName);
        }
    }
}

/*
 * Snaps a GameObject's transform to a fixed position, rotation and scale on every frame that the
 * timeline processes.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TeleportPlayableBehaviour : PlayableBehaviour
{
    public GameObject target;
    public Vector3 targetPosition;
    public Vector3 targetAngles;
    /// <summary>
    /// This default only lasts until an asset copies its own targetScale over it.
    /// </summary>
    public Vector3 targetScale = Vector3.one;
    public bool isLocal;

    public override void PrepareFrame(Playable playable, FrameData info)
    {
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        Transform trans = target.transform;
        
        if (isLocal)
        {
            trans.localPosition = targetPosition;
            trans.localRotation = Quaternion.Euler(targetAngles);
        }
        else
        {
            trans.position = targetPosition;
            trans.rotation = Quaternion.Euler(targetAngles);
        }
        // Scale is always applied as localScale, whatever isLocal is set to.
        trans.localScale = targetScale;
    }
}

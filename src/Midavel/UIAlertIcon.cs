/*
 * Plays an attention animation on an alert object while the component is enabled, combining a
 * scale bounce with a shake around the z axis. Awake builds the GroupMotion once and gets or adds
 * a MotionManager. OnEnable hands the group to the manager and OnDisable removes it, so toggling
 * the object restarts the same motion.
 */
using UnityEngine;
using UnityEngine.UI;

using Mode;

namespace Midavel
{
public class UIAlertIcon : MonoBehaviour
{
    public GameObject alertObject;

    private void Reset()
    {
        // Reset runs in the editor when the component is added or reset, defaulting the target to
        // this object.
        alertObject = gameObject;
    }

    private void Awake()
    {
        // An unassigned field falls back to this object.
        alertObject = alertObject ?? gameObject;

        motionManager = GetComponent<MotionManager>();
        // Reuses a MotionManager already on the object, or adds one so that OnEnable always has a
        // manager.
        if (motionManager == null)
            motionManager = gameObject.AddComponent<MotionManager>();

        BounceScaleMotion bounceScaleMotion = new BounceScaleMotion();
        bounceScaleMotion.SetParameters(Vector3.one * 0.05f, 0.2f, 0f, alertObject, true);
        bounceScaleMotion.duration = 0f;

        ShakeRotationMotion shakeRotationMotion = new ShakeRotationMotion();
        shakeRotationMotion.SetParameters(new Vector3(0f, 0f, 8f), 0.3f, 0f, alertObject, true);
        shakeRotationMotion.duration = 0f;

        alertMotion = new GroupMotion();
        alertMotion.Add(bounceScaleMotion);
        alertMotion.Add(shakeRotationMotion);
    }

    private void OnEnable()
    {
        // Awake has already run by the time OnEnable is called, so alertMotion is built before it
        // is added here.
        motionManager.Add(alertMotion, true, true);
    }

    private void OnDisable()
    {
        motionManager.Remove(alertMotion);
    }

    private GroupMotion alertMotion;
    private MotionManager motionManager;
}
}

/*
 * Base camera component with an on/off flag and empty startup and shutdown hooks for subclasses to
 * override.
 */
using UnityEngine;

public class GameCameraBehaviour : MonoBehaviour
{
    public bool isActive = true;

    public virtual void Startup()
    {
    }

    public virtual void Shutdown()
    {
    }
}

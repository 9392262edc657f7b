/*
 * Turns collision ignoring on or off between every pair drawn from two collider collections, or
 * between one collider and a collection. It also holds two shared fixed-size scratch arrays.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PhysicsUtil
{
    public static void IgnoreCollision(IEnumerable<Collider> aColliders, IEnumerable<Collider> bColliders, bool ignore = true)
    {
        // bColliders is enumerated once for each collider in aColliders, so it must support
        // repeated enumeration.
        foreach(Collider aCol in aColliders)
        {
            foreach(Collider bCol in bColliders)
            {
                Physics.IgnoreCollision(aCol, bCol, ignore);
            }
        }
    }

    public static void IgnoreCollision(Collider collider, IEnumerable<Collider> colliders, bool ignore = true)
    {
        foreach(Collider bCol in colliders)
        {
            Physics.IgnoreCollision(collider, bCol, ignore);
        }
    }

    /// <summary>
    /// Public static arrays with 50 slots, shared by every caller; each use overwrites whatever
    /// another left there.
    /// </summary>
    public static Collider[] colliderBuffer = new Collider[50];
    public static RaycastHit[] raycastHitBuffer = new RaycastHit[50];
}

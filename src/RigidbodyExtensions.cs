using UnityEngine;

public static class RigidbodyExtensions
{
    public struct RigidbodyState
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public RigidbodyState(Rigidbody rigidbody)
        {
            velocity = rigidbody.velocity;
            angularVelocity = rigidbody.angularVelocity;
        }
    }

    /// <summary>
    ///     Freeze the rigidbody and all of its velocity.
    /// </summary>
    public static RigidbodyState Freeze(this Rigidbody rigidbody)
    {
        // The velocities are captured before ClearForce zeroes them. Otherwise the returned state
        // would always be at rest.
        var state = new RigidbodyState(rigidbody);
        rigidbody.ClearForce();
        rigidbody.isKinematic = true;

        return state;
    }

    /// <summary>
    ///     Unfreeze the rigidbody and apply the same forces it had before being frozen.
    /// </summary>
    public static void Unfreeze(this Rigidbody rigidbody, RigidbodyState state = new RigidbodyState())
    {
        // The default state holds zero vectors, so calling this without a state restarts the body
        // at rest.
        rigidbody.isKinematic = false;
        rigidbody.velocity = state.velocity;
        rigidbody.angularVelocity = state.angularVelocity;
    }

    /// <summary>
    ///     Clears any velocity the rigidbody has.
    /// </summary>
    public static void ClearForce(this Rigidbody rigidbody)
    {
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
    }
}

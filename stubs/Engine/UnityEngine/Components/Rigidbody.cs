// Stand-in for Unity's Rigidbody: keeps its settings and velocities; forces change the velocity at once (mass 1); nothing is simulated.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        // A continuous force acts for one physics step.
        public void AddForce(Vector3 force) => Push(force * Time.fixedDeltaTime);
        // With a mass of 1 an impulse and a velocity change are the same.
        public void AddForce(Vector3 force, ForceMode mode) => Push(force);

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (!isKinematic) angularVelocity = Vector3.ClampMagnitude(angularVelocity + torque, maxAngularVelocity);
        }

        /// <summary>Pushes away from the explosion (lowered by upwardsModifier), weaker linearly towards the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            float distance = Vector3.Distance(position, explosionPosition);
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 direction = (position - (explosionPosition - Vector3.up * upwardsModifier)).normalized;
            Push(direction * (explosionForce * falloff));
        }

        public void Sleep() { }
        public void WakeUp() { }

        void Push(Vector3 velocityChange)
        {
            if (!isKinematic) velocity += velocityChange;
        }
    }

    [System.Flags]
    public enum RigidbodyConstraints { FreezeRotationX = 1, FreezeRotationZ = 2 }

    public enum ForceMode { Impulse, VelocityChange }
}

/*
 * Carries the ball along a cubic Bezier arc from its current position to passTarget over
 * passDuration seconds with the rigidbody kinematic, then hands it back to physics. Startup builds
 * the path and the motion. Each Update writes the frame's position change into the rigidbody
 * velocity and advances the motion unless a character holds the ball. It removes this behaviour
 * state once the ball is taken or the path completes. Shutdown destroys the path component that
 * Startup added.
 */
using UnityEngine;
using Mode;

namespace Midavel.Match
{
    public class BallPassBehaviour : BallBehaviour
    {
        /// <summary>
        /// Ball passing target.
        /// </summary>
        public Vector3 passTarget;
        /// <summary>
        /// (Unit: sec. )
        /// </summary>
        public float passDuration;
        /// <summary>
        /// Used as the vertical part of both tangents and to scale the upward speed given at the
        /// end of the pass.
        /// </summary>
        public float passHeight;

        private BezierPath bezierPath;
        private Mode.BezierPathMotion pathMotion;
        private Vector3 lastPosition;
        private Transform currentTransform;
        private Rigidbody currentRigidbody;

        public override void Startup()
        {
            base.Startup();

            currentTransform = ball.currentTransform;
            currentRigidbody = ball.currentRigidbody;

            bezierPath = this.AddComponent<BezierPath>();

            Vector3 startPosition = currentTransform.position;
            Vector3 endPosition = passTarget;
            Vector3 directionToTarget = endPosition - startPosition;
            // Each tangent keeps 20% of the horizontal distance. Example: a target 10 units along
            // x gives tangents (2, passHeight, 0) and (-2, passHeight, 0), and both lift the arc
            // upward.
            float unitHeightTangent = 0.2f;
            Vector3 tangentStart = new Vector3(directionToTarget.x * unitHeightTangent, passHeight, directionToTarget.z * unitHeightTangent);
            Vector3 tangentEnd = new Vector3(-directionToTarget.x * unitHeightTangent, passHeight, -directionToTarget.z * unitHeightTangent);

            bezierPath.startPosition = startPosition;
            bezierPath.endPosition = endPosition;
            bezierPath.tangentStart = tangentStart;
            bezierPath.tangentEnd = tangentEnd;

            pathMotion = new BezierPathMotion();
            pathMotion.SetParameters(this.gameObject, bezierPath, 0, 1);
            pathMotion.SetEaseEquation(Linear.easeNone);
            pathMotion.duration = passDuration;

            // Kinematic mode keeps physics from fighting the scripted path until the pass ends.
            ball.SetIsKinematic(true);

            lastPosition = currentTransform.position;
            currentRigidbody.velocity = Vector3.zero;
        }

        private void Update()
        {
            Vector3 position = currentTransform.position;
            Vector3 movement = position - lastPosition;
            // The velocity is set to the raw per-frame displacement, not divided by deltaTime.
            currentRigidbody.velocity = movement;
            lastPosition = currentTransform.position;

            // When a character has taken the ball, the motion stops advancing and the state is
            // removed at once.
            if(ball.HasCharacter)
            {
                ball.RemoveBehaviourState();
            }
            else
            {
                pathMotion.Update();
            }


            if(pathMotion.isCompleted)
            {
                if(!ball.HasCharacter)
                {
                    // Physics is restored only for a free ball, so it keeps rolling after landing.
                    ball.SetIsKinematic(false);

                    // Exit velocity example: a path length of 10 and a duration of 0.5 give a
                    // speed of 20. That yields a horizontal speed of 16 along the straight
                    // start-to-end direction and a vertical speed of passHeight × 4.
                    var combinedVectorDirection = (bezierPath.endPosition - bezierPath.startPosition).normalized;

                    var distance = bezierPath.GetPathLength(10);
                    var movementSpeed = distance / passDuration;
                    var velocity = combinedVectorDirection * movementSpeed * 0.8f;
                    velocity.y = passHeight * movementSpeed * 0.2f;
                    ball.AddVelocity(velocity);
                }

                ball.RemoveBehaviourState();
            }
        }

        public override void Shutdown()
        {
            // Only the path component added in Startup is destroyed.
            Destroy(bezierPath);
        }
    }
}

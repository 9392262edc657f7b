/*
 * Slides a pair of door objects open and shut by queuing position animations on a MotionManager
 * found on this object or an ancestor. OnStart records each door's local position as its closed
 * pose. It must run before OpenDoors or CloseDoors, because both compute their targets from those
 * saved positions. Each call bundles the two door moves into one group motion, so the optional
 * start delay and completion callback cover both doors together.
 */
using Mode;
using UnityEngine;

namespace Midavel.Match
{
    public class BallShooter : MonoBehaviour
    {
        public GameObject rightDoor;
        public GameObject leftDoor;
        public Vector3 offset;
        public float movementAmount = 0.5f;
        private Vector3 leftStartPosition;
        private Vector3 rightStartPosition;

        /// <summary>
        /// Saves the closed poses. If this runs after the doors have moved, the moved positions
        /// become the new closed poses.
        /// </summary>
        public void OnStart()
        {
            this.leftStartPosition = this.leftDoor.transform.localPosition;
            this.rightStartPosition = this.rightDoor.transform.localPosition;
        }

        public void OpenDoors(float startDelay = 0f, System.Action onComplete = null)
        {
            // Requires a MotionManager on this object or one of its parents.
            MotionManager componentInParent = GetComponentInParent<MotionManager>();
            GroupMotion groupMotion = new GroupMotion();
            groupMotion.targetObject = this;
            groupMotion.startDelay = startDelay;
            groupMotion.onComplete = onComplete;
            PositionMotion positionMotion = new PositionMotion();
            // The left door target is its closed pose plus (forward + offset) * movementAmount,
            // and the right door uses backward instead of forward. With a zero offset and the
            // default 0.5, the left door ends 0.5 units forward of its start and the right door
            // 0.5 units back.
            positionMotion.SetParameters(this.leftStartPosition + (Vector3.forward + this.offset) * this.movementAmount, this.leftDoor, true);
            positionMotion.duration = 0.3f;
            PositionMotion positionMotion2 = new PositionMotion();
            positionMotion2.SetParameters(this.rightStartPosition + (-Vector3.forward + this.offset) * this.movementAmount, this.rightDoor, true);
            positionMotion2.duration = 0.3f;
            groupMotion.Add(positionMotion);
            groupMotion.Add(positionMotion2);
            componentInParent.Add(groupMotion, true, true);
        }

        /// <summary>
        /// Returns both doors to the poses saved by OnStart, using the same 0.3 second duration as
        /// opening.
        /// </summary>
        public void CloseDoors(float startDelay = 0f, System.Action onComplete = null)
        {
            MotionManager componentInParent = GetComponentInParent<MotionManager>();
            GroupMotion groupMotion = new GroupMotion();
            groupMotion.targetObject = this;
            groupMotion.startDelay = startDelay;
            groupMotion.onComplete = onComplete;
            PositionMotion positionMotion = new PositionMotion();
            positionMotion.SetParameters(this.leftStartPosition, this.leftDoor, true);
            positionMotion.duration = 0.3f;
            PositionMotion positionMotion2 = new PositionMotion();
            positionMotion2.SetParameters(this.rightStartPosition, this.rightDoor, true);
            positionMotion2.duration = 0.3f;
            groupMotion.Add(positionMotion);
            groupMotion.Add(positionMotion2);
            componentInParent.Add(groupMotion, true, true);
        }
    }
}

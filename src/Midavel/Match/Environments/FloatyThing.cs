/*
 * Bobs an object up and down and rocks it about its local x axis, around the local pose recorded
 * in Awake. A phase grows by moveSpeed per second. Height is start y plus cos(phase) × moveAmount,
 * and the tilt is cos(phase) × spinAmount degrees. With moveAmount 0.1 the object starts 0.1 above
 * rest and is 0.1 below at phase π. Local x and z stay at their Awake values.
 */
using UnityEngine;

namespace Midavel.Match.Environments
{

    public class FloatyThing : MonoBehaviour
    {
        public float moveAmount;
        public float spinAmount;
        public float moveSpeed;

        private float movePosition;

        private Vector3 startPosition;
        private Vector3 currentPosition;

        private Quaternion startRotation;

        protected Transform currentTransform;

        protected virtual void Awake()
        {
            currentTransform = transform;
            startPosition = currentTransform.localPosition;
            currentPosition = currentTransform.localPosition;
            startRotation = currentTransform.localRotation;
        }

        protected virtual void Update()
        {
            movePosition += (moveSpeed * Time.deltaTime);

            currentPosition.y = startPosition.y + (Mathf.Cos(movePosition) * moveAmount);

            Quaternion currentRotation = (startRotation * Quaternion.AngleAxis(Mathf.Cos(movePosition) * spinAmount, Vector3.right));

            currentTransform.localPosition = currentPosition;
            currentTransform.localRotation = currentRotation;
        }
    }
}

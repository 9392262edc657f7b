/*
 * Makes an object wobble by adding sine and cosine swings to its starting scale. Each axis
 * advances its own phase by scaleSpeed every frame.
 */
using UnityEngine;

namespace Midavel.Match.Environments
{
    public class BouncyThing : MonoBehaviour
    {
        public Vector3 scaleSpeed = new Vector3(0, 0.3f, 0);
        public Vector3 scaleAmount = new Vector3(0, 0.05f, 0);

        protected Transform currentTransform;
        protected Vector3 startScale;
        protected Vector3 currentScale;

        private Vector3 scalePosition = Vector3.zero;

        protected virtual void Awake ()
        {
            this.currentTransform = transform;
            this.startScale = currentTransform.localScale;
            this.currentScale = currentTransform.localScale;

            // A random starting phase keeps copies of this object from pulsing in step.
            this.scalePosition = Vector3.one * RandomUtil.GetValue (100f);
        }

        protected virtual void Update ()
        {
            // The phase advances per frame, not per second, so the wobble speed depends on frame
            // rate. With the default 0.3 on y, one full cycle takes about 21 frames.
            this.scalePosition += this.scaleSpeed;

            this.currentScale.x = this.startScale.x + (Mathf.Sin (this.scalePosition.x) * this.scaleAmount.x);
            // With the default scaleAmount only y changes, swinging by up to 0.05 either side of
            // the start scale.
            this.currentScale.y = this.startScale.y + (Mathf.Cos (this.scalePosition.y) * this.scaleAmount.y);
            this.currentScale.z = this.startScale.z + (Mathf.Sin (this.scalePosition.z) * this.scaleAmount.z);

            this.currentTransform.localScale = currentScale;
        }
    }
}

/*
 * Base for ball behaviour components; Startup caches the Ball on the same object, while Shutdown
 * does nothing by default.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class BallBehaviour : MonoBehaviour
    {
        protected Ball ball;

        public virtual void Startup()
        {
            this.ball = GetComponent<Ball>();
        }

        public virtual void Shutdown()
        {
        }
    }
}

/*
 * On Startup it takes the ball out of play and sets its power to zero, which restarts the power
 * cooldown.
 */
using UnityEngine;

namespace Midavel.Match
{
    public class BallGoalBehaviour : BallBehaviour
    {
        public float passedTime;

        public override void Startup()
        {
            base.Startup();

            ball.SetIsInPlay(false);
            ball.SetPower(0);
        }
    }
}

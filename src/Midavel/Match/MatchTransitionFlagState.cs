/*
 * Idle and transition states for the transition flag. Each caches the flag in Startup and sets the
 * matching Animator trigger.
 */
namespace Midavel.Match
{
    using UnityEngine;

    public abstract class MatchTransitionFlagState : MonoBehaviour
	{
		protected MatchTransitionFlag transitionFlag;

		public virtual void Startup()
		{
			transitionFlag = GetComponent<MatchTransitionFlag>();
		}

		public virtual void Shutdown()
		{
		}
	}

	public class MatchTransitionFlagIdleState : MatchTransitionFlagState
	{
		public override void Startup()
		{
			base.Startup();
			// A trigger stays set until an Animator transition consumes it.
			transitionFlag.currentAnimator.SetTrigger("Idle");
		}
	}

	public class MatchTransitionFlagTransitionState : MatchTransitionFlagState
	{
		public override void Startup()
		{
			base.Startup();
			transitionFlag.currentAnimator.SetTrigger("Transition");
		}
	}
}

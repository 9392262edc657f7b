/*
 * Animation states for a spectator flag. The base class caches the flag component in Startup. Each
 * subclass starts its clip at a random normalized time on layer 0, so flags playing the same clip
 * stay out of step.
 */
using UnityEngine;

namespace Midavel.Match
{
	public abstract class MatchSpectatorForegroundFlagState : MonoBehaviour
	{
		protected MatchSpectatorForegroundFlag spectatorFlag;

		/// <summary>
		/// Subclasses must call this first, because they use spectatorFlag right after it.
		/// </summary>
		public virtual void Startup()
		{
			spectatorFlag = GetComponent<MatchSpectatorForegroundFlag>();
		}

		public virtual void Shutdown()
		{
		}
	}

	public class MatchSpectatorForegroundFlagSwishState : MatchSpectatorForegroundFlagState
	{
		public override void Startup()
		{
			base.Startup();
			spectatorFlag.currentAnimator.Play("Swish", 0, RandomUtil.GetRange(0f, 1f));
		}
	}

	public class MatchSpectatorForegroundFlagBounceState : MatchSpectatorForegroundFlagState
	{
		public override void Startup()
		{
			base.Startup();
			spectatorFlag.currentAnimator.Play("Bounce", 0, RandomUtil.GetRange(0f, 1f));
		}
	}

	public class MatchSpectatorForegroundFlagWaveState : MatchSpectatorForegroundFlagState
	{
		public override void Startup()
		{
			base.Startup();
			spectatorFlag.currentAnimator.Play("Wave", 0, RandomUtil.GetRange(0f, 1f));
		}
	}
}

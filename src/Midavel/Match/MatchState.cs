/*
 * Startup caches the MatchManager singleton; subclasses call base.Startup before using
 * matchManager.
 */
using UnityEngine;

namespace Midavel.Match
{
	public abstract class MatchState : MonoBehaviour
	{
		protected MatchManager matchManager;

		public virtual void Startup ()
		{
			matchManager = MatchManager.Instance;
		}

		public virtual void Shutdown ()
		{
		}
	}
}

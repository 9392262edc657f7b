/*
 * Base for player-level behaviours, with empty Startup and Shutdown hooks.
 */
using UnityEngine;

namespace Midavel.Match {
  public class MatchPlayerBehaviour: MonoBehaviour {

		public virtual void Startup() {
		}

    public virtual void Shutdown() {
		}
	}
}

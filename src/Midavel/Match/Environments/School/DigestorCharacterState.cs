/*
 * Base for digestor states; Startup and Shutdown are empty hooks for overrides.
 */
using UnityEngine;

namespace Midavel.Match.Environments.School
{
	public abstract class DigestorCharacterState : MonoBehaviour
	{
		public virtual void Startup()
		{
		}

		public virtual void Shutdown()
		{
		}
	}
}

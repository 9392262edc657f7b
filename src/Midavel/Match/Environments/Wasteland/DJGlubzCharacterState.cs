/*
 * Base for DJ states. Startup caches the sibling DJGlubzCharacter, so overrides call base.Startup
 * before using djGlubzCharacter.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Wasteland
{
	public abstract class DJGlubzCharacterState : MonoBehaviour
	{
		protected DJGlubzCharacter djGlubzCharacter;

		public virtual void Startup()
		{
			djGlubzCharacter = GetComponent<DJGlubzCharacter>();
		}

		public virtual void Shutdown()
		{
		}
	}
}

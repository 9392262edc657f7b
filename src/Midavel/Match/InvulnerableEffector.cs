/*
 * Sets the character's invulnerable flag in Startup and clears it after durationTime seconds;
 * Startup must be called before Update reaches the timeout. Destroy(this) removes only this
 * component, not the character.
 */
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// Keeps a character invulnerable for a limited time.
	/// </summary>
	public class InvulnerableEffector : MonoBehaviour
	{
		public float passedTime = 0.0f;
		public float durationTime = 2;

		private MatchCharacter character;

		public void Startup()
		{
			character = GetComponent<MatchCharacter>();
			character.isInvulnerable = true;
		}

		public void Shutdown()
		{
			character.isInvulnerable = false;
		}

		private void Update()
		{
			passedTime += Time.deltaTime;
			if (passedTime > durationTime)
			{
				Shutdown();
				Destroy(this);
			}
		}
	}
}

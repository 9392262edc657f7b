/*
 * Base class for body states. Startup stores the GregoryCharacter on the same GameObject, so
 * subclasses must call base.Startup before using it.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Midavel.Match.Environments.Backstreet {
	public abstract class GregoryCharacterState : MonoBehaviour
	{
		protected GregoryCharacter gregoryCharacter;

		public virtual void Startup()
		{
			gregoryCharacter = GetComponent<GregoryCharacter>();
		}

		public virtual void Shutdown()
		{

		}
	}
}

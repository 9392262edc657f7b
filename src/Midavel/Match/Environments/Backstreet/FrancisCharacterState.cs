/*
 * Base class for body states. Startup stores the FrancisCharacter on the same GameObject, so
 * subclasses must call base.Startup before using it.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Midavel.Match.Environments.Backstreet {
	public abstract class FrancisCharacterState : MonoBehaviour
	{
		protected FrancisCharacter francisCharacter;

		public virtual void Startup()
		{
			francisCharacter = GetComponent<FrancisCharacter>();
		}

		public virtual void Shutdown()
		{

		}
	}
}

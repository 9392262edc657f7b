/*
 * Base for components that change a Ball's behaviour; it exposes a strength and the owning
 * character, which subclasses set. Startup caches the Ball on the same object and must run before
 * subclasses touch ball.
 */
using UnityEngine;

namespace Midavel.Match
{
	public abstract class BallEffector : MonoBehaviour 
	{	
		protected Ball ball;
		protected float strength;
		protected MatchCharacter owningCharacter;

		public float Strength
		{
			get
			{
				return strength;
			}
		}

		public MatchCharacter OwningCharacter
		{
			get
			{
				return owningCharacter;
			}
		}


        public virtual void Startup()
		{
			ball = GetComponent<Ball>();
		}

		public virtual void Shutdown()
		{
		}
	}
}

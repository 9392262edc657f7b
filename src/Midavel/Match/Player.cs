/*
 * Keeps one MatchPlayerBehaviour component at a time on the player's object, starting in the
 * inactive state. Each switch shuts down and destroys the old component, then adds the new one,
 * records it and calls its Startup.
 */
namespace Midavel.Match
{
	using UnityEngine;

	public class Player : MonoBehaviour
	{
		public MatchPlayerBehaviour currentBehaviour;


		private void Start ()
		{
			SetBehaviourInactive();	
		}

		public void SetBehaviourInactive ()
		{
			SetBehaviourState<PlayerInactiveBehaviour>();
		}

		public void SetBehaviourActive ()
		{
			SetBehaviourState<PlayerControlBehaviour>();
		}

		public T SetBehaviourState<T>() where T : MatchPlayerBehaviour, new()
		{
			RemoveBehaviourState();
			T instance = gameObject.AddComponent<T>();
			currentBehaviour = instance;
			instance.Startup();
			return instance;
		}

		public void RemoveBehaviourState ()
		{
			if (currentBehaviour == null) return;
			currentBehaviour.Shutdown();
			GameObject.Destroy(currentBehaviour);
		}
			
	}
}

using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// The effect once char gets ball back.
	/// </summary>
	public class BallStealEffect : MonoBehaviour
	{
		public float passedTime = 0.0f;
		public float durationTime = 2.0f;

		private void Start()
		{
		}

		private void Update()
		{
			// Does nothing visual; it only removes itself after durationTime.
			passedTime += Time.deltaTime;
			if (passedTime > durationTime)
			{
				MatchManager matchManager = MatchManager.Instance;
				matchManager.AddToDestroyBuffer(gameObject);
			}
		}
	}
}

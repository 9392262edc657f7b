/*
 * Shows the end-of-match score banner. On Start it reads the team names and goal counts from the
 * match data into four text fields. It then slides itself in from the left, holds, and slides out
 * to the right. When the whole sequence finishes it raises onAnimateOutCompleted and destroys its
 * own GameObject, so listeners must subscribe before then and must drop their references
 * afterwards.
 */
using System;
using Mode;
using TMPro;
using UnityEngine;

namespace Midavel.Match
{
	public class UIGameOverMessage : MonoBehaviour
	{
	
		public event Action onAnimateOutCompleted;
		
		[SerializeField]
		private TextMeshProUGUI playerTeamText;
		[SerializeField]
		private TextMeshProUGUI opponentTeamText;
		[SerializeField]
		private TextMeshProUGUI playerScoreText;
		[SerializeField]
		private TextMeshProUGUI opponentScoreText;

		public void Start()
		{
			float screenWidth = Screen.width;
			MatchManager matchManager = MatchManager.Instance;
			MotionManager motionManager = matchManager.motionManager;
			SequenceMotion sequenceMotion = new SequenceMotion();
			Transform tr = transform;
			Vector3 centerPosition = tr.localPosition;
			// The off-screen points are one screen width in pixels either side of the placed local
			// position; e.g. center x 0 on a 1920-wide screen gives a start of -1920 and an end of
			// 1920.
			Vector3 offsetSize = new Vector3(screenWidth, 0, 0);
			Vector3 fromPosition = centerPosition - offsetSize;
			Vector3 toPosition = centerPosition + offsetSize;
			// Moved to the left start point before the sequence is queued; the in-motion then
			// carries it back to the placed position.
			tr.localPosition = fromPosition;
			PositionMotion animateInMotion = new PositionMotion();
			animateInMotion.SetParameters(centerPosition, gameObject, true);
			animateInMotion.SetEaseEquation(Quadratic.easeIn);
			animateInMotion.duration = 0.15f;
			DelayMotion delayMotion = new DelayMotion();
			delayMotion.duration = 2;
			PositionMotion animateOutMotion = new PositionMotion();
			animateOutMotion.SetParameters(toPosition, gameObject, true);
			animateOutMotion.SetEaseEquation(Quadratic.easeOut);
			animateOutMotion.duration = 0.15f;
			animateOutMotion.startDelay = 1;
			// The sequence runs a 0.15 second slide in, a 2 second hold, then the out-slide with
			// its own start delay of 1 and a duration of 0.15.
			sequenceMotion.Add(animateInMotion, delayMotion, animateOutMotion);
			motionManager.Add(sequenceMotion, true, true);
			// Completion is the only exit: listeners hear about it first, then the object removes
			// itself.
			sequenceMotion.onComplete += () =>
			{
				onAnimateOutCompleted.SafeInvoke();
				Destroy(gameObject);
			};
			
			
			MatchData matchData = matchManager.matchData;
			PlayerTeamText = StringsManager.GetTeamName(matchData.PlayerTeamType);
			OpponentTeamText = StringsManager.GetTeamName(matchData.OpponentTeamType);
			PlayerScoreText = matchData.GetGoals(MatchSideType.PLAYER).ToString();
			OpponentScoreText = matchData.GetGoals(MatchSideType.OPPOSITION).ToString();
		}

		/// <summary>
		/// These write-only properties forward straight to the serialized TextMeshPro fields, so
		/// each field must be assigned in the inspector.
		/// </summary>
		public string PlayerTeamText
		{
			set { playerTeamText.SetText(value); }
		}

		public string OpponentTeamText
		{
			set { opponentTeamText.SetText(value); }
		}

		public string PlayerScoreText
		{
			set { playerScoreText.SetText(value); }
		}

		public string OpponentScoreText
		{
			set { opponentScoreText.SetText(value); }
		}
	}
}

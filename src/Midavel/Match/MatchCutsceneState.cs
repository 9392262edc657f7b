using System;
using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// Plays the named match cutscene through MatchCutsceneManager and calls onComplete once its
	/// timeline reports the end; the scene object is stopped first, so its OnDisable hands the
	/// camera and HUD back before the next state starts.
	/// </summary>
	public class MatchCutsceneState : MatchState
	{
		public string sceneName;
		public Action onComplete;

		private MatchCutsceneManager cutsceneManager;

		public override void Startup ()
		{
			base.Startup ();

			cutsceneManager = MatchCutsceneManager.Instance;
			cutsceneManager.OnPlayComplete += OnPlayComplete;
			cutsceneManager.PlayScene(sceneName);
		}

		void OnPlayComplete ()
		{
			cutsceneManager.OnPlayComplete -= OnPlayComplete;
			cutsceneManager.StopScene();
			onComplete.SafeInvoke();
		}

		/// <summary>
		/// A state replaced before its scene finished (e.g. from the debug menu) stops the scene
		/// without calling onComplete.
		/// </summary>
		public override void Shutdown ()
		{
			cutsceneManager.OnPlayComplete -= OnPlayComplete;
			cutsceneManager.StopScene();
		}
	}
}

using UnityEngine;

namespace Midavel.Match
{
	/// <summary>
	/// First-match controls setup: shows UIMatchControlsSetup over the HUD and, once the player
	/// has chosen, marks the controls as set up and carries on with the match start the way
	/// StartMatch does for a player who has set them up already, or with the controls tutorial
	/// if the player asked for it.
	/// </summary>
	public class MatchControlsSetupState : MatchState
	{
		private UIMatchControlsSetup controlsSetup;

		public override void Startup ()
		{
			base.Startup ();

			MatchPrefabManager prefabManager = MatchPrefabManager.Instance;
			GameHud hud = matchManager.currentHud;

			controlsSetup = Instantiate(prefabManager.MatchControlsSetupPrefab, hud.menuContainer, false);
			controlsSetup.ControlSetupComplete += OnControlSetupComplete;
		}

		void OnControlSetupComplete (bool playTutorial)
		{
			RemoveControlsSetup();

			// The screen itself records tutorial 4; the setup flag is what StartMatch checks, so
			// the screen is not shown again in later matches.
			PlayerData playerData = GameData.CurrentPlayer;
			playerData.controlOptions.hasSetup = true;
			GameDataUtil.SavePlayer();

			if(playTutorial)
			{
				matchManager.OnControlsTutorial();
			}
			else if((matchManager.cutsceneContentMode & MatchCutsceneContentMode.MATCH_START) != 0)
			{
				matchManager.OnPlayMatchIntroScene(matchManager.OnPlayStart);
			}
			else
			{
				matchManager.OnPlayStart();
			}
		}

		void RemoveControlsSetup ()
		{
			if(controlsSetup == null)
			{
				return;
			}

			controlsSetup.ControlSetupComplete -= OnControlSetupComplete;
			Destroy(controlsSetup.gameObject);
			controlsSetup = null;
		}

		public override void Shutdown ()
		{
			RemoveControlsSetup();
		}
	}
}

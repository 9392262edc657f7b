/*
 * Chooses a behaviour for a player-side character and mirrors kick and pass charging onto the
 * match HUD's stats panel.
 */
namespace Midavel.Match
{
	public class PlayerFieldCharacter : FieldCharacter
	{
		#region behaviour methods
		public override void SetDefaultBehaviour ()
		{
			if (isBehaviourLocked) return;

			// Check order matters: the current character gets the active-player behaviour whatever
			// its role, and the others fall back by role, then to idle.
			if (matchManager.currentCharacter == this)
				SetBehaviourActivePlayer();
			else if (roleType == FieldRoleType.DEFENDER)
				SetBehaviourDefender();
			else if (roleType == FieldRoleType.ATTACKER)
				SetBehaviourAttackCharacterer();
			else
				SetBehaviourIdle();
		}

		public void SetBehaviourActivePlayer ()
		{
			if (isBehaviourLocked) return;
			SetBehaviourState<MatchCharacterActivePlayerBehaviour>();
		}
		#endregion

		#region battle system methods
		public override void KickPowerUpStart ()
		{
			if (isKickPowering) return;
			base.KickPowerUpStart();
			// Only the controlled character's charging shows the panel, while each End method
			// hides it for any character.
			if (matchManager.IsCurrentCharacter(this)) {
				GameHud hud = matchManager.currentHud;
				hud.SetStatsVisible(true);
			}
		}

		public override void KickPowerUpEnd ()
		{
			if (!isKickPowering) return;
			base.KickPowerUpEnd();
			GameHud hud = matchManager.currentHud;
			hud.SetStatsVisible(false);
		}

		public override void OnKickPowerChange ()
		{
			GameHud hud = matchManager.currentHud;
			UIPlayerStatsInfo stats = hud.playerStats;
			// The bars update only when the HUD has a stats panel.
			if (stats != null) {
				stats.NormalKickBarValue = KickPowerAmount;
				stats.ChargedKickBarValue = ChargedPowerAmount;
			}
		}

		public override void PassPowerUpStart ()
		{
			if (isPassPowering) return;
			// Sets the flag and resets passPower itself, with no base call.
			isPassPowering = true;
			passPower = 0f;
			if (matchManager.IsCurrentCharacter(this)) {
				GameHud hud = matchManager.currentHud;
				hud.SetStatsVisible(true);
			}
		}

		public override void PassPowerUpEnd ()
		{
			if (!isPassPowering) return;
			isPassPowering = false;
			GameHud hud = matchManager.currentHud;
			hud.SetStatsVisible(false);
		}

		public override void OnPassPowerChange ()
		{
			GameHud hud = matchManager.currentHud;
			UIPlayerStatsInfo stats = hud.playerStats;
			if (stats != null) {
				// Pass power is shown on the normal kick bar, and the charged bar is set to 0.
				stats.NormalKickBarValue = PassPowerAmount;
				stats.ChargedKickBarValue = 0f;
			}
		}
		#endregion

	}
}

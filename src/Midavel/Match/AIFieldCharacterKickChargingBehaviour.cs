using UnityEngine;

namespace Midavel.Match
{
    public class AIFieldCharacterKickChargingBehaviour : MatchCharacterBehaviour
    {
        private FieldCharacter character;

        /// <summary>
        /// Startup does not call base.Startup; it only halts movement and begins power-up.
        /// </summary>
        public override void Startup()
        {
            // Helpers...
            this.character = GetComponent<FieldCharacter>();

            // Stop movement...
            this.character.MovementEnd();

            // Set up kick power...
            this.character.KickPowerUpStart();
        }
        public override void Shutdown()
        {
            // Ends the power-up on any exit, including being interrupted before the kick.
            this.character.KickPowerUpEnd();
        }

        private void Update()
        {
            // Update kick power at control...
            this.character.KickPowerUpUpdate();

            // Wait for kick charge to complete then kick...
            if (this.character.IsMaxKickPower)
            {
                this.character.SetBehaviourKick();
            }
        }
    }
}

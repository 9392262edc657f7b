/*
 * Runs a trick move lasting 1.1 s. Startup locks behaviour, movement and rotation, registers
 * itself as a movement speed effector, turns sprint off, counts the trick, applies the trick
 * cooldown when this isn't the current character and attaches a side-coloured foot effect. Update
 * finishes the move once durationTime passes. OnTrickMoveComplete then stops the effect and
 * restores the default behaviour, and Shutdown removes the effector and clears the trick flags.
 */
using UnityEngine;

namespace Midavel.Match {
  public class MatchCharacterTrickBehaviour : MatchCharacterBehaviour, IMatchCharacterMovementSpeedEffector {
    private float passedTime;
    private float durationTime = 1.1f;
    
    private TrickTackleEffect trickEffect;

    public override void Startup() {
      character = GetComponent<MatchCharacter>();
      character.SetFieldCharacterCollisionIgnored(true);
      character.SetBehaviourLockStarted();
      character.MovementLockStarted();
      character.RotationLockStarted();
      character.AddMovementSpeedEffector(this);
      character.SetSprintOff();
      character.TrickMoveStart();
      character.StatsData.tricks++;

      var matchManager = MatchManager.Instance;
      if (!matchManager.IsCurrentCharacter(character)) {
        character.isTrickEnabled = false;
        character.trickCooldownTime = matchManager.matchData.decisionSettings.trickCooldownTime;
        character.teamGameData.RefreshTrickCooldown();
      }

      character.PlayAudio("Performing Move");

      MatchPrefabManager prefabManager = MatchPrefabManager.Instance;
      GameObject trickEffectPrefab = character.IsPlayerSide ? prefabManager.BlueTrickTackleEffectPrefab : prefabManager.RedTrickTackleEffectPrefab;
      GameObject effect = (GameObject)Instantiate(trickEffectPrefab, character.rightFootObject.transform, false);
      trickEffect = effect.GetComponent<TrickTackleEffect>();
    }

    void Update() {
      passedTime += Time.deltaTime;
      // The comparison is strictly greater, so completion comes on the first frame past 1.1 s.
      if (passedTime > durationTime) {
        OnTrickMoveComplete();
      }
    }

    public void OnTrickMoveComplete() {
      if (trickEffect != null) {
        trickEffect.Shutdown();    
      }

      character.SetBehaviourLockReleased();
      character.SetDefaultBehaviour();
    }

    public override void Shutdown() {
      if (trickEffect != null) {
        trickEffect.Shutdown();    
      }

      // Without this removal, the half-speed factor would outlive the trick.
      character.RemoveMovementSpeedEffector(this);

      // PlayerControlBehaviour reads isTricking to decide whether a trick started.
      character.isTricking = false;
      character.isTrickActive = false;
      character.SetFieldCharacterCollisionIgnored(false);
      character.SetBehaviourLockReleased();

      character.MovementLockReleased();
      character.RotationLockReleased();
      character.SynchTransform();
    }

    /// <summary>
    /// Gives a constant half-speed factor under the TRICK effector type while registered by
    /// Startup.
    /// </summary>
    public float MovementSpeedFactor {
      get {
        return 0.5f;
      }
    }

    public MatchCharacterMovementSpeedEffectorTypes MovementEffectorType {
      get {
        return MatchCharacterMovementSpeedEffectorTypes.TRICK;
      }
    }
  }
}

/*
 * Turns HUD input into actions for the match's current player character on each physics step.
 * FixedUpdate re-fetches missing HUD controls, picks which action button to show and moves and
 * turns the character from the joystick. It then handles kick power, trick or tackle, special,
 * sprint, and pass or switch, in that order. Releasing a charged pass calls
 * PassToNearestCharacter, which picks a teammate or falls back to a kick; pressing pass without
 * the ball calls SwitchToNextCharacter. Startup registers with the pause manager, whose Pause and
 * Resume toggle enabled and so stop or restart FixedUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Midavel.Match {
  public class PlayerControlBehaviour: MatchPlayerBehaviour, IPauseable {

    UIHudMovementControl movementControl;
    UIHudActionControl actionControl;

    MatchManager matchManager;
    MatchCharacterConfigurationData configData;

    public override void Startup() {
      matchManager = MatchManager.Instance;
      var hud = matchManager.currentHud;
      matchManager.pauseManager.RegisterObject(this);
      
      movementControl = hud.movementControl;
      actionControl = hud.actionControl;
    }

    void FixedUpdate () {
      if (actionControl == null || movementControl == null) {
        // Note: Needed for tutorial.
        var hud = matchManager.currentHud;
        actionControl = hud.actionControl;
        movementControl = hud.movementControl;
      }

      // Nothing is shown or driven while no character is controlled.
      if (!matchManager.HasCurrentCharacter) {
        return;
      }
      var character = matchManager.currentCharacter;
      var config = character.ConfigurationData;

      if (character.isSkillActive) {
        actionControl.ShowSpecialButton();
      } else {
        actionControl.ShowTrickTackleButton();
      }

      // While the hurricane skill spins, the character moves along the joystick direction instead
      // of its facing.
      bool isHurricaneSpinning =
        character.IsSkillActive(MatchCharacterAbilityType.HURRICANE) &&
        character.GetSkill<MatchCharacterAbilityHurricane>().isSpinning;

      if (movementControl.isMoving) {
        // Move POSITION based on DIRECTION.
        if (!character.isMovementLocked) {
          // The stick amount only acts as on or off: any positive amount gives the full factor of
          // 1.
          float moveFactor = movementControl.moveAmount > 0 ? 1.0f : 0;
          if (moveFactor > 0) {
            character.MovementStart();
            // Speed grows by moveAccel on every physics step, and this method applies no cap.
            character.moveSpeed += config.moveAccel;
          } else {
            character.MovementEnd();
          }
          character.OnMovementSpeedChange();
          
          if (isHurricaneSpinning) {
            character.MovePositionBySpeed(movementControl.currentDirection, 
              character.FinalMoveSpeed * moveFactor);
          } else {
            character.MoveForwardBySpeed(character.FinalMoveSpeed * moveFactor);
          }
        }

        // Rotate ROTATION based on DIRECTION.
        if (!character.isRotationLocked) {
          Vector3 currentDirection = movementControl.currentDirection;
          Transform currentTransform = character.currentTransform;

          float angle = Vector3.Angle(currentTransform.forward, currentDirection);
          float turningDirection = character.GetRotationTurnSide(currentDirection);
          
          // Turn speed is capped by both turnAccel and the remaining angle, so it won't overshoot.
          // For example, turnAccel 10 with 4 degrees left gives 4, times the side sign from
          // GetRotationTurnSide.
          character.turningSpeed = Mathf.Min(config.turnAccel, angle) * turningDirection;
          character.OnTurningSpeedChange();
          character.MoveRotationBySpeed(character.FinalTurnSpeed);
        }
      } else {
        // With no stick input, both turning and movement stop.
        character.RotationEnd ();
        character.MovementEnd ();
      }

      // Holding shoot with the ball keeps charging; releasing it kicks only if some power built
      // up, and losing the ball cancels the charge.
      if (character.isKickPowering) {
        if (character.hasBall) {
          if (actionControl.isShootPressed) {
            character.KickPowerUpUpdate ();
          } else {
            if (character.kickPower > 0) {
              character.SetBehaviourKick ();
            }
            character.KickPowerUpEnd ();
          }
        } else {
          character.KickPowerUpEnd ();
        }
      } else if (character.hasBall) {
        if (actionControl.isShootPressed) {
          character.KickPowerUpStart ();
          character.OnKickPowerChange ();

          Ball ball = character.currentBall;
          // Deflect: a ball held for less than deflectMaxTime that still carries more than
          // deflectMinPower is kicked at once at maxKickPower, skipping the charge.
          if (ball.ballHoldTime < config.deflectMaxTime && 
              ball.currentPower > this.matchManager.SettingsData.deflectMinPower) {
            character.kickPower = config.maxKickPower;
            character.SetBehaviourKick ();
          }
        }
      }

      // Trick or tackle, special and sprint are all ignored while movement is locked.
      if (!character.isMovementLocked) {
        if (actionControl.isTrickTacklePressed) {
          bool success;
          if (character.hasBall) {
            character.SetBehaviourTrick();
            // Success is read from the flag that the new behaviour sets, and input is consumed
            // only when that behaviour took hold.
            success = character.isTricking;
          } else {
            character.SetBehaviourAttackCharacter (null);
            success = character.isTackling;
          }

          if (success) {
            actionControl.ConsumeInput();
          }
        }

        if (actionControl.isSpecialPressed && character.isSkillActive) {
          bool success = character.currentSkill.ActivateSpecial();
          if (success) {
            actionControl.ConsumeInput();
          }
        }

        if (actionControl.isSprintPressed) {
          character.SetSprintOn();
        } else {
          character.SetSprintOff();
        }
      }

      if (character.isPassPowering) {
        if (character.hasBall) {
          if (actionControl.isPassSwitchPressed) {
            // In FixedUpdate, Time.deltaTime is the fixed step: passPowerAccel 20 over a 0.02 s
            // step adds 0.4, clamped at maxPassPower.
            character.passPower += config.passPowerAccel * Time.deltaTime;
            character.passPower = Mathf.Min (character.passPower, config.maxPassPower);
            character.OnPassPowerChange();
          } else {
            if (character.passPower > 0) {
              PassToNearestCharacter ();
            }
            character.PassPowerUpEnd();
          }
        } else {
          character.PassPowerUpEnd();
        }
      } else {
        if (actionControl.isPassSwitchPressed) {
          if (character.hasBall) {
            character.PassPowerUpStart();
            character.OnPassPowerChange();
          } else {
            // Pressing pass without the ball switches control instead.
            var success = SwitchToNextCharacter();
            if (success) {
              actionControl.ConsumeInput();
            }
          }
        }
      }
    }

    /// <summary>
    /// Chooses a pass target among teammates other than the passer that aren't inactive; otherwise
    /// it kicks with the pass power.
    /// </summary>
    void PassToNearestCharacter() {
      PlayerFieldCharacter character = matchManager.currentCharacter;
      Camera mainCamera = Camera.main;

      var teamCharacters = matchManager.GetTeamFieldCharacters(character.sideType);
      var validCharacters = teamCharacters.WhereToList(x => x != character && !x.isInactive);

      const float coneAngle = 40f;
      const float ignoreDistance = 2f;

      if (validCharacters.Count > 0) {
        var currentTransform = character.currentTransform;
        var characterPosition = currentTransform.position;
        var characterAngleList = new List<FieldCharacter>();
        
        for (var i = 0; i < validCharacters.Count; ++i) {
          var x = validCharacters[i];
          Vector3 vDiff = x.currentTransform.position - characterPosition;

          float angle = Vector3.Angle(currentTransform.forward, vDiff.normalized);
          // A teammate is a candidate if it lies within 40 degrees of facing, or is farther than 2
          // units and on screen. One passing both tests is added twice, which leaves the
          // smallest-angle pick unchanged.
          if (angle < coneAngle) {
            characterAngleList.Add(x);
          }

          var distance = vDiff.magnitude;
          if (distance > ignoreDistance && mainCamera.IsBoundsInView(x.ColliderBounds)) {
            characterAngleList.Add(x);
          }
        }

        PlayerFieldCharacter targetCharacter = null;
        // With no candidates, the nearest teammate by distance is used.
        if (characterAngleList.Count == 0) {
          var distanceComparer = DistanceComparer<FieldCharacter>.GetInstance(character, x => x.currentTransform.position);
          validCharacters.Sort(distanceComparer);

          targetCharacter = validCharacters.FirstOrDefault() as PlayerFieldCharacter;
        } else {
          // Otherwise the candidate closest to the facing direction wins.
          Func<FieldCharacter, float> calculateAngle = (x) => {
            Vector3 vDiff = x.currentTransform.position - characterPosition;
            return Vector3.Angle(currentTransform.forward, vDiff);
          };
          targetCharacter = characterAngleList.OrderBy(calculateAngle)
          .FirstOrDefault() as PlayerFieldCharacter;
        }

        // A null target, from no candidates or a result that isn't a PlayerFieldCharacter, falls
        // through to the kick below.
        if (targetCharacter != null) {
          character.SetBehaviourPass(targetCharacter);
          return;
        }
      }

      // The fallback kick spends the built-up pass power as kick power.
      character.kickPower = character.passPower;
      character.SetBehaviourKick();
    }

    bool SwitchToNextCharacter() {
      // Switch characters to closest player possessing the ball
      // or simply to closest player if none has possession.

      PlayerFieldCharacter character = matchManager.currentCharacter;
      MatchCharacter ballCharacter = matchManager.BallCharacter;
      bool hasCharacterBall = matchManager.CharacterHasBall;

      PlayerFieldCharacter switchTo = null;
      if (hasCharacterBall &&
          ballCharacter.sideType == character.sideType &&
          ballCharacter != character &&
          !ballCharacter.IsPositionGoalie) {
        // *** Rule 1: Highest priority field character which posesses the ball.
        switchTo = ballCharacter as PlayerFieldCharacter;
      } else if (!Tutorial.TutorialController.Instance.isPlaying) {
        // *** Rule 2: Closest field character to the ball.
        var teamCharacters = matchManager.GetTeamFieldCharacters(character.sideType);
        // During the tutorial this closest-to-ball rule is skipped, so only the ball-holder rule
        // can switch control.
        var validCharacters = teamCharacters.WhereToList(x => x != character && !x.isInactive);
        var ballPosition = matchManager.BallPosition;

        // Teammates are ranked by distance to the ball, not to the current character.
        var distanceComparer = DistanceComparer<FieldCharacter>.GetInstance(ballPosition, x => x.currentTransform.position);
        validCharacters.Sort(distanceComparer);
        switchTo = validCharacters.FirstOrDefault() as PlayerFieldCharacter;
      }

      if (switchTo != null) {
        // The previous character drops back to its default behaviour once control moves on.
        matchManager.SetActivePlayerCharacter (switchTo);
        character.SetDefaultBehaviour ();
        return true;
      }

      return false;
    }

    void OnDestroy() {
      // Skips unregistering when the match manager is already gone.
      if (MatchManager.IsAvailable) {
        matchManager.pauseManager.UnregisterObject(this);
      }
    }

    public void Resume() {
      enabled = true;
    }

    /// <summary>
    /// Disabling the component stops Unity calling FixedUpdate until Resume.
    /// </summary>
    public void Pause() {
      enabled = false;
    }
  }
}

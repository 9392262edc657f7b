/*
 * Performs a tackle attempt. Startup locks behaviour, movement and rotation, hands the body to
 * physics, counts the tackle, turns the character off its facing by a random yaw and attaches a
 * side-coloured effect to the right foot. While the tackle is active, Update tries each frame to
 * steal the current ball and knocks it away from its holder. OnTacklingComplete runs after
 * durationTime, or after 0.5 s once the tackler holds the ball, and picks the next behaviour.
 * Shutdown undoes every lock and restores kinematic mode.
 */
using UnityEngine;

namespace Midavel.Match {
  public class MatchCharacterTackleBehaviour: MatchCharacterBehaviour {

    public MatchCharacter targetCharacter;
    public bool hasTackleAttackEnded;

    private float passedTime;
    private float durationTime = 1.1f;
    public bool chaseOnComplete;
    
    private TrickTackleEffect tackleEffect;
    private MatchManager matchManager;

    public override void Startup () {
      character = GetComponent<MatchCharacter>();
      character.SetFieldCharacterCollisionIgnored (true);
      character.SetBehaviourLockStarted ();
      character.MovementLockStarted ();
      character.RotationLockStarted ();
      character.MovementEnd ();
      character.SetIsKinematic (false);
      character.StatsData.tackles++;

      matchManager = MatchManager.Instance;
      // Cooldowns are applied only when this is not the match's current character.
      if (!matchManager.IsCurrentCharacter (character)) {
        character.isTackleEnabled = false;
        character.tackleCooldownTime = matchManager.matchData.decisionSettings.tackleCooldownTime;
        character.isTrickEnabled = false;
        character.trickCooldownTime = matchManager.matchData.decisionSettings.trickCooldownTime;
        character.teamGameData.RefreshTrickCooldown ();
      }

      Quaternion rotation = Quaternion.LookRotation (character.currentDirection);
      // Adds a yaw offset between -20 and 20 degrees about world up.
      rotation *= Quaternion.AngleAxis (RandomUtil.GetRange (-20, 20), Vector3.up);
      character.SetRotation (rotation);

      character.isTackling = true;
      character.PlayAudio ("Performing Move");

      MatchPrefabManager prefabManager = MatchPrefabManager.Instance;
      GameObject tackleEffectPrefab = character.IsPlayerSide ? prefabManager.BlueTrickTackleEffectPrefab : prefabManager.RedTrickTackleEffectPrefab;
      GameObject effect = (GameObject) Instantiate (tackleEffectPrefab, character.rightFootObject.transform, false);
      tackleEffect = effect.GetComponent<TrickTackleEffect> ();
    }

    void Start () {
      character.TackleStart ();
    }

    void Update () {
      passedTime += Time.deltaTime;

      if (character.isTackleActive && matchManager.HasCurrentBall) {
        var ball = matchManager.currentBall;
        var ballPosition = ball.transform.position;

        bool isBallWithCharacter = ball.HasCharacter;
        // Holder at this frame; null when the ball is loose, which skips the steal effects.
        var targetCharacter = ball.currentCharacter;

        bool success = character.AttemptTackle();
				if( success && targetCharacter != null ) {
          // Horizontal steal speed is the holder's normalized speed times 6 with a floor of 4: 0.5
          // gives 4 and 1.0 gives 6, while the upward speed is always 6.
          Vector3 stealDirection = targetCharacter.currentDirection * Mathf.Max( 4f, targetCharacter.NormalizedMoveSpeed * 6f );
          stealDirection.y = 6;
          // Stops the ball colliding with the holder's body as it leaves.
          ball.IgnoreCharacterBodyCollider( targetCharacter, true );
          ball.AddVelocity( stealDirection );
          ball.SetPower(0);
          ball.PlayBlinkEffect(0.6F);

          MatchPrefabManager prefabManager = MatchPrefabManager.Instance;
          GameObject stealEffect = Instantiate(prefabManager.StealEffectPrefab);
          stealEffect.transform.position = ballPosition;
        }
      }

      if (passedTime >= durationTime) {
        OnTacklingComplete ();
      }

      // Ends early once the tackler has gained the ball, but not within the first half second.
      if (passedTime > .5F && character.hasBall) {
        OnTacklingComplete ();
      }
    }
    
    /// <summary>
    /// Only stops the effect and sets the flag; the behaviour is left unchanged.
    /// </summary>
    public void OnTacklingEnd () {
      if( tackleEffect != null ) {
        tackleEffect.Shutdown();
      }
      hasTackleAttackEnded = true;
    }

    public void OnTacklingComplete() {
      if (tackleEffect != null) {
        tackleEffect.Shutdown();    
      }

      // The tutorial chase re-locks behaviour; otherwise the lock is released before falling back
      // to the default.
      if (chaseOnComplete) {
        character.SetBehaviourState<Tutorial.AIFieldCharacterTutorialChaseBehaviour>();
        character.SetBehaviourLockStarted();
      } else {
        character.SetBehaviourLockReleased ();
        character.SetDefaultBehaviour ();
      }
    }
    
    public override void Shutdown() {
      if (tackleEffect != null) {
        tackleEffect.Shutdown();    
      }

      // Mirrors Startup by clearing ignored tackle targets, re-enabling collisions, releasing
      // locks, restoring kinematic mode and syncing the transform.
      character.ignoreTackleCharacters.Clear ();
      character.isTackling = false;

      character.SetFieldCharacterCollisionIgnored (false);
      character.SetBehaviourLockReleased ();

      character.MovementLockReleased ();
      character.RotationLockReleased ();
      character.SetIsKinematic (true);
      character.SynchTransform ();
    }

  }
}

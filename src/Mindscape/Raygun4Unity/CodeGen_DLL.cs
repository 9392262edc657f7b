#pragma warning disable 1591
namespace Mindscape.Raygun4Unity
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("simple-json", "1.0.0")]
	public interface IJsonSerializerStrategy
	{
		bool TrySerializeNonPrimitiveObject(object input, out object output);
		object DeserializeObject (object value, global::System.Type type);
	}
}
#pragma warning restore 1591
#pragma warning disable 1591
namespace Midavel.Match  {
public static class BallAnimatorParameterNames  {
	public  const   string DRIBBLE =  "Dribble";
}

}
namespace Midavel.Match  {
public static class BallAudioNames  {
	public  const   string FIREBALL_LAUNCH =  "Fireball Launch";
}

}
namespace Midavel.Match  {
public  enum DefensiveCoachStrategyType  {
	NONE = 0, 
	BALANCED = 1, 
	MAN_ON_MAN = 2, 
	ATTACK = 3, 
	GOALIE_DEFENSE = 4, 
	EXTRA_DEFENSE = 5, 
}

}
namespace Midavel.Match  {
public static class FieldCharacterPassType  {
	public const int KICK =  0;
}

}
namespace Midavel.Match  {
public  enum FieldRoleType  {
	UNDEFINED = - 1, 
	DEFENDER = 0, 
	ATTACKER = 1, 
}

}
namespace Midavel.Match  {
public interface ICoachDefenseStrategy  {
	void Execute ( AISteeringFieldCharacterBehaviour  behaviour , MatchCharacterAIBehaviourUpdateData  behaviourData ) ;
}

}
namespace Midavel.Match  {
public interface ICoachOffenseStrategy  {
	void ExecuteWithBall ( AISteeringFieldCharacterBehaviour  behaviour , MatchCharacterAIBehaviourUpdateData  behaviourData ) ;
	void ExecuteWithoutBall ( AISteeringFieldCharacterBehaviour  behaviour , MatchCharacterAIBehaviourUpdateData  behaviourData ) ;
}

}
namespace Midavel.Match  {
public static class GoalieCharacterAnimatorTagNames  {
	public  const   string SAVING =  "Saving";
}

}
namespace Midavel.Match  {
public static class GoalieCharacterAnimatorTriggerNames  {
	public  const   string SAVE =  "Save";
	public  const   string PICKUP =  "Pickup";
	public  const   string STEAL =  "Steal";
}

}
namespace Midavel.Match  {
public static class GoalieCharacterAnimatorValue  {
	public  const   string PASS_TYPE =  "Pass Type";
	public  const   string SAVE_TYPE =  "Save Type";
	public  const   string MOVEMENT_DIRECTION =  "Movement Direction";
	public  const   string HAS_BALL =  "Has Ball";
}

}
namespace Midavel.Match  {
public static class GoalieCharacterAudioNames  {
	public  const   string CATCH_BALL =  "Goalie Catch Ball";
	public  const   string KICK_BALL =  "Goalie Kicks Ball";
	public  const   string PICKUP_BALL =  "Goalie Pickup Ball";
}

}
namespace Midavel.Match  {
public static class GoalieCharacterPassType  {
	public const int OVERHEAD =  0;
	public const int GROUND =  1;
	public const int KICK =  2;
}

}
namespace Midavel.Match  {
public static class GoalieCharacterSaveGoalType  {
	public const int JUMP_HIGH =  0;
	public const int JUMP_LOW =  1;
	public const int CATCH_AIR =  2;
	public const int CATCH_GROUND =  3;
}

}
namespace Midavel.Match  {
public  enum GoaliePassStrategyType  {
	NONE = 0, 
	TO_ALLY_CHARACTER = 1, 
	TO_ALLY_AREA = 2, 
	AWAY_OPPOSITION_AREA = 3, 
	RANDOM = 4, 
}

}
namespace Midavel.Match  {
public interface IMatchCharacterMovementSpeedEffector  {
	float MovementSpeedFactor { get ; }
	MatchCharacterMovementSpeedEffectorTypes MovementEffectorType { get ; }

}

}
namespace Midavel.Match  {
public interface IMatchCharacterStickyEffector  {
	MatchCharacterStickEffectorTypes StickyEffectorType { get ; }

}

}
namespace Midavel.Match  {
public interface IMatchCharacterThreatEffector  {
	float ThreatFactor { get ; }
	MatchCharacterThreatEffectorTypes ThreatEffectorType { get ; }

}

}
namespace Midavel.Match  {
public interface IUpdate  {
	void OnUpdate () ;
	UnityEngine.MonoBehaviour MonoBehaviour { get ; }
}

}
namespace Midavel.Match  {
public  enum MatchCharacterAbilityType  {
	NONE = - 1, 
	SONIC = 0, 
	BIG_BOY = 1, 
	FIRE_BALL = 2, 
	BOO = 3, 
	MOGMOBILE = 4, 
	HURRICANE = 5, 
	TOXIC_SPLAT = 6, 
	FUR_BALL = 7, 
	INVINCIBLE = 8, 
}

}
namespace Midavel.Match  {
public static class MatchCharacterAnimatorLayers  {
	public const int BASE_LAYER =  0;
	public const int UPPER_BODY =  1;
}

}
namespace Midavel.Match  {
public static class MatchCharacterAnimatorTagNames  {
	public  const   string ATTACKING =  "Attacking";
	public  const   string TRICK_MOVING =  "Trick Moving";
}

}
namespace Midavel.Match  {
public static class MatchCharacterAnimatorTriggerNames  {
	public  const   string IDLE =  "Idle";
	public  const   string PASS =  "Pass";
	public  const   string KICK =  "Kick";
	public  const   string RUN =  "Run";
	public  const   string SIDE_STEP =  "Side Step";
	public  const   string TACKLE =  "Tackle";
	public  const   string TRICK =  "Trick";
	public  const   string FALL =  "Fall";
	public  const   string GET_UP =  "Get Up";
	public  const   string SHOCK_START =  "Shock Start";
	public  const   string SHOCK_END =  "Shock End";
	public  const   string CELEBRATE =  "Celebrate";
	public  const   string DISAPPOINTED =  "Disappointed";
	public  const   string SKILL_START =  "Skill Start";
	public  const   string SKILL_END =  "Skill End";
	public  const   string SPECIAL_START =  "Special Start";
	public  const   string SPECIAL_END =  "Special End";
}

}
namespace Midavel.Match  {
public static class MatchCharacterAnimatorValue  {
	public  const   string FORWARD_MOVEMENT =  "Movement Z";
	public  const   string RIGHT_MOVEMENT =  "Movement X";
	public  const   string KICK_TYPE =  "Kick Type";
	public  const   string FALL_TYPE =  "Fall Type";
	public  const   string CELEBRATE_TYPE =  "Celebrate Type";
	public  const   string DISAPPOINTED_TYPE =  "Disappointed Type";
	public  const   string SKILL =  "Skill";
	public  const   string SKILL_TYPE =  "Skill Type";
	public  const   string SPECIAL =  "Special";
	public  const   string SPECIAL_TYPE =  "Special Type";
	public  const   string STICKY =  "Sticky";
}

}
namespace Midavel.Match  {
public  enum MatchCharacterAttributeType  {
	SPEED = 0, 
	STAMINA = 1, 
	TACKLE = 2, 
	TRICKS = 3, 
	ACCURACY = 4, 
}

}
namespace Midavel.Match  {
public static class MatchCharacterAudioNames  {
	public  const   string CELEBRATE =  "Celebrate";
	public  const   string DISAPPOINT =  "Disappoint";
	public  const   string PERFORMING_MOVE =  "Performing Move";
	public  const   string TACKLED =  "Tackled";
}

}
namespace Midavel.Match  {
public static class MatchCharacterAudioSfxValues  {
	public const float SPATIAL_BLEND =  0f;
	public const float VOLUME =  0.18f;
	public const float PITCH_VARIANCE =  0.02f;
	public const float MAX_AUDIO_DISTANCE =  15f;
	public const float MIN_DISTANCE_VOLUME =  0.2f;
}

}
namespace Midavel.Match  {
public static class MatchCharacterBoneNames  {
	public  const   string FEET =  "feetContainer";
	public  const   string LEFT_FOOT =  "LeftFootPoint";
	public  const   string RIGHT_FOOT =  "RightFootPoint";
	public  const   string LEFT_HAND =  "LeftHandAttackPoint";
	public  const   string RIGHT_HAND =  "RightHandAttackPoint";
}

}
namespace Midavel.Match  {
public  enum MatchCharacterCelebrateType  {
	GAME_WIN = 0, 
	GOAL_FIST_PUMP = 1, 
	GOAL_BOTH_HANDS = 2, 
	GOAL_FUNNY = 3, 
}

}
namespace Midavel.Match  {
public  enum MatchCharacterDisappointedType  {
	GAME_LOSE = 0, 
	GOAL_LOSE = 1, 
}

}
namespace Midavel.Match  {
public  enum MatchCharacterFallType  {
	TRIP = 1, 
	SLIP = 2, 
	FACE_PLANT = 3, 
}

}
namespace Midavel.Match  {
public static class MatchCharacterFootstepIndexValues  {
	public const int LEFT_FOOTSTEP =  0;
	public const int RIGHT_FOOTSTEP =  1;
}

}
namespace Midavel.Match  {
public  enum MatchCharacterHandType  {
	ANY = 0, 
	LEFT = 1, 
	RIGHT = 2, 
}

}
namespace Midavel.Match  {
public  enum MatchCharacterKickType  {
	NORMAL = 0, 
	SONIC = 1, 
}

}
namespace Midavel.Match  {
public  enum MatchCharacterMovementSpeedEffectorTypes  {
	NONE = 0, 
	TOXIC_SPLAT = 1, 
	SONIC = 2, 
	LAZY = 3, 
	TRICK = 4, 
	INVINCIBLE = 5, 
}

}
namespace Midavel.Match  {
public  enum MatchCharacterPreferredRoleType  {
	NONE = - 1, 
	GOALIE = 0, 
	PLAYMAKER = 1, 
	STRIKER = 2, 
}

}
namespace Midavel.Match  {
public  enum MatchCharacterSkillType  {
	MOGMOBILE_RIDER = 1, 
	HURRICANE_SPIN = 2, 
	BIGBOY_LOCOMOTION = 3, 
}

}
namespace Midavel.Match  {
public  enum MatchCharacterSpecialType  {
	BIGBOY_STOMP = 1, 
	HURRICANE_WILD_SPIN = 2, 
	FIREBALL_DASH = 3, 
	[System.ObsoleteAttribute (  )] SONIC_KICK = 4, 
	SONIC_DASH = 5, 
	BOO_FORCE_POWER = 6, 
}

}
namespace Midavel.Match  {
public  enum MatchCharacterStickEffectorTypes  {
	NONE = 0, 
	TOXIC_SPLAT = 1, 
}

}
namespace Midavel.Match  {
public  enum MatchCharacterThreatEffectorTypes  {
	NONE = 0, 
	SKILL = 1, 
}

}
namespace Midavel.Match  {
public  enum MatchCharacterType  {
	NONE = - 1, 
	PLAYER_1 = 0, 
	PLAYER_2 = 1, 
	PLAYER_3 = 2, 
	PLAYER_4 = 3, 
	PLAYER_5 = 4, 
	PLAYER_6 = 5, 
	PLAYER_7 = 6, 
	PLAYER_8 = 7, 
}

}
namespace Midavel.Match  {
[ System.FlagsAttribute (  )  ]public  enum MatchContentTestMode  {
	HAS_ACTIVE_PLAYER = 1, 
	PLAYERS = 2, 
	OPPPONENTS = 4, 
	PLAYER_GOALIE = 8, 
	OPPONENT_GOALIE = 16, 
	SETUP_CONTROLS = 32, 
	FOUR_PER_SIDE = 64, 
	PRE_MATCH_SCREENS = 128, 
	PRE_MATCH_SETUP = 256, 
	NORMAL_LENGTH_GAME = 512, 
	HIDE_DEBUG_MENU = 1024, 
	VARIABLE_SPECTATORS = 2048, 
}

}
namespace Midavel.Match  {
[ System.FlagsAttribute (  )  ]public  enum MatchCutsceneContentMode  {
	MATCH_START = 1, 
	MATCH_END = 2, 
	GOAL_REACTION = 4, 
}

}
namespace Midavel.Match  {
public static class MatchCutsceneNames  {
	public  const   string MATCH_START =  "Match Start";
	public  const   string MATCH_OVER =  "Match Over";
	public  const   string GOAL_REACTION =  "Goal Reaction";
}

}
namespace Midavel.Match  {
public static class MatchEnvironmentAudioNames  {
	public  const   string ELECTRIC_SPARKS =  "Electric Sparks";
}

}
namespace Midavel.Match  {
public static class MatchEnvironmentAudioSfxValues  {
	public const float SPATIAL_BLEND =  0f;
	public const float VOLUME =  0.3f;
	public const float MAX_AUDIO_DISTANCE =  10f;
	public const float MIN_DISTANCE_VOLUME =  0.2f;
}

}
namespace Midavel.Match  {
public  enum MatchEnvironmentType  {
	DEBUG = - 2, 
	NONE = - 1, 
	WASTELAND = 1, 
	BACKSTREET = 2, 
	DUNGEON = 3, 
	AIME_HIGH = 4, 
}

}
namespace Midavel.Match  {
public static class MatchManagerAudioNames  {
	public  const   string BALL_APPEAR =  "Ball Appear";
	public  const   string GET_READY =  "Get Ready";
	public  const   string MATCH_START_PLAY =  "Match Start Play";
	public  const   string GOAL_EFFECT =  "Goal Effect";
	public  const   string MATCH_OVER =  "Match Over";
	public  const   string SUDDEN_DEATH =  "Sudden Death";
}

}
namespace Midavel.Match  {
public static class MatchManagerAudioSfxValues  {
	public const float SPATIAL_BLEND =  0f;
	public const float VOLUME =  0.18f;
	public const float PITCH_VARIANCE =  0.02f;
}

}
namespace Midavel.Match  {
public  enum MatchPositionType  {
	NONE = - 1, 
	STRIKER = 0, 
	MID_FIELD = 1, 
	LEFT_DEFENDER = 2, 
	RIGHT_DEFENDER = 3, 
	GOALIE = 4, 
}

}
namespace Midavel.Match  {
public  enum MatchQualityOption  {
	NONE = 0, 
	USE_EFFECTS = 1, 
}

}
namespace Midavel.Match  {
public  enum MatchSideType  {
	NONE = - 1, 
	PLAYER = 0, 
	OPPOSITION = 1, 
	ANY = 2, 
}

}
namespace Midavel.Match  {
public static class MatchSpectatorForegroundFlagAnimatorValue  {
	public  const   string SWISH =  "Swish";
	public  const   string BOUNCE =  "Bounce";
	public  const   string WAVE =  "Wave";
}

}

#pragma warning restore 1591
#pragma warning disable 1591
namespace Midavel.ChemistryConflict  {
public static class ChemistryConflictAudioNames  {
	public  const   string CONFLICT_EXPLOSION =  "Conflict Explosion";
	public  const   string FISH_COLLECTED =  "Conflict Fish Collected";
	public  const   string HEART_COLLECTED =  "Conflict Heart Collected";
}

}
namespace Midavel.ChemistryConflict  {
public  enum ChemistryConflictCharacterType  {
	NONE = - 1, 
	MARLEE = 0, 
	BERGER = 1, 
	DANTE = 2, 
	LAWFESS = 3, 
	GOG_AND_MOG = 4, 
	RIP = 5, 
	SRIN = 6, 
	YOKI = 7, 
	HECTA = 8, 
	GILLGORE = 9, 
}

}
namespace Midavel.ChemistryConflict  {
public  enum ChemistryConflictEnvironmentType  {
	NONE = 0, 
	LOCKER_ROOM = 1, 
	COMMON_ROOM = 2, 
	SCHOOL_FRONT = 3, 
	SCHOOL_HALL = 4, 
	CAFETERIA = 5, 
	DEFAULT = 6, 
}

}
namespace Midavel.ChemistryConflict  {
public  enum ChemistryConflictNodeType  {
	ENTRY = 1, 
	CONVERSATION = 2, 
	EXIT = 3, 
}

}
namespace Midavel.ChemistryConflict  {
public  enum ChemistryConflictSpeakerSideType  {
	NONE = 0, 
	LEFT = 1, 
	RIGHT = 2, 
}

}
namespace Midavel.ChemistryConflict  {
public  enum ChemistryConflictSpeakerType  {
	NONE = 0, 
	MARLEE = 1, 
	DANTE = 2, 
	BERGER = 3, 
	MOG = 4, 
	GOG = 5, 
	LAWFESS = 6, 
	SRIN = 7, 
	YOKI = 8, 
	RIP = 9, 
	HECTA = 10, 
	GILLGORE = 11, 
}

}
namespace Midavel.Cutscene  {
public  enum CutsceneCharacterType  {
	NONE = - 1, 
	MARLEE = 0, 
	BERGER = 1, 
	DANTE = 2, 
	LAWFESS = 3, 
	GOG_MOG = 4, 
	RIP = 5, 
	SRIN = 6, 
	YOKI = 7, 
	HECTA = 8, 
	GILLGORE = 9, 
}

}
namespace Midavel.Cutscene  {
public  enum CutsceneEnvironmentType  {
	NONE = - 1, 
	CAFETERIA = 0, 
	MATCH_FIELD = 1, 
}

}
#pragma warning restore 1591
#pragma warning disable 1591
namespace Midavel  {
public  enum ApplicationErrorCode  {
	APP_DATA_NOT_LOADED = 0, 
	PLAYER_NOT_FOUND = 1, 
	ATTEMPTS_FAILED = 2, 
}

}
namespace Midavel  {
public  enum BackgroundPosterType  {
	NONE = - 1, 
	CHAMPIONS = 1, 
	DIGESTION_ORDER = 2, 
	DIGESTOR = 3, 
	DOOMSDAY = 4, 
	NEEDS_YOU = 5, 
	SAVE_THE_SCHOOL = 6, 
	WIN_OR_BEATEN = 7, 
}

}
namespace Midavel  {
public static class CharacterAnimatorTriggerNames  {
	public  const   string IDLE =  "Idle";
}

}
namespace Midavel  {
public static class CharacterFaceTypes  {
	public const int DEFAULT =  0;
	public const int HAPPY =  1;
	public const int SAD =  2;
}

}
namespace Midavel  {
public  enum DebugValueTypes  {
	NONE = 0, 
	STRING = 1, 
	INT = 2, 
	FLOAT = 3, 
	ENUM = 4, 
	BOOL = 5, 
}

}
namespace Midavel  {
public  enum DialogueExpressionType  {
	NONE = - 1, 
	DEFAULT = 0, 
	HAPPY = 1, 
	CELEBRATION = 2, 
	ANGRY = 3, 
	SAD = 4, 
	SHOCKED = 5, 
	EXHAUSTED = 6, 
	CONFUSED = 7, 
	CUSTOM1 = 8, 
}

}
namespace Midavel  {
public  enum GameBoostQuizDialogueActionType  {
	NONE = - 1, 
	QUIZ_START_FIRST = 0, 
	BETWEEN_QUESTION = 1, 
	BEFORE_FINAL_QUESTION = 2, 
	QUIZ_START_XTREME_HIGH = 3, 
	QUIZ_START = 4, 
	QUIZ_END_PASS_FIRST = 5, 
	QUIZ_END_FAIL_FIRST = 6, 
	QUIZ_PASS = 7, 
	QUIZ_FAIL = 8, 
}

}
namespace Midavel  {
public static class GameCutsceneId  {
	public const int INTRO =  1;
	public const int MATCH_1_START =  2;
	public const int MATCH_1_COMPLETE =  3;
	public const int MATCH_2_START =  4;
	public const int MATCH_2_COMPLETE =  5;
	public const int MATCH_3_START =  6;
	public const int MATCH_3_COMPLETE =  7;
	public const int MATCH_4_START =  8;
	public const int MATCH_4_COMPLETE =  9;
	public const int MATCH_5_START =  10;
	public const int MATCH_5_COMPLETE =  11;
	public const int FINAL_MATCH_WIN =  12;
}

}
namespace Midavel  {
public  enum GameModeType  {
	STORY = 0, 
	VS = 1, 
}

}
namespace Midavel  {
public  enum GameTutorialCharacterType  {
	NONE = - 1, 
	JACK = 0, 
	GILLGORE = 1, 
}

}
namespace Midavel  {
public static class GameTutorialId  {
	public const int MATCH_START_FIRST_TIME =  1;
	public const int TEAM_SETUP =  2;
	public const int ASSIGN_ENHANCEMENT_POINTS =  3;
	public const int GAME_CONTROLS =  4;
	public const int SKILL_UNLOCK_FIRST_TIME =  5;
	public const int TRAINING_START_FIRST_TIME =  6;
	public const int TRAINING_COMPLETE_FIRST_TIME =  7;
	public const int CONFLICT_START_FIRST_TIME =  8;
	public const int CONFLICT_COMPLETE_FIRST_TIME =  9;
	public const int SKILL_UNLOCK_START_FIRST_TIME =  10;
	public const int SKILL_UNLOCK_PASS_FIRST_TIME =  11;
	public const int SKILL_UNLOCK_FAIL_FIRST_TIME =  12;
	public const int STORY_MENU_FIRST_TIME =  13;
	public const int QUICK_MATCH_FIRST_TIME =  14;
	public const int INTRO =  15;
	public const int GAME_COMPLETE =  16;
	public const int FAILED_FIRST_MATCH =  17;
	public const int FAILED_LAST_MATCH =  18;
	public const int TRAINING_COMPLETE_A_PLUS_FIRST_TIME =  19;
	public const int SKILL_ACTIVATED_FIRST_TIME =  20;
	public const int GOAL_FIRST_TIME =  21;
	public const int TRAINING_INTRO_FIRST_TIME =  22;
	public const int TRAINING_COMBO_1_FIRST_TIME =  23;
	public const int TRAINING_COMBO_2_FIRST_TIME =  24;
	public const int TRAINING_INSANE_INTENSITY_FIRST_TIME =  25;
	public const int TRAINING_INTRO_MATHS_FIRST_TIME =  26;
	public const int TRAINING_INTRO_ENGINEERING_FIRST_TIME =  27;
	public const int TRAINING_INTRO_COMPUTING_FIRST_TIME =  28;
	public const int TRAINING_INTRO_ENVIRO_SCIENCE_FIRST_TIME =  29;
	public const int TRAINING_INTRO_CHEMISTRY_FIRST_TIME =  30;
	public const int TRAINING_INTRO_PHYSICS_FIRST_TIME =  31;
	public const int TRAINING_INTRO_BIOLOGY_FIRST_TIME =  32;
	public const int TRAINING_START_1 =  33;
	public const int TRAINING_START_2 =  34;
	public const int TRAINING_START_3 =  35;
	public const int TRAINING_START_4 =  36;
	public const int TRAINING_END_1 =  37;
	public const int TRAINING_END_2 =  38;
	public const int TRAINING_END_3 =  39;
	public const int TRAINING_END_4 =  40;
	public const int TRAINING_GOOD_END_1 =  41;
	public const int TRAINING_GOOD_END_2 =  42;
}

}
namespace Midavel  {
public interface IActive  {
	bool IsActive {set; }

}

}
namespace Midavel  {
public interface IPauseable  {
	void Resume () ;
	void Pause () ;
}

}
namespace Midavel  {
public interface IScreen  {
	 UnityEngine.GameObject gameObject { get ; }
	void OnAnimateIn () ;
	void OnAnimateOut () ;
}

}
namespace Midavel  {
public interface IVisible  {
	bool IsVisible {set; }

}

}
namespace Midavel  {
[ System.SerializableAttribute (  )]public  enum PlayerAssistanceOption  {
	MATCH_SETUP_BROWSE_CHARACTER = 0, 
	MATCH_SETUP_SELECT_POSITION = 1, 
	MATCH_SETUP_ASSIGN_CHARACTER = 2, 
	START_MENU_STORY_OPTIONS = 3, 
	CHEMISTRY_CONFLICT_BROWSE_CONFLICT = 4, 
}

}
namespace Midavel  {
public  enum PlayerCharacterGradeType  {
	A = 3, 
	B = 2, 
	C = 1, 
	D = 0, 
	NONE = - 1, 
}

}
namespace Midavel  {
public  enum PlayerCharacterRelationshipStatus  {
	ENEMIES = 0, 
	NUETRAL = 1, 
	FRIENDS = 2, 
	BEST_FRIENDS = 3, 
}

}
namespace Midavel  {
public  enum PlayerCharacterType  {
	NONE = - 1, 
	MARLEE = 0, 
	BERGER = 1, 
	DANTE = 2, 
	LAWFESS = 3, 
	GOG_AND_MOG = 4, 
	RIP = 5, 
	SRIN = 6, 
	YOKI = 7, 
}

}
namespace Midavel  {
public  enum PlayerControlHandSideType  {
	RIGHT = 0, 
	LEFT = 1, 
}

}
namespace Midavel  {
public  enum PlayerControlSystemType  {
	CLASSIC = 0, 
	DUAL = 1, 
}

}
namespace Midavel  {
public  enum PlayerGameOption  {
	NONE = 0, 
	VS_MODE_ENABLED = 1, 
	PRACTISE_ENABLED = 2, 
	All = VS_MODE_ENABLED | PRACTISE_ENABLED, 
}

}
namespace Midavel  {
public  enum PlayerSoundOption  {
	NONE = 0, 
	MUSIC_MUTED = 1, 
	SFX_MUTED = 2, 
}

}
namespace Midavel  {
public  enum ScrollingBackgroundType  {
	DEFAULT = 0, 
	AIME_HIGH = 1, 
	SECOND_CHANCES = 2, 
}

}
namespace Midavel  {
public  enum TeamChemistryAttributeType  {
	GRADE = 0, 
	CONFLICTS = 1, 
	FRIENDS = 2, 
}

}
namespace Midavel  {
public  enum TrainingDifficultyType  {
	NONE = - 1, 
	EASY = 0, 
	MEDIUM = 1, 
	HARD = 2, 
}

}
namespace Midavel  {
public  enum TrainingIntensityType  {
	NONE = - 1, 
	BEGINNER = 0, 
	ADVANCED = 1, 
	INSANE = 2, 
}

}
namespace Midavel  {
public  enum TrainingSubjectType  {
	NONE = - 1, 
	MATHS = 0, 
	BIOLOGY = 1, 
	CHEMISTRY = 2, 
	ENVIRONMENT_SCIENCE = 3, 
	PHYSICS = 4, 
	ENGINEERING = 5, 
	COMPUTING = 6, 
}

}

#pragma warning restore 1591
namespace DigitalOpus.MB.Core  {
public enum MB2_LightmapOptions {
	preserve_current_lightmapping, 
	ignore_UV2, 
	copy_UV2_unchanged, 
	generate_new_UV2_layout, 
	copy_UV2_unchanged_to_separate_rects, 
}
}
namespace DigitalOpus.MB.Core  {
public enum MB2_LogLevel {
	none, 
	error, 
	warn, 
	info, 
	debug, 
	trace, 
}
}
namespace DigitalOpus.MB.Core  {
public enum MB2_OutputOptions {
	bakeIntoSceneObject, 
	bakeMeshAssetsInPlace, 
	bakeIntoPrefab, 
}
}
namespace DigitalOpus.MB.Core  {
public enum MB2_PackingAlgorithmEnum {
	UnitysPackTextures, 
	MeshBakerTexturePacker, 
	MeshBakerTexturePacker_Fast, 
}
}
namespace DigitalOpus.MB.Core  {
public enum MB2_ValidationLevel {
	none, 
	quick, 
	robust, 
}
}
namespace DigitalOpus.MB.Core  {
public enum MB_ObjsToCombineTypes {
	prefabOnly, 
	sceneObjOnly, 
	dontCare, 
}
}
namespace DigitalOpus.MB.Core  {
public enum MB_OutputOptions {
	bakeIntoPrefab, 
	bakeMeshsInPlace, 
	bakeTextureAtlasesOnly, 
	bakeIntoSceneObject, 
}
}
namespace DigitalOpus.MB.Core  {
public enum MB_RenderType {
	meshRenderer, 
	skinnedMeshRenderer, 
}
}
namespace DigitalOpus.MB.Core  {
public delegate bool ProgressUpdateCancelableDelegate  ( string  msg  , float  progress  ) ;}
namespace DigitalOpus.MB.Core  {
public delegate void ProgressUpdateDelegate  ( string  msg  , float  progress  ) ;}
namespace Mode  {
public enum EaseEquationType  {
	QUADRATIC_OUT, 
	QUADRATIC_IN, 
	BACK_IN, 
	BACK_OUT, 
	LINEAR, 
}
}
namespace Mode  {
public interface IEase  {
	 float Update ( float  t  , float  b  , float  c  , float  d  , float  a  , float  p ) ;
}

}
namespace Mode  {
public interface IMotion  {
	bool IsDestroyed { get ; }
	bool IsComplete { get ; }
	float StartDelay { get ; set ; }
	float EndDelay { get ; set ; }
	object TargetObject { get ; set ; }
	MotionManager MotionManager { set ; }
	void Update ( float  deltaTime ) ; void Reset   (  ) ; }

}
namespace ProGrids  {
public enum Axis {
	None = 0, 
	X = 1, 
	Y = 2, 
	NegX = 8, 
	NegY = 22, 
	Z = 4, 
	NegZ = 50, 
}
}
namespace ProGrids  {
public enum SnapUnit {
	Meter, 
	Centimeter, 
	Millimeter, 
	Inch, 
	Foot, 
	Yard, 
	Parsec, 
}
}

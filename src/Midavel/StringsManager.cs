/*
 * Turns the game's enum values into the display text shown to players and into the names of match
 * scenes. Every method is a stateless switch, so any method can be called at any time and in any
 * order. A value with no matching case gives an empty string, never null and never an exception,
 * so callers should treat "" as "no label". Labels do not always echo the enum name: BACKSTREET
 * shows as "Urban", and AIME_HIGH gives the "Finals" scene. Any lookup from text back to enum must
 * use these exact strings.
 */
namespace Midavel
{
    public static class StringsManager
    {
        /// <summary>
        /// Gives the label for a character's preferred role, which is a separate enum from the
        /// field position. PLAYMAKER becomes the two-word "Play Maker". Any role other than
        /// striker, playmaker or goalie falls through the switch and returns the empty string set
        /// up before it.
        /// </summary>
        public static string GetCharacterPreferredRoleType(Match.MatchCharacterPreferredRoleType roleType)
        {
            // The empty default is the result for every enum value the switch does not name. The
            // same pattern repeats in every method below except GetExpression.
            string text = string.Empty;
            switch (roleType)
            {
                case Match.MatchCharacterPreferredRoleType.STRIKER:
                    text = "Striker";
                    break;
                case Match.MatchCharacterPreferredRoleType.PLAYMAKER:
                    text = "Play Maker";
                    break;
                case Match.MatchCharacterPreferredRoleType.GOALIE:
                    text = "Goalie";
                    break;
            }
            return text;
        }

        /// <summary>
        /// Gives the short position label, where the defenders are just "Left" and "Right".
        /// MatchPositionType.NONE has no case here, so it returns "". GetFieldPositionName below
        /// gives the longer "Left Defender" style of label and does map NONE to "None". Pick the
        /// method by the space the label has to fit in.
        /// </summary>
        public static string GetCharacterPositionType(Match.MatchPositionType positionType)
        {
            string text = string.Empty;
            switch (positionType)
            {
                case Match.MatchPositionType.STRIKER:
                    text = "Striker";
                    break;
                case Match.MatchPositionType.LEFT_DEFENDER:
                    text = "Left";
                    break;
                case Match.MatchPositionType.RIGHT_DEFENDER:
                    text = "Right";
                    break;
                case Match.MatchPositionType.MID_FIELD:
                    text = "Mid Field";
                    break;
                case Match.MatchPositionType.GOALIE:
                    text = "Goalie";
                    break;
            }
            return text;
        }

        /// <summary>
        /// Maps each ability to its display name. Several labels differ from the enum spelling, for
        /// example FUR_BALL gives "Furball" and MOGMOBILE gives "Mogmobile". Nine abilities are
        /// named, and any other value gives "".
        /// </summary>
        public static string GetCharacterAbilityName(Match.MatchCharacterAbilityType abilityType)
        {
            string text = string.Empty;
            switch (abilityType)
            {
                case Match.MatchCharacterAbilityType.BIG_BOY:
                    text = "Big Boy";
                    break;
                case Match.MatchCharacterAbilityType.SONIC:
                    text = "Sonic Dash";
                    break;
                case Match.MatchCharacterAbilityType.FIRE_BALL:
                    text = "Fire Ball";
                    break;
                case Match.MatchCharacterAbilityType.BOO:
                    text = "Boo";
                    break;
                case Match.MatchCharacterAbilityType.MOGMOBILE:
                    text = "Mogmobile";
                    break;
                case Match.MatchCharacterAbilityType.HURRICANE:
                    text = "Hurricane";
                    break;
                case Match.MatchCharacterAbilityType.TOXIC_SPLAT:
                    text = "Toxic Splat";
                    break;
                case Match.MatchCharacterAbilityType.FUR_BALL:
                    text = "Furball";
                    break;
                case Match.MatchCharacterAbilityType.INVINCIBLE:
                    text = "Invincible";
                    break;
            }
            return text;
        }

        /// <summary>
        /// Gives the full position name. Unlike GetCharacterPositionType, it covers NONE, so here
        /// only values outside these six cases give an empty string. Mid field is hyphenated as
        /// "Mid-Field", while the short version uses "Mid Field".
        /// </summary>
        public static string GetFieldPositionName(Match.MatchPositionType positionType)
        {
            string text = string.Empty;
            switch (positionType)
            {
                case Match.MatchPositionType.STRIKER:
                    text = "Striker";
                    break;
                case Match.MatchPositionType.MID_FIELD:
                    text = "Mid-Field";
                    break;
                case Match.MatchPositionType.LEFT_DEFENDER:
                    text = "Left Defender";
                    break;
                case Match.MatchPositionType.RIGHT_DEFENDER:
                    text = "Right Defender";
                    break;
                case Match.MatchPositionType.GOALIE:
                    text = "Goalie";
                    break;
                case Match.MatchPositionType.NONE:
                    text = "None";
                    break;
            }
            return text;
        }

        /// <summary>
        /// Gives the player-facing environment name. BACKSTREET is shown as "Urban". DEBUG has no
        /// case, so it returns "". GetMatchSceneName, by contrast, does handle DEBUG, so the two
        /// methods do not cover the same set of values.
        /// </summary>
        public static string GetEnvironmentName(Match.MatchEnvironmentType environmentType)
        {
            string text = string.Empty;
            switch (environmentType)
            {
                case Match.MatchEnvironmentType.WASTELAND:
                    text = "Wasteland";
                    break;
                case Match.MatchEnvironmentType.BACKSTREET:
                    text = "Urban";
                    break;
                case Match.MatchEnvironmentType.DUNGEON:
                    text = "Dungeon";
                    break;
                case Match.MatchEnvironmentType.AIME_HIGH:
                    text = "Aime High";
                    break;
            }
            return text;
        }

        /// <summary>
        /// This overload handles PlayerCharacterType and names eight characters. HECTA and GILLGORE
        /// appear only in the ChemistryConflict and Cutscene overloads. The compiler picks the
        /// overload from the static enum type of the argument.
        /// </summary>
        public static string GetCharacterName(PlayerCharacterType characterType)
        {
            string text = string.Empty;
            switch (characterType)
            {
                case PlayerCharacterType.BERGER:
                    text = "Berger";
                    break;
                case PlayerCharacterType.DANTE:
                    text = "Dante";
                    break;
                case PlayerCharacterType.GOG_AND_MOG:
                    text = "Gog & Mog";
                    break;
                case PlayerCharacterType.LAWFESS:
                    text = "Lawfess";
                    break;
                case PlayerCharacterType.MARLEE:
                    text = "Marlee";
                    break;
                case PlayerCharacterType.RIP:
                    text = "Rip";
                    break;
                case PlayerCharacterType.SRIN:
                    text = "Srin";
                    break;
                case PlayerCharacterType.YOKI:
                    text = "Yoki";
                    break;
            }
            return text;
        }

        /// <summary>
        /// This overload covers ten characters, the eight playable ones plus HECTA and GILLGORE,
        /// for ChemistryConflict's own character enum. The spellings match the other overloads, so
        /// the same character reads the same everywhere.
        /// </summary>
        public static string GetCharacterName(ChemistryConflict.ChemistryConflictCharacterType characterType)
        {
            string text = string.Empty;
            switch (characterType)
            {
                case ChemistryConflict.ChemistryConflictCharacterType.BERGER:
                    text = "Berger";
                    break;
                case ChemistryConflict.ChemistryConflictCharacterType.DANTE:
                    text = "Dante";
                    break;
                case ChemistryConflict.ChemistryConflictCharacterType.GOG_AND_MOG:
                    text = "Gog & Mog";
                    break;
                case ChemistryConflict.ChemistryConflictCharacterType.LAWFESS:
                    text = "Lawfess";
                    break;
                case ChemistryConflict.ChemistryConflictCharacterType.MARLEE:
                    text = "Marlee";
                    break;
                case ChemistryConflict.ChemistryConflictCharacterType.RIP:
                    text = "Rip";
                    break;
                case ChemistryConflict.ChemistryConflictCharacterType.SRIN:
                    text = "Srin";
                    break;
                case ChemistryConflict.ChemistryConflictCharacterType.YOKI:
                    text = "Yoki";
                    break;
                case ChemistryConflict.ChemistryConflictCharacterType.HECTA:
                    text = "Hecta";
                    break;
                case ChemistryConflict.ChemistryConflictCharacterType.GILLGORE:
                    text = "Gillgore";
                    break;
            }
            return text;
        }

        /// <summary>
        /// This is the cutscene version of the same mapping. Its enum spells the pair GOG_MOG
        /// rather than GOG_AND_MOG, but the label is the same "Gog &amp; Mog".
        /// </summary>
        public static string GetCharacterName(Cutscene.CutsceneCharacterType characterType)
        {
            string text = string.Empty;
            switch (characterType)
            {
                case Cutscene.CutsceneCharacterType.BERGER:
                    text = "Berger";
                    break;
                case Cutscene.CutsceneCharacterType.DANTE:
                    text = "Dante";
                    break;
                case Cutscene.CutsceneCharacterType.GOG_MOG:
                    text = "Gog & Mog";
                    break;
                case Cutscene.CutsceneCharacterType.LAWFESS:
                    text = "Lawfess";
                    break;
                case Cutscene.CutsceneCharacterType.MARLEE:
                    text = "Marlee";
                    break;
                case Cutscene.CutsceneCharacterType.RIP:
                    text = "Rip";
                    break;
                case Cutscene.CutsceneCharacterType.SRIN:
                    text = "Srin";
                    break;
                case Cutscene.CutsceneCharacterType.YOKI:
                    text = "Yoki";
                    break;
                case Cutscene.CutsceneCharacterType.HECTA:
                    text = "Hecta";
                    break;
                case Cutscene.CutsceneCharacterType.GILLGORE:
                    text = "Gillgore";
                    break;
            }
            return text;
        }

        /// <summary>
        /// Gives the label for the control hand. A value other than RIGHT or LEFT gives "".
        /// </summary>
        public static string GetControlHandSideName(PlayerControlHandSideType handSideType)
        {
            string text = string.Empty;
            switch (handSideType)
            {
                case PlayerControlHandSideType.RIGHT:
                    text = "Right Handed";
                    break;
                case PlayerControlHandSideType.LEFT:
                    text = "Left Handed";
                    break;
            }
            return text;
        }

        /// <summary>
        /// Gives the label for the control scheme, with only CLASSIC and DUAL named.
        /// </summary>
        public static string GetControlSystemName(PlayerControlSystemType systemType)
        {
            string text = string.Empty;
            switch (systemType)
            {
                case PlayerControlSystemType.CLASSIC:
                    text = "Classic";
                    break;
                case PlayerControlSystemType.DUAL:
                    text = "Dual";
                    break;
            }
            return text;
        }

        /// <summary>
        /// Maps the eleven team values to their display names. BUTT_FACERS shows as "Buttfaces", so
        /// searching for the label will not find the enum. XTREME_HIGH and AIME_HIGH keep "High" as
        /// a separate word.
        /// </summary>
        public static string GetTeamName(Match.MatchTeamType teamType)
        {
            string text = string.Empty;
            switch (teamType)
            {
                case Match.MatchTeamType.AIME_HIGH:
                    text = "Aime High";
                    break;
                case Match.MatchTeamType.SIKERS:
                    text = "Sikers";
                    break;
                case Match.MatchTeamType.BREADHEADS:
                    text = "Breadheads";
                    break;
                case Match.MatchTeamType.NERDCORE:
                    text = "Nerdcore";
                    break;
                case Match.MatchTeamType.BUTT_FACERS:
                    text = "Buttfaces";
                    break;
                case Match.MatchTeamType.DUMB_DOMBS:
                    text = "Dumb Dombs";
                    break;
                case Match.MatchTeamType.EGLAF:
                    text = "Eglaf";
                    break;
                case Match.MatchTeamType.LONERS:
                    text = "Loners";
                    break;
                case Match.MatchTeamType.SCHWEET:
                    text = "Schweet";
                    break;
                case Match.MatchTeamType.KEWL:
                    text = "Kewl";
                    break;
                case Match.MatchTeamType.XTREME_HIGH:
                    text = "Xtreme High";
                    break;
            }
            return text;
        }

        /// <summary>
        /// Turns a grade into its single letter, covering A to D. Any other grade gives "".
        /// </summary>
        public static string GetGrade(PlayerCharacterGradeType gradeType)
        {
            string text = string.Empty;
            switch (gradeType)
            {
                case PlayerCharacterGradeType.A:
                    text = "A";
                    break;
                case PlayerCharacterGradeType.B:
                    text = "B";
                    break;
                case PlayerCharacterGradeType.C:
                    text = "C";
                    break;
                case PlayerCharacterGradeType.D:
                    text = "D";
                    break;
            }
            return text;
        }

        /// <summary>
        /// This method returns straight from each case instead of using a local variable. The
        /// default branch keeps the same empty-string result for expressions that are not listed.
        /// </summary>
        public static string GetExpression(DialogueExpressionType expressionType)
        {
            switch (expressionType)
            {
                case DialogueExpressionType.ANGRY:
                    return "Angry";
                case DialogueExpressionType.CELEBRATION:
                    return "Celebration";
                case DialogueExpressionType.CONFUSED:
                    return "Confused";
                case DialogueExpressionType.DEFAULT:
                    return "Default";
                case DialogueExpressionType.EXHAUSTED:
                    return "Exhausted";
                case DialogueExpressionType.HAPPY:
                    return "Happy";
                case DialogueExpressionType.SAD:
                    return "Sad";
                case DialogueExpressionType.SHOCKED:
                    return "Shocked";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gives the subject name. ENVIRONMENT_SCIENCE is shortened to "Enviro Science", presumably
        /// so it fits its label. The other six subjects use their plain names.
        /// </summary>
        public static string GetTrainingSubjectName(TrainingSubjectType type)
        {
            string text = string.Empty;
            switch (type)
            {
                case TrainingSubjectType.BIOLOGY:
                    text = "Biology";
                    break;
                case TrainingSubjectType.CHEMISTRY:
                    text = "Chemistry";
                    break;
                case TrainingSubjectType.COMPUTING:
                    text = "Computing";
                    break;
                case TrainingSubjectType.ENGINEERING:
                    text = "Engineering";
                    break;
                case TrainingSubjectType.ENVIRONMENT_SCIENCE:
                    text = "Enviro Science";
                    break;
                case TrainingSubjectType.MATHS:
                    text = "Maths";
                    break;
                case TrainingSubjectType.PHYSICS:
                    text = "Physics";
                    break;
            }
            return text;
        }

        /// <summary>
        /// Gives the difficulty label for EASY, MEDIUM and HARD. Any other value gives "".
        /// </summary>
        public static string GetTrainingDifficultyName(TrainingDifficultyType type)
        {
            string text = string.Empty;
            switch (type)
            {
                case TrainingDifficultyType.EASY:
                    text = "Easy";
                    break;
                case TrainingDifficultyType.MEDIUM:
                    text = "Medium";
                    break;
                case TrainingDifficultyType.HARD:
                    text = "Hard";
                    break;
            }
            return text;
        }

        /// <summary>
        /// Returns a scene name for the environment rather than display text, so these strings have
        /// to match the scene names exactly. AIME_HIGH maps to "Finals Match Scene". DEBUG is
        /// listed here even though GetEnvironmentName has no case for it.
        /// </summary>
        public static string GetMatchSceneName(Match.MatchEnvironmentType type)
        {
            string text = string.Empty;
            switch (type)
            {
                case Match.MatchEnvironmentType.DEBUG:
                    text = "Debug Match Scene";
                    break;
                case Match.MatchEnvironmentType.WASTELAND:
                    text = "Wasteland Match Scene";
                    break;
                case Match.MatchEnvironmentType.BACKSTREET:
                    text = "Backstreet Match Scene";
                    break;
                case Match.MatchEnvironmentType.DUNGEON:
                    text = "Dungeon Match Scene";
                    break;
                case Match.MatchEnvironmentType.AIME_HIGH:
                    text = "Finals Match Scene";
                    break;
            }
            return text;
        }
    }
}

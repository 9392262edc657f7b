/*
 * Builds the in-match debug menu: opening it pauses the match, closing it resumes it, and
 * SetupDebugItems supplies the buttons and value editors it shows. The items depend on live match
 * state, such as whether the match is finished, who is controlled or holds the ball, which coaches
 * exist and whether the opposition has field characters. Most button actions change the match
 * through MatchManager, MatchCharacter or MatchCoach and then close the menu. The four condition
 * buttons leave it open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.Match
{
    /// <summary>
    /// Supplies the DebugMenu base with match-specific hooks and items; CreateMenu and CloseMenu
    /// come from that base.
    /// </summary>
    public class MatchDebugMenu : DebugMenu
    {
        /// <summary>
        /// Entry point for a UI button; everything else happens through the base menu's create and
        /// close callbacks.
        /// </summary>
        public void UIOnOpenButtonPressed()
        {
            CreateMenu();
        }

        /// <summary>
        /// The pause here and the Resume in OnMenuClosed form a pair, so the match stays frozen
        /// only while the menu is open.
        /// </summary>
        protected override void OnMenuCreated()
        {
            MatchManager matchManager = MatchManager.Instance;
            matchManager.Pause(false);
        }

        protected override void OnMenuClosed()
        {
            MatchManager matchManager = MatchManager.Instance;
            matchManager.Resume(false);
        }

        /// <summary>
        /// Written as an iterator, so none of this body runs until the base enumerates it.
        /// Conditions are checked at that moment, not when a button is pressed later.
        /// </summary>
        protected override IEnumerable<DebugItem> SetupDebugItems()
        {
            MatchManager matchManager = MatchManager.Instance;

            // Without a manager or match data the iterator yields nothing, and the menu opens
            // empty.
            if (MatchManager.IsAvailable && matchManager.matchData != null) {
                GameData gameData = GameData.Instance;
                MatchData matchData = matchManager.matchData;
                MatchTeamType playerTeamType = matchData.PlayerTeamType;
                MatchTeamType oppositionTeamType = matchData.OpponentTeamType;

                PlayerMatchData playerMatchData = gameData.currentMatch;

                // Result and goal shortcuts are offered only while the current match is not
                // complete.
                if (!playerMatchData.isComplete) {
                    yield return new DebugItemButton(
                        "Win Match",
                        () => {
                            // A forced 1-0 score is set before OnMatchEnd, so the end-of-match
                            // handling reads a win. Lose Match uses 0-1 the same way.
                            matchManager.SetGoalScore(1, 0);
                            matchManager.OnMatchEnd();

                            CloseMenu();
                        }
                    );

                    yield return new DebugItemButton(
                        "Lose Match",
                        () => {
                            matchManager.SetGoalScore(0, 1);
                            matchManager.OnMatchEnd();

                            CloseMenu();
                        }
                    );

                    yield return new DebugItemButton(
                        "Add Opponent Goal",
                        () => {
                            // Passing the PLAYER side's goal records a ball entering the player's
                            // own goal, which is why this button is labelled as an opponent goal.
                            // The next button mirrors it with the OPPOSITION goal.
                            matchManager.OnGoal(
                                matchManager.GetGoal(MatchSideType.PLAYER),
                                matchManager.currentBall
                            );

                            CloseMenu();
                        }
                    );

                    yield return new DebugItemButton(
                        "Add Player Goal",
                        () => {
                            matchManager.OnGoal(
                                matchManager.GetGoal(MatchSideType.OPPOSITION),
                                matchManager.currentBall
                            );

                            CloseMenu();
                        }
                    );
                }

                MatchCoachManager matchCoachManager = MatchCoachManager.Instance;
                MatchCoach playerCoach = matchCoachManager.GetTeamCoach(playerTeamType);
                MatchCoach oppositionCoach = matchCoachManager.GetTeamCoach(oppositionTeamType);

                // Each skill block declares its own matchCharacter local, so each lambda captures
                // its own character rather than a shared variable.
                if (matchManager.HasCurrentCharacter) {
                    MatchCharacter matchCharacter = matchManager.currentCharacter;
                    // Produces labels like "Activate Skill (<object name>) (<ability>)". Buttons
                    // for different characters can be told apart even when they share an ability.
                    string buttonName = string.Format(
                        "Activate Skill ({0}) ({1})",
                        matchCharacter.gameObject.name,
                        matchCharacter.characterSettings.ability.ToString()
                    );

                    yield return new DebugItemButton(
                                buttonName,
                                () => {
                                    // CloseMenu runs right away, and the skill fires half a second
                                    // after the press.
                                    this.DelayedAction(0.5f, matchCharacter.ActivateSkill);
                                    CloseMenu();
                                }
                            );
                }

                // The ball carrier gets its own button only when it is not the controlled
                // character, so the same character is never listed twice.
                if (matchManager.CharacterHasBall && matchManager.BallCharacter != matchManager.currentCharacter) {
                    MatchCharacter matchCharacter = matchManager.BallCharacter;

                    string buttonName = string.Format(
                        "Activate Skill ({0}) ({1})",
                        matchCharacter.gameObject.name,
                        matchCharacter.characterSettings.ability.ToString()
                    );

                    yield return new DebugItemButton(
                                buttonName,
                                () => {
                                    this.DelayedAction(0.5f, matchCharacter.ActivateSkill);
                                    CloseMenu();
                                }
                            );
                }

                // The as cast yields null when there is no LAWFESS character on the opposition
                // side or it is not an OpponentFieldCharacter; the check below then skips the
                // button.
                OpponentFieldCharacter opponentLawfessCharacter = matchManager.GetCharacter(PlayerCharacterType.LAWFESS, MatchSideType.OPPOSITION) as OpponentFieldCharacter;

                if (opponentLawfessCharacter) {
                    string buttonName = string.Format(
                        "Activate Skill ({0}) ({1})",
                        opponentLawfessCharacter.gameObject.name,
                        opponentLawfessCharacter.characterSettings.ability.ToString()
                    );

                    yield return new DebugItemButton(
                                buttonName,
                                () => {
                                    this.DelayedAction(0.5f, opponentLawfessCharacter.ActivateSkill);
                                    CloseMenu();
                                }
                            );
                }

                // Each DebugItemValue pairs a getter that reads the coach's current strategy with
                // a setter that routes edits through SetDefenseStrategy or SetOffenseStrategy.
                if (playerCoach) {
                    yield return new DebugItemValue<DefensiveCoachStrategyType>(
                        "Player Defense Strategy",
                        () => { return playerCoach.defenseStrategyType; },
                        (DefensiveCoachStrategyType defenseStrategy) => { playerCoach.SetDefenseStrategy(defenseStrategy); }
                    );

                    yield return new DebugItemValue<OffensiveCoachStrategyType>(
                        "Player Offense Strategy",
                        () => { return playerCoach.offenseStrategyType; },
                        (OffensiveCoachStrategyType offenseStrategy) => { playerCoach.SetOffenseStrategy(offenseStrategy); }
                    );
                }

                if (oppositionCoach) {
                    yield return new DebugItemValue<DefensiveCoachStrategyType>(
                        "Opponent Defense Strategy",
                        () => { return oppositionCoach.defenseStrategyType; },
                        (DefensiveCoachStrategyType defenseStrategy) => { oppositionCoach.SetDefenseStrategy(defenseStrategy); }
                    );

                    yield return new DebugItemValue<OffensiveCoachStrategyType>(
                        "Opponent Offense Strategy",
                        () => { return oppositionCoach.offenseStrategyType; },
                        (OffensiveCoachStrategyType offenseStrategy) => { oppositionCoach.SetOffenseStrategy(offenseStrategy); }
                    );
                }

                // Only decides whether the condition buttons appear. The button actions scan
                // matchManager.characters again when pressed, so they hit whoever is on the
                // opponent side at that moment.
                List<FieldCharacter> opponentFieldCharacters = matchManager.GetTeamFieldCharacters(MatchSideType.OPPOSITION);
                if (opponentFieldCharacters.Count > 0) {
                    yield return new DebugItemButton(
                                "Add Lazy Condition (2min)",
                                () => {
                                    foreach (MatchCharacter fieldCharacter in matchManager.characters) {
                                        // Only field-position characters on the opponent side are
                                        // affected. For example, the player's own characters are
                                        // skipped.
                                        if (fieldCharacter.IsPositionField && fieldCharacter.IsOpponentSide) {
                                            // 120 matches the "2min" in the label. These condition
                                            // buttons do not call CloseMenu, so several conditions
                                            // can be stacked in one visit.
                                            fieldCharacter.AddLazyCondition(120);
                                        }
                                    }
                                }
                            );

                    yield return new DebugItemButton(
                                "Add Sleepy Condition (2min)",
                                () => {
                                    foreach (MatchCharacter fieldCharacter in matchManager.characters) {
                                        if (fieldCharacter.IsPositionField && fieldCharacter.IsOpponentSide) {
                                            fieldCharacter.AddSleepyCondition(120);
                                        }
                                    }
                                }
                            );

                    yield return new DebugItemButton(
                                "Add Clumsy Condition (2min)",
                                () => {
                                    foreach (MatchCharacter fieldCharacter in matchManager.characters) {
                                        if (fieldCharacter.IsPositionField && fieldCharacter.IsOpponentSide) {
                                            fieldCharacter.AddClumsyCondition(120);
                                        }
                                    }
                                }
                            );

                    yield return new DebugItemButton(
                                "Add Confused Condition (2min)",
                                () => {
                                    foreach (MatchCharacter fieldCharacter in matchManager.characters) {
                                        if (fieldCharacter.IsPositionField && fieldCharacter.IsOpponentSide) {
                                            fieldCharacter.AddConfusedCondition(120);
                                        }
                                    }
                                }
                            );
                }
            }
        }

        /// <summary>
        /// Returns true unconditionally to the base DebugMenu.
        /// </summary>
        protected override bool RepopulateBeforeCreate { get { return true; } }
    }
}

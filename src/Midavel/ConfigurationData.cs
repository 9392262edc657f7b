/*
 * Asset created from the editor menu that holds startup settings. These are flags to force player
 * creation or clearing, flag sets for test modes in training, conflict, match and start-menu
 * content, the starting level, and frame-rate and vsync values.
 */
using Midavel.ChemistryConflict;
using Midavel.Match;
using Midavel.StartMenu;
using Midavel.Training;
using UnityEngine;

namespace Midavel {
[CreateAssetMenu(fileName = "Configuration Data", menuName = "Data/Configuration Data")]
public sealed class ConfigurationData : ScriptableObject {
	
	public bool forceCreateNewPlayer;
	public bool forceClearAllPlayers;
	
	[EnumFlags]
	public TrainingManager.ContentTestMode trainingTestMode;

	[EnumFlags]
	public ChemistryConflictController.ContentTestMode conflictTestMode;

	public int startingLevel = 1;
	public int targetFrameRate = 60;
	public int vsyncCount = 1;

	/// <summary>
	/// Casting ~0 sets every bit, so all match and start-menu test flags start enabled.
	/// </summary>
	[EnumFlags]
	public MatchContentTestMode matchTestMode = (MatchContentTestMode)~0;

	[EnumFlags]
	public StartMenuManager.ContentTestMode startMenuTestMode = (StartMenuManager.ContentTestMode)~0;
}}

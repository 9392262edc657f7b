using System;
using System.Collections;
using System.Collections.Generic;
using Midavel.ChemistryConflict;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace Midavel.ChemistryConflictDev
{
	/// <summary>
	/// Dev singleton that runs one conflict at a time as a coroutine, records each answered node so
	/// Back can rewind, and drives the canvas, meter and panel.
	/// </summary>
	public class ChemistryConflictControllerDev: MonoBehaviour
	{
		private static ChemistryConflictControllerDev instance;
		
		public static ChemistryConflictControllerDev Instance
		{
			get
			{
				if (instance == null)
				{
					// Found lazily, so the first caller after a scene load gets whichever instance
					// the scene holds.
					instance = FindObjectOfType<ChemistryConflictControllerDev>();
				}
				return instance;
			}
		}

		/// <summary>
		/// Listeners added before the data has loaded; fired once and then cleared.
		/// </summary>
		private event Action Ready;
		
		private bool isReady;
	

		private ChemistryConflictData chemistryConflictData;

		/// <summary>
		///     Gets/sets a value indicating whether a conflict is running.
		/// </summary>
		public bool isRunning;

		/// <summary>
		///     Gets the chemistry conflict canvas.
		/// </summary>
		public UIChemistryConflictCanvasDev chemistryConflictCanvas;

		/// <summary>
		///     Gets the name of the left speaker.
		/// </summary>
		private string LeftSpeaker
		{
			get => chemistryConflictCanvas.chemistryConflictPanel.LeftSpeakerText;
			set => chemistryConflictCanvas.chemistryConflictPanel.LeftSpeakerText = value;
		}

		/// <summary>
		///     Gets the name of the right speaker.
		/// </summary>
		private string RightSpeaker
		{
			get => chemistryConflictCanvas.chemistryConflictPanel.RightSpeakerText;
			set => chemistryConflictCanvas.chemistryConflictPanel.RightSpeakerText = value;
		}

		/// <summary>
		///     Gets the current conflict data that is running.
		/// </summary>
		private ConflictData currentConflictData;

		/// <summary>
		///     Gets the current node data that is running.
		/// </summary>
		private ChemistryConflictNodeData currentNodeData;

		/// <summary>
		///     Gets the node answer data for the current answer being processed.
		/// </summary>
		private ChemistryConflictNodeAnswerData connectionNodeData;

		/// <summary>
		/// -1 means no conflict is running. Set in the Inspector, it is the conflict started as
		/// soon as the data loads.
		/// </summary>
		public int currentConflictId = -1;

		/// <summary>
		///     Gets the conflict ID that was previously run.
		/// </summary>
		private int lastConflictId = -1;

		/// <summary>
		/// One entry per answered node, holding the node and the meter target before that answer.
		/// StartConflict replaces it with an empty stack.
		/// </summary>
		private Stack<NodeHistory> historyStack;

		/// <summary>
		///     Called when the background has been pressed.
		/// </summary>
		public event Action BackgroundPress;

		/// <summary>
		///     Called when an option has been pressed.
		/// </summary>
		public event Action OptionPress;

		/// <summary>
		///     Start is called before the first frame update.
		/// </summary>
		private void Start()
		{
			// A second controller removes itself so that Instance and the event subscriptions
			// point at one object.
			if (Instance != this)
			{
				DestroyImmediate(this.gameObject);
				return;
			}

			var appController = ApplicationController.Instance;
			if (appController && !appController.isDataLoaded)
			{
				appController.onDataLoaded += OnAppControllerDataLoaded;
			}
			else
			{
				OnPrepare();
			}
		}

		/// <summary>
		///     Called when the app controller data has been loaded.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		private void OnAppControllerDataLoaded(object sender, EventArgs e)
		{
			var appController = ApplicationController.Instance;
			appController.onDataLoaded -= OnAppControllerDataLoaded;
			OnPrepare();
		}

		/// <summary>
		/// Loads the conflict data, marks the controller ready, flushes the Ready listeners, then
		/// starts the conflict set in currentConflictId.
		/// </summary>
		private void OnPrepare()
		{
			Action<ChemistryConflictData> onLoaded = delegate(ChemistryConflictData dialogueData)
			{
				this.chemistryConflictData = dialogueData;
				this.isReady               = true;
				if (this.Ready != null)
				{
					this.Ready();
					// Cleared so that each listener runs at most once. Later subscribers are
					// called at once through SubscribeToOnReady.
					this.Ready = null;
				}
				
				StartConflict(currentConflictId);
			};
			Action<string> onFailed = delegate(string errorMsg)
			{
				Debug.LogError(errorMsg);
				// Otherwise the game will pause, because the game steps into the conflict. 
				// But the conflict is not there. So the game can no longer be continued.
				this.isRunning = false;
			};
			this.StartCoroutine(ChemistryConflictUtil.LoadChemistryConflictData(onLoaded, onFailed, currentConflictId));
		}

		/// <summary>
		///     Subscribes to on ready.
		/// </summary>
		/// <param name="onReady">On ready.</param>
		public static void SubscribeToOnReady(Action onReady)
		{
			// If no controller exists, the callback is dropped and never called.
			var controller = ChemistryConflictControllerDev.Instance;
			if (controller)
			{
				if (controller.isReady)
				{
					onReady();
				}
				else
				{
					controller.Ready += onReady;
				}
			}
		}

		/// <summary>
		///     Invokes the background press event.
		/// </summary>
		public void InvokeBackgroundPress()
		{
			if (this.BackgroundPress != null)
			{
				this.BackgroundPress();
			}
		}

		/// <summary>
		///     Invokes the option press event.
		/// </summary>
		/// <param name="nodeAnswer">Node answer.</param>
		public void InvokeOptionPress(ChemistryConflictNodeAnswerData nodeAnswer)
		{
			// Stored before the event fires, because the waiting RunConflict reads it right after
			// its yield resumes.
			this.connectionNodeData = nodeAnswer;
			if (this.OptionPress != null)
			{
				this.OptionPress();
			}
		}

		/// <summary>
		/// Stops any running coroutine and clears isRunning first, because StartConflict refuses to
		/// start while a conflict runs.
		/// </summary>
		public void Restart()
		{
			if (isRunning)
			{
				isRunning = false;
				StopAllCoroutines();
			}
			StartConflict(lastConflictId);
		}

		/// <summary>
		/// Pops the last answered node and reruns the same conflict from that node with the meter
		/// target saved for it.
		/// </summary>
		public void Back()
		{
			StopAllCoroutines();
			var nodeHistory = historyStack.Pop();
			var conflictData = chemistryConflictData.GetConflictDataById(lastConflictId);
			var conflictRunData = new ConflictRunData(conflictData, nodeHistory.nodeData.id, nodeHistory.chemistryValue);
			// Don't care what the conflict was previously.
			// Just assume we're back in the same conflict.
			currentConflictId = lastConflictId = conflictData.id;
			isRunning         = true;
			StartCoroutine(RunConflict(conflictRunData));
		}

		public void StartConflict(int conflictId)
		{
			// The history is reset even when the call returns early below.
			historyStack = new Stack<NodeHistory>();
			if (this.isRunning)
			{
				Debug.LogWarning($"Attempted to run conflict while one is already running.\n" +
				                 $"ATTEMPT: {conflictId}\n" +
				                 $"CURRENT: {currentConflictId}");
				return;
			}

			var conflictData = chemistryConflictData.GetConflictDataById(conflictId);
			if(conflictData == null)
			{
				Debug.LogWarning($"Conflict data does not exist.\n" +
				                 $"ID: {conflictId}");
				return;
			}

			currentConflictId = lastConflictId = conflictId;
			isRunning = true;
			StartCoroutine(RunConflict(new ConflictRunData(conflictData)));
		}

		/// <summary>
		/// Shows each node's messages one by one, each waiting for a background press, then shows
		/// its answers and waits for one. It follows the chosen connection until no node is left.
		/// </summary>
		private IEnumerator RunConflict(ConflictRunData conflictRunData)
		{
			this.currentConflictData = conflictRunData.conflictData;
			// Snaps the meter to its start value without animating, so a Back lands at the saved
			// value at once.
			chemistryConflictCanvas.chemistryMeter.SetTargetValue(conflictRunData.initialChemistryValue, false);

			//Set right and left speaker
			var leftSideSpeakers = ChemistryConflictUtil.GetSideSpeakers(conflictRunData.conflictData, chemistryConflictData.speakers, ChemistryConflictSpeakerSideType.LEFT);
			var rightSideSpeakers = ChemistryConflictUtil.GetSideSpeakers(conflictRunData.conflictData, chemistryConflictData.speakers, ChemistryConflictSpeakerSideType.RIGHT);
			LeftSpeaker = ChemistryConflictUtil.GetSpeakerListName(leftSideSpeakers);
			RightSpeaker = ChemistryConflictUtil.GetSpeakerListName(rightSideSpeakers);
		
			if (conflictRunData.DefaultEntryNode)
			{
				this.currentNodeData = this.currentConflictData.GetDefaultEntryNode();
			}
			else
			{
				this.currentNodeData = this.currentConflictData.GetNodeById(conflictRunData.entryNodeId);
			}

			chemistryConflictCanvas.ChemistryConflictPanelVisisble = true;

			//Loop through nodedata and set messages and answers.
			while (this.currentNodeData != null)
			{
				//If node has a message
				if (this.currentNodeData.HasMessages)
				{
					chemistryConflictCanvas.chemistryConflictPanel.OptionsVisible = false;
					chemistryConflictCanvas.chemistryConflictPanel.SpeechBubbleVisible = true;
					
					for (var i = 0; i < this.currentNodeData.messages.Count; i++)
					{
						var currentMessage = this.currentNodeData.messages[i];

						var isLeftSpeaking = false;
						// A speaker id not found among the speakers counts as right-side.
						for (var j = 0; j < currentConflictData.speakers.Count; ++j)
						{
							var speaker = this.currentConflictData.speakers[j];
							if (speaker.id == currentMessage.speakerId)
							{
								if (speaker.sideType == ChemistryConflictSpeakerSideType.LEFT)
								{
									isLeftSpeaking = true;
								}
								break;
							}
						}

						// Right-side speakers mirror the bubble with x scale -1.
						chemistryConflictCanvas.chemistryConflictPanel.SpeechBubbleScaleX = (!isLeftSpeaking ? -1f : 1f);

						chemistryConflictCanvas.chemistryConflictPanel.ClearText();

						//Set the text with the speaker swap
						var message = ChemistryConflictUtil.GetSpeakerReplacementMessage(currentMessage.text, chemistryConflictData.speakers);
						// Waits until typing finishes, or until a background press skips to the
						// full text.
						yield return chemistryConflictCanvas.chemistryConflictPanel.SetTargetText(message);
						yield return new WaitForChemistryConflictBackgroundPressDev();
					}

					chemistryConflictCanvas.chemistryConflictPanel.ClearText();
					chemistryConflictCanvas.chemistryConflictPanel.SpeechBubbleVisible = false;
					
				}

				if (this.currentNodeData.HasAnswers)
				{
					chemistryConflictCanvas.chemistryConflictPanel.ClearOptions();
					
					for (var i = 0; i < this.currentNodeData.answers.Count; i++)
					{
						var answer = this.currentNodeData.answers[i];
						var chemistryConflictOption = chemistryConflictCanvas.chemistryConflictPanel.AddOption();
						chemistryConflictOption.NodeAnswer = answer;

						var message = ChemistryConflictUtil.GetSpeakerReplacementMessage(answer.message.text, chemistryConflictData.speakers);
						chemistryConflictOption.OptionText = message;

						var isLeftAnswering = false;
						for (var j = 0; j < currentConflictData.speakers.Count; ++j)
						{
							var speaker = this.currentConflictData.speakers[j];
							if (speaker.id == answer.message.speakerId)
							{
								if (speaker.sideType == ChemistryConflictSpeakerSideType.LEFT)
								{
									isLeftAnswering = true;
								}
								break;
							}
						}

						chemistryConflictOption.ScaleX = (!isLeftAnswering ? -1f : 1f);
					}

					//Wait for an answer to be pressed. (InvokeOptionPress function was called)
					chemistryConflictCanvas.chemistryConflictPanel.OptionsVisible = true;
					yield return new WaitForChemistryConflictOptionPressDev();

					//If an option was pressed.
					if (this.connectionNodeData != null)
					{
						// The meter's current target is saved before this answer's impact is
						// added, so Back restores the value the node was shown with.
						historyStack.Push(new NodeHistory(currentNodeData, chemistryConflictCanvas.chemistryMeter.targetValue));
						chemistryConflictCanvas.chemistryConflictPanel.OptionsVisible = false;
						//Set the next node and chemistry.
						this.currentNodeData = this.currentConflictData.GetNodeById(connectionNodeData.connection.id);
						// Adds the answer's impact to the target, not to the animated value. For
						// example, target 3 with impact -2 moves the meter toward 1.
						float nextValue = chemistryConflictCanvas.chemistryMeter.targetValue + currentConflictData.GetChemistryImpact(connectionNodeData);
						chemistryConflictCanvas.chemistryMeter.SetTargetValue(nextValue);
						this.connectionNodeData = null;
					}
					else
					{
						this.currentNodeData = null;
					}
				}
				else
				{
					//if no answer nodes. End the conflict.
					this.currentNodeData = null;
				}
			}

			// Reached when the conflict ends normally. Stopping the coroutine from Restart or Back
			// skips this cleanup.
			this.currentConflictData = null;
			chemistryConflictCanvas.ChemistryConflictPanelVisisble = false;
			currentConflictId = -1;
			this.isRunning = false;
		}

		/// <summary>
		///     Gets a value indicating whether a conflict can be restarted.
		/// </summary>
		public bool CanRestart => lastConflictId != -1;
		
		/// <summary>
		///     Gets a value indicating whether a conflict can go back to the previous conflict node.
		/// </summary>
		public bool CanBack => historyStack.Count > 0;
		
		/// <summary>
		///     Gets a value indicating whether anything can be done with the controller.
		///     (i.e. it's safe to use)
		/// </summary>
		public static bool IsReady => Instance && Instance.isReady;
	}

	/// <summary>
	/// Start parameters for RunConflict. Without an entry node it uses the default entry node and
	/// an initial chemistry of 0.
	/// </summary>
	public class ConflictRunData
	{
		public readonly ConflictData conflictData;
		public readonly float initialChemistryValue;
		public readonly int entryNodeId = -1;

		public ConflictRunData(ConflictData conflictData)
		{
			this.conflictData = conflictData;
		}

		public ConflictRunData(ConflictData conflictData, int entryNodeId, float initialChemistryValue)
		{
			this.conflictData = conflictData;
			this.entryNodeId = entryNodeId;
			this.initialChemistryValue = initialChemistryValue;
		}

		/// <summary>
		/// Gets a value indicating whether the default entry node is used.
		/// </summary>
		public bool DefaultEntryNode => entryNodeId == -1;
	}

	public class NodeHistory
	{
		public readonly ChemistryConflictNodeData nodeData;
		public readonly float chemistryValue;

		public NodeHistory(ChemistryConflictNodeData nodeData, float chemistryValue)
		{
			this.nodeData = nodeData;
			this.chemistryValue = chemistryValue;
		}
	}
}

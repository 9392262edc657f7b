/*
 * Builds and animates the dialogue portraits on the left and right sides of a conversation.
 * Add*Speaker fetches a prefab from ChemistryConflictPrefabManager, parents it under that side's
 * transform with a growing offset, and records it in that side's list. AnimateIn* slides the whole
 * side container in from 800 units off its rest position, while AnimateOut* and
 * OnBeforeExpressionChange* queue motions on each tracked portrait and then empty the list. All
 * motions run through one MotionManager fetched or added in Awake, so Awake must run before any
 * animation call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.ChemistryConflict {
	/// <summary>
	/// A character formation that dynamically creates dialogue characters (portraits)
	/// </summary>
	public class ChemistryConflictDialogueCharacterFormation : MonoBehaviour {

		public RectTransform leftSideTransform;
		public RectTransform rightSideTransform;

		/// <summary>
		/// Per-slot spacing: the n-th portrait on a side (zero-based) is shifted by this offset
		/// times n.
		/// </summary>
		public Vector3 leftOffset;
		public Vector3 rightOffset;

		/// <summary>
		/// Filled only at runtime by the Add methods, so Unity does not save these lists with the
		/// scene.
		/// </summary>
		[System.NonSerialized]
		public List<DialogueCharacter> leftSideDialogueCharacters = new List<DialogueCharacter>();
		[System.NonSerialized]
		public List<DialogueCharacter> rightSideDialogueCharacters = new List<DialogueCharacter>();

		Mode.MotionManager motionManager;
		Vector3 leftSideInitialPosition;
		Vector3 rightSideInitialPosition;

		void Awake() {
			// Reuses a MotionManager already on this GameObject and adds one only if none exists.
			motionManager = GetComponent<Mode.MotionManager>();
			if (motionManager == null) {
				motionManager = gameObject.AddComponent<Mode.MotionManager>();
			}
			// Rest positions are captured once because AnimateIn* moves the side containers
			// themselves; each slide-in targets these stored values, not wherever the container
			// was left.
			leftSideInitialPosition = leftSideTransform.localPosition;
			rightSideInitialPosition = rightSideTransform.localPosition;
		}

		/// <summary>
		/// Adds the left speaker.
		/// </summary>
		///
		/// <param name="speakerType">Speaker type.</param>
		/// <param name="expressionType">Expression type.</param>
		public void AddLeftSpeaker(ChemistryConflictSpeakerType speakerType, DialogueExpressionType expressionType) {
			var prefabManager = ChemistryConflictPrefabManager.Instance;
			// The lookup falls back to the DEFAULT expression for the speaker; if that is missing
			// too it returns null and nothing is added, so the list count and later offsets stay
			// unchanged.
			var characterPrefab = prefabManager.GetDialogueCharacterPrefab(speakerType, expressionType);
			if (characterPrefab != null) {
				var newDialogueCharacter = InstantiateUtil.Instantiate(characterPrefab, null, leftSideTransform, false);
				// Count is read before Add, so with leftOffset (40,0,0) the first portrait gets no
				// shift and the third gets (80,0,0).
				newDialogueCharacter.currentTransform.localPosition += leftOffset * leftSideDialogueCharacters.Count;
				leftSideDialogueCharacters.Add(newDialogueCharacter);
			}
		}

		/// <summary>
		/// Adds the right speaker.
		/// </summary>
		///
		/// <param name="speakerType">Speaker type.</param>
		/// <param name="expressionType">Expression type.</param>
		public void AddRightSpeaker(ChemistryConflictSpeakerType speakerType, DialogueExpressionType expressionType) {
			var prefabManager = ChemistryConflictPrefabManager.Instance;
			var characterPrefab = prefabManager.GetDialogueCharacterPrefab(speakerType, expressionType);
			if (characterPrefab != null) {
				var newDialogueCharacter = InstantiateUtil.Instantiate(characterPrefab, null, rightSideTransform, false);
				newDialogueCharacter.currentTransform.localPosition += rightOffset * rightSideDialogueCharacters.Count;
				rightSideDialogueCharacters.Add(newDialogueCharacter);
			}
		}

		/// <summary>
		/// Animates the in left speakers.
		/// </summary>
		public void AnimateInLeftSpeakers() {
			var moveInMotion = new Mode.PositionMotion();
			// Places the container 800 units left of its rest position, e.g. rest x 100 gives a
			// start x of -700, then eases back to x 100 over 0.4 seconds.
			leftSideTransform.localPosition = leftSideInitialPosition - new Vector3(800, 0, 0);
			moveInMotion.SetParameters(leftSideInitialPosition, leftSideTransform.gameObject, true);
			moveInMotion.SetEaseEquation(Mode.Quadratic.easeOut);
			moveInMotion.duration = 0.4f;

			motionManager.Add(moveInMotion, true, true);
		}

		/// <summary>
		/// Animates out left speakers.
		/// </summary>
		public void AnimateOutLeftSpeakers() {
			for (int x = 0; x < leftSideDialogueCharacters.Count; x++) {
				var leftSideDialogueCharacter = leftSideDialogueCharacters[x];

				var moveOutMotion = new Mode.PositionMotion();
				// The target is the portrait's own current local position plus 800 on x, measured
				// inside its parent container.
				var finalPosition = leftSideDialogueCharacter.currentTransform.localPosition;
				moveOutMotion.SetParameters(finalPosition + new Vector3(800, 0, 0), leftSideDialogueCharacter.currentTransform, true);
				moveOutMotion.SetEaseEquation(Mode.Quadratic.easeOut);
				moveOutMotion.duration = 0.4f;
				// The lambda captures the local declared inside the loop, so each callback
				// destroys its own portrait rather than the last one.
				moveOutMotion.onComplete += () => {
					Destroy(leftSideDialogueCharacter.gameObject);
				};
				motionManager.Add(moveOutMotion, true, true);
			}
			// The list is emptied at once, so the portraits are no longer tracked; their
			// GameObjects are destroyed only when each motion completes, and a later Clear will
			// not reach them.
			leftSideDialogueCharacters.Clear();
		}

		/// <summary>
		/// Animates the in right speakers.
		/// </summary>
		public void AnimateInRightSpeakers() {
			var moveInMotion = new Mode.PositionMotion();
			// Subtracting (-800,0,0) adds 800, so the right container starts 800 units to the
			// right of its rest position.
			rightSideTransform.localPosition = rightSideInitialPosition - new Vector3(-800, 0, 0);
			moveInMotion.SetParameters(rightSideInitialPosition, rightSideTransform.gameObject, true);
			moveInMotion.SetEaseEquation(Mode.Quadratic.easeOut);
			moveInMotion.duration = 0.4f;

			motionManager.Add(moveInMotion, true, true);
		}

		/// <summary>
		/// Animates the out right speakers.
		/// </summary>
		public void AnimateOutRightSpeakers() {
			for (int x = 0; x < rightSideDialogueCharacters.Count; x++) {
				var rightSideDialogueCharacter = rightSideDialogueCharacters[x];
				var moveOutMotion = new Mode.PositionMotion();
				var finalPosition = rightSideDialogueCharacter.currentTransform.localPosition;
				moveOutMotion.SetParameters(finalPosition + new Vector3(800, 0, 0), rightSideDialogueCharacter.currentTransform, true);
				moveOutMotion.SetEaseEquation(Mode.Quadratic.easeOut);
				moveOutMotion.duration = 0.4f;
				moveOutMotion.onComplete += () => {
					Destroy(rightSideDialogueCharacter.gameObject);
				};
				motionManager.Add(moveOutMotion, true, true);
			}
			rightSideDialogueCharacters.Clear();
		}

		/// <summary>
		/// Changes the left speaker.
		/// </summary>
		public void OnBeforeExpressionChangeLeft() {
			for (int x = 0; x < leftSideDialogueCharacters.Count; x++) {
				var leftSideDialogueCharacter = leftSideDialogueCharacters[x];
				var expressionOutMotion = leftSideDialogueCharacter.GetExpressionOutMotion();
				motionManager.Add(expressionOutMotion, true, true);
			}
			// After this the side list is empty, so OnAfterExpressionChangeLeft acts only on
			// portraits added again via AddLeftSpeaker.
			leftSideDialogueCharacters.Clear();
		}

		/// <summary>
		/// Changes the left speaker part 2.
		/// </summary>
		public void OnAfterExpressionChangeLeft() {
			for (int x = 0; x < leftSideDialogueCharacters.Count; x++) {
				var leftSideDialogueCharacter = leftSideDialogueCharacters[x];
				// Alpha is forced to zero before the in-motion is queued, so the portrait starts
				// hidden.
				leftSideDialogueCharacter.canvasGroup.alpha = 0;
				var expressionInMotion = leftSideDialogueCharacter.GetExpressionInMotion();
				motionManager.Add(expressionInMotion, true, true);
			}
		}

		/// <summary>
		/// Changes the right speaker.
		/// </summary>
		public void OnBeforeExpressionChangeRight() {
			for (int x = 0; x < rightSideDialogueCharacters.Count; x++) {
				var rightSideDialogueCharacter = rightSideDialogueCharacters[x];
				var expressionOutMotion = rightSideDialogueCharacter.GetExpressionOutMotion();
				motionManager.Add(expressionOutMotion, true, true);
			}
			rightSideDialogueCharacters.Clear();
		}

		/// <summary>
		/// Changes the right speaker part 2.
		/// </summary>
		public void OnAfterExpressionChangeRight() {
			for (int x = 0; x < rightSideDialogueCharacters.Count; x++) {
				var rightSideDialogueCharacter = rightSideDialogueCharacters[x];
				rightSideDialogueCharacter.canvasGroup.alpha = 0;
				var expressionInMotion = rightSideDialogueCharacter.GetExpressionInMotion();
				motionManager.Add(expressionInMotion, true, true);
			}
		}


		/// <summary>
		/// Clears all current characters on the environment.
		/// </summary>
		public void Clear() {
			// Destroys every tracked portrait immediately, with no out-motion, then empties both
			// lists.
			for (int x = 0; x < leftSideDialogueCharacters.Count; x++) {
				Destroy(leftSideDialogueCharacters[x].gameObject);
			}
			for (int x = 0; x < rightSideDialogueCharacters.Count; x++) {
				Destroy(rightSideDialogueCharacters[x].gameObject);
			}
			leftSideDialogueCharacters.Clear();
			rightSideDialogueCharacters.Clear();
		}
	}
}

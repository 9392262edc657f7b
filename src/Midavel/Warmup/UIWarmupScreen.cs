/*
 * Coordinates the warmup screen: it holds references to the characters, speech bubbles, question
 * panel and other parts, and builds the screen's slide-in, slide-out and shake motions. The Escape
 * key and the back button both call GoBack. On the first story level, GoBack unloads subscenes and
 * returns to the start menu, then opens the story options once the scene has loaded. Otherwise it
 * unloads subscenes and goes to match setup. Background presses raise a persistent event and a
 * one-time event that is cleared right after it fires.
 */
using System;
using UnityEngine;
using Mode;
using UnityEngine.SceneManagement;
using Midavel.Warmup;

#pragma warning disable 649

namespace Midavel.Warmup
{
	public class UIWarmupScreen : MonoBehaviour
	{
		public RectTransform tutorialCharacterControllerContainer;
		public RectTransform container;
		public RectTransform messageContainer;
		public RectTransform answerGroupContainer;
		public RectTransform specialCharacterContainer;
		public UIBackgroundCatch backgroundCatch;
		public UIWarmupSpeechBubble teacherSpeechBubble;
		public UIWarmupSpeechBubble playerSpeechBubble;
		public UIWarmupQuestionPanel questionPanel;
		public UIWarmupAnswerGroup answerGroup;
		public UIWarmupWhirlpool whirlpool;
		public GameObject playerCharacterContainer;
		public GameObject teacherCharacterContainer;
		public GameObject backButtonObject;
		public RectTransform whiteFlashContainer;
		public Canvas mainCanvas;

		/// <summary>
		/// Invoked on every background press for as long as a handler stays subscribed.
		/// </summary>
		public event Action BackgroundPressed;
		/// <summary>
		/// Fired after BackgroundPressed and then set to null, so each registration runs at most
		/// once. A handler that re-registers itself during the call is also cleared.
		/// </summary>
		public event Action OneTimeBackgroundPressed;

		void Awake() 
		{
			// Camera.main is looked up by the MainCamera tag, so the canvas takes whichever tagged
			// camera exists when this object wakes.
			mainCanvas.worldCamera = Camera.main;
		}

		void Update()
		{
			if( Input.GetKeyDown( KeyCode.Escape ) ) {
				this.GoBack();
			}
		}

		private void GoBack()
		{
			var playerData = GameData.CurrentPlayer;
			var storyGameData = playerData.storyGame;
			if( storyGameData.IsFirstLevel() ) {
				var sceneLoader = SceneLoader.Instance;
				// Subscribed before GoToStartMenu is called, so the handler is in place when the
				// start menu scene finishes loading.
				sceneLoader.OnSceneLoaded += delegate() {
					var startMenuManager = Midavel.StartMenu.StartMenuManager.Instance;
					if( startMenuManager != null ) {
						startMenuManager.ShowStoryOptionsMenu();
					} else {
						Debug.LogError( "Cannot find start menu manager. Current scene: " + sceneLoader.currentScene );
					}
				};

				sceneLoader.UnloadAllSubscenes();
				sceneLoader.GoToStartMenu();
			} else {
				var sceneLoader = SceneLoader.Instance;
				sceneLoader.UnloadAllSubscenes();
				sceneLoader.GoToMatchSetup();
			}
		}

		public void UI_OnBackPressed()
		{
			this.GoBack();
		}

		/// <summary>
		/// Drops all pending one-time handlers without invoking them.
		/// </summary>
		public void ClearOneTimeBackgroundPressed()
		{
			this.OneTimeBackgroundPressed = null;
		}

		public void UI_OnBackgroundPressed()
		{
			if( this.BackgroundPressed != null ) {
				this.BackgroundPressed();
			}
			if( this.OneTimeBackgroundPressed != null ) {
				this.OneTimeBackgroundPressed();
				this.ClearOneTimeBackgroundPressed();
			}
		}
			
		/// <summary>
		/// Blanks both bubbles and hides the container; GetAnimateInMotion shows the container
		/// again when it starts.
		/// </summary>
		public void Startup()
		{
			this.teacherSpeechBubble.IndexText = string.Empty;
			this.teacherSpeechBubble.Text = string.Empty;
			this.playerSpeechBubble.IndexText = string.Empty;
			this.playerSpeechBubble.Text = string.Empty;

			this.container.gameObject.SetActive( false );
		}

		public IMotion GetAnimateInMotion()
		{
			var motion = new GroupMotion();

			motion.onStart += delegate() {
				this.container.gameObject.SetActive( true );
			};

			// The container slides from 900 units below, with the whole group activating it on
			// start.
			var slideInMotion = MotionUtil.GetSlideFromMotion( this.container.gameObject, new Vector3( 0f, -900f, 0f ), 0.3f );
			slideInMotion.SetEaseEquation( Quadratic.easeOut );
			motion.Add( slideInMotion );

			// All motions in the group run together over 0.6 s. The player rotates from 50 degrees
			// and slides from 400 units to its left, while the teacher rotates from -50 degrees
			// and slides from 400 units to its right.
			var player_spinInMotion = MotionUtil.GetRotateFromMotion( playerCharacterContainer, new Vector3( 0f, 0f, 50f ), 0.6f );
			motion.Add( player_spinInMotion );

			var player_slideInMotion = MotionUtil.GetSlideFromMotion( playerCharacterContainer, playerCharacterContainer.transform.localPosition + new Vector3( -400f, 0f, 0f ), 0.6f );
			player_slideInMotion.SetEaseEquation( Quadratic.easeOut );
			motion.Add( player_slideInMotion );

			var teacher_spinOutMotion = MotionUtil.GetRotateFromMotion( teacherCharacterContainer, new Vector3( 0f, 0f, -50f ), 0.6f );
			motion.Add( teacher_spinOutMotion );

			var teacher_slideOutMotion = MotionUtil.GetSlideFromMotion( teacherCharacterContainer, teacherCharacterContainer.transform.localPosition + new Vector3( 400f, 0f, 0f ), 0.6f );
			teacher_slideOutMotion.SetEaseEquation( Quadratic.easeOut );
			motion.Add( teacher_slideOutMotion );

			return motion;
		}

		public IMotion GetAnimateOutMotion()
		{
			var motion = new GroupMotion();

			// The container is hidden only after every motion in the group completes, including
			// the longer 0.6 s character slides.
			motion.onComplete += delegate() {
				this.container.gameObject.SetActive( false );
			};

			var slideOutMotion = MotionUtil.GetSlideToMotion( container.gameObject, new Vector3( 0f, -1600f, 0f ), 0.4f );
			slideOutMotion.SetEaseEquation( Quadratic.easeIn );
			motion.Add( slideOutMotion );

			var player_slideOutMotion = MotionUtil.GetSlideToMotion( playerCharacterContainer, playerCharacterContainer.transform.localPosition + new Vector3( 0f, -400f, 0f ), 0.6f );
			player_slideOutMotion.SetEaseEquation( Quadratic.easeOut );
			motion.Add( player_slideOutMotion );

			var teacher_slideOutMotion = MotionUtil.GetSlideToMotion( teacherCharacterContainer, teacherCharacterContainer.transform.localPosition + new Vector3( 0f, -400f, 0f ), 0.6f );
			teacher_slideOutMotion.SetEaseEquation( Quadratic.easeOut );
			motion.Add( teacher_slideOutMotion );

			// isOpen is checked when the motion is built, so the panel close is included only if
			// the panel was open at that moment.
			if( questionPanel.isOpen ) {
				var questionPanelCloseMotion = this.questionPanel.GetCloseScrollMotion();
				motion.Add( questionPanelCloseMotion );
			}

			return motion;
		}

		public IMotion GetShakeMotion()
		{
			var motion = new ShakeRotationMotion();
			// Shakes the container by 0.7 degrees around z, with repeatTotal set to 1.
			motion.SetParameters( new Vector3( 0.0f, 0.0f, 0.7f ), 0.6f, 0, container.gameObject );
			motion.repeatTotal = 1;
			return motion;
		}

		public bool BackButtonVisibility
		{
			set {
				backButtonObject.SetActive( value );
			}
		}
	}
}

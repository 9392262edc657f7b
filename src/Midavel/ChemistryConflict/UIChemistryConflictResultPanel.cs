/*
 * Shows the result card at the end of a conflict. Callers fill its texts and icon through the
 * setters, GetAnimateInMotion builds the reveal, and the button handlers leave through the scene
 * loader. Handlers that need the next scene set up register an OnSceneLoaded callback, which looks
 * up ChemistryConflictController.Instance again and sets its conflict id. When no non-story
 * conflict is left, the handlers show an error message instead of loading.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

using Mode;

using Midavel.StartMenu;

namespace Midavel.ChemistryConflict
{
	public class UIChemistryConflictResultPanel : UIBasePanel
	{
		// Fields
		[SerializeField]
		private TextMeshProUGUI leftSpeakerText;
		[SerializeField]
		private TextMeshProUGUI rightSpeakerText;
		[SerializeField]
		private TextMeshProUGUI conflictNameText;
		[SerializeField]
		private TextMeshProUGUI conflictCharacterText;
		[SerializeField]
		private TextMeshProUGUI resultText;
		[SerializeField]
		private Image resultIcon;
		[SerializeField]
		private GameObject resultGameObject;
		[SerializeField]
		private Image dimmerImage;

		[SerializeField]
		private GameObject playAgainButtonObject;

		[SerializeField]
		private RectTransform strikethroughTransform;

		public GameObject resolveNextConflictButtonObject;
		public GameObject selectConflictToResolveButtonObject;

		public UIErrorMessage errorMessage;

		// Methods

		public void UI_OnPlayAgainButtonPressed ()
		{
			var sceneLoader = SceneLoader.Instance;

			sceneLoader.GoToChemistryConflict ( true );

			ChemistryConflictController controller = ChemistryConflictController.Instance;
			// The id is read now, from the controller that exists before the load begins.
			var conflictIdToLoad = controller.ConflictId;

			sceneLoader.OnSceneLoaded += () =>
			{
				// The callback reads Instance again rather than reusing the controller captured
				// before loading.
				controller = ChemistryConflictController.Instance;

				controller.ConflictId = conflictIdToLoad;
			};
		}

		public void UI_ResolveNextConflictButtonPressed ()
		{
			var currentPlayer = GameData.CurrentPlayer;
			var storyGame = currentPlayer.storyGame;

			if ( storyGame.HasAnyNonStoryConflict )
			{
				var sceneLoader = SceneLoader.Instance;

				sceneLoader.GoToChemistryConflict ( true );

				sceneLoader.OnSceneLoaded += () =>
				{
					var controller = ChemistryConflictController.Instance;
					// GetChemistryConflict is called only once the scene has loaded, on the
					// storyGame captured when the button was pressed.
					controller.ConflictId = storyGame.GetChemistryConflict ().conflictId;
				};
			}
			else
			{
				errorMessage.SetText ( "No Conflicts", "You have already resolved all remaining conflicts" );
				errorMessage.AnimateIn ();
			}
		}

		public void UI_SelectConflictToResolveButtonPressed ()
		{
			var currentPlayer = GameData.CurrentPlayer;
			var storyGame = currentPlayer.storyGame;

			if ( storyGame.HasAnyNonStoryConflict )
			{
				var sceneLoader = SceneLoader.Instance;
				// Unlike the resolve-next handler, this reloads the conflict scene without setting
				// any conflict id.
				sceneLoader.GoToChemistryConflict ( true );
			}
			else
			{
				errorMessage.SetText ( "No Conflicts", "You have already resolved all remaining conflicts" );
				errorMessage.AnimateIn ();
			}
		}

		public void UI_OnMenuButtonPressed ()
		{
			var sceneLoader = SceneLoader.Instance;
			sceneLoader.GoToStartMenu ();

			// Once the start menu scene has loaded, it opens the story options menu.
			sceneLoader.OnSceneLoaded += () =>
			{
				var startMenu = StartMenuManager.Instance;

				startMenu.ShowStoryOptionsMenu ();
			};
		}

		// Properties
		public string LeftSpeakerText
		{
			set { leftSpeakerText.SetText ( value ); }
		}

		public string RightSpeakerText
		{
			set { rightSpeakerText.SetText ( value ); }
		}

		public string ConflictNameText
		{
			set { conflictNameText.SetText ( value ); }
		}

		public string ConflictCharacterText
		{
			set { conflictCharacterText.SetText ( value ); }
		}

		public string ResultText
		{
			set { resultText.SetText ( value ); }
		}

		public Sprite ResultIcon
		{
			get { return resultIcon.sprite; }
			set
			{
				resultIcon.sprite = value;
				// The icon is resized to the sprite's own size, so icons of different sizes are
				// not stretched.
				resultIcon.SetNativeSize ();
			}
		}

		public bool PlayAgainButtonVisibillity
		{
			set { playAgainButtonObject.SetActive ( value ); }
		}

		public IMotion GetAnimateInMotion ( bool conflictPassed )
		{
			GroupMotion group = new GroupMotion ();

			// The dimmer is made transparent and the panel shown when the group starts, not when
			// it is built.
			group.onStart += () =>
			{
				var color = dimmerImage.color;
				color.a = 0;
				dimmerImage.color = color;
				IsVisible = true;
			};

			AlphaImageMotion alphaMotion = new AlphaImageMotion ();
			// The dimmer fades to full alpha over 0.5 s after a 1 s delay, matching the card's
			// delay.
			alphaMotion.SetParameters ( 1f, dimmerImage );
			alphaMotion.startDelay = 1;
			alphaMotion.duration = 0.5f;

			group.Add ( alphaMotion );

			// The result card scales up from zero with an elastic overshoot over 1 s.
			ScaleMotion scaleMotion = MotionUtil.GetScaleFromMotion ( resultGameObject, Vector3.zero, 1f );
			scaleMotion.startDelay = 1;
			scaleMotion.SetEaseEquation ( Elastic.easeOut );

			group.Add ( scaleMotion );

			// On a pass, the strikethrough grows from zero width along x. On a fail, its width is
			// set to 0 at once so it stays hidden.
			if ( conflictPassed )
			{
				ScaleMotion strikethroughMotion = MotionUtil.GetScaleFromMotion ( strikethroughTransform.gameObject, new Vector3 ( 0, 1, 1 ), 1f );
				strikethroughMotion.startDelay = 1;
				strikethroughMotion.SetEaseEquation ( Quadratic.easeOut );

				group.Add ( strikethroughMotion );
			}
			else
			{
				var newScale = strikethroughTransform.localScale;
				newScale.x = 0;
				strikethroughTransform.localScale = newScale;
			}

			return group;
		}
	}
}

/*
 * Presents a character alert card. The property setters push sprites, colours and text into the
 * serialized Image and TextMeshPro references, and GetAnimateInMotion builds a slide-in for the
 * container. Several sprite setters also call SetNativeSize so the image takes the sprite's pixel
 * size, and the grade box background is then shrunk to 70% of that size.
 */
using Mode;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.StartMenu
{
	public class UICharacterAlertInfo : MonoBehaviour
	{
		public GameObject container;
		public GameObject gradeStatusBox;
		public GameObject conflictStausBox;

		// Avatar
		[SerializeField] private Image characterPortrait;
		[SerializeField] private Image portraitShading;

		// Grade Box
		[SerializeField] private Image gradeBoxBackground;
		[SerializeField] private GameObject gradeHighlight;
		[SerializeField] private TextMeshProUGUI gradeText;

		// Grade Status
		[SerializeField] private Image gradeStatusIcon;
		[SerializeField] private Image gradeStatusBackground;

		// Conflict Status
		[SerializeField] private Image conflictStatusIcon;
		[SerializeField] private Image conflictStatusBackground;

		public IMotion GetAnimateInMotion(float startDelay)
		{
			// The container starts 500 units to the left and slides back over 0.6 s with an
			// elastic ease. The motion is returned without being added to a MotionManager, so the
			// caller schedules it.
			PositionMotion motion = MotionUtil.GetSlideFromMotion(container, new Vector3(-500.0f, 0, 0), .6f, true);
			motion.SetEaseEquation(Elastic.easeOut);
			motion.startDelay = startDelay;

			return motion;
		}

		// GETTERS / SETTERS

		public Sprite CharacterPortrait
		{
			set
			{
				characterPortrait.sprite = value;
				characterPortrait.SetNativeSize();
			}
		}

		public Sprite PortraitShading
		{
			set
			{
				portraitShading.sprite = value;
			}
		}

		public Sprite GradeBoxBackground
		{
			set
			{
				gradeBoxBackground.sprite = value;
				gradeBoxBackground.SetNativeSize();
				// Scaling runs after SetNativeSize, so the box ends at 70% of the sprite's native
				// size; for example, a 200×100 sprite gives 140×70.
				RectTransform rt = gradeBoxBackground.transform as RectTransform;
				Vector2 size = rt.sizeDelta;
				size *= 0.7f;
				rt.sizeDelta = size;
			}
		}

		public bool GradeHighlightVisibility
		{
			set
			{
				gradeHighlight.SetActive(value);
			}
		}

		public string GradeText
		{
			set
			{
				gradeText.SetText(value);
			}
		}

		public Color GradeTextColor
		{
			set
			{
				gradeText.color = value;
			}
		}

		public Sprite GradeStatusIcon
		{
			set
			{
				gradeStatusIcon.sprite = value;
				gradeStatusIcon.SetNativeSize();
			}
		}

		public Color GradeStatusBackgroundColor
		{
			set
			{
				gradeStatusBackground.color = value;
			}
		}

		public Sprite ConflictStatusIcon
		{
			set
			{
				conflictStatusIcon.sprite = value;
				conflictStatusIcon.SetNativeSize();
			}
		}

		public Color ConflictStatusBackgroundColor
		{
			set
			{
				conflictStatusBackground.color = value;
			}
		}
	}
}

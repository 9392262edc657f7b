using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

namespace Midavel.ChemistryConflict
{
	public class UIChemistryConflictButton : MonoBehaviour
	{
		public event Action<UIChemistryConflictButton> Pressed;

		public CanvasGroup canvasGroup;
		public Transform currentTransform;
		public LayoutElement layoutElement;
		public Image backgroundImage;

		public GameObject normalBorder;
		public GameObject selectedBorder;

		public TextMeshProUGUI titleText;
		public TextMeshProUGUI conflictText;
		public Image characterPortraitImage;
		public Image selectedHighlightImage;

		/// <summary>
		///     Gets or sets the chemistry conflict identifier.
		/// </summary>
		/// <value>The chemistry conflict identifier.</value>
		public int ChemistryConflictId { get; set; }

		/// <summary>
		///     The index of the button as it appears in the list.
		/// </summary>
		[NonSerialized]
		public int buttonIndex;
		

		public bool fadeOutEffect;

		public float centerY;
		public Color fadeColor;

		/// <summary>
		///     Gets or sets a value indicating whether this instance is selected.
		/// </summary>
		/// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
		public bool IsSelected
		{
			get => isSelected;
			set
			{
				isSelected = value;
				normalBorder.SetActive(!isSelected);
				selectedBorder.SetActive(isSelected);
			}
		}

		/// <summary>
		///     Sets the title text.
		/// </summary>
		/// <value>The title text.</value>
		public string TitleText
		{
			set => this.titleText.SetText(value);
		}

		/// <summary>
		///     Sets the conflict text.
		/// </summary>
		/// <value>The conflict text.</value>
		public string ConflictText
		{
			set => this.conflictText.SetText(value);
		}

		/// <summary>
		///     Sets the background image.
		/// </summary>
		/// <value>The background image.</value>
		public Sprite BackgroundImage
		{
			set => this.backgroundImage.sprite = value;
		}

		public Sprite CharacterPortraitSprite
		{
			set
			{
				this.characterPortraitImage.sprite = value;
				characterPortraitImage.SetNativeSize();
			}
		}

		public float SelectedHighlightAmount
		{
			set
			{
				this.selectedHighlightAmount = value;
				var color = this.selectedHighlightImage.color;
				color.a = this.selectedHighlightAmount;
				this.selectedHighlightImage.color = color;
			}
		}

		private bool isSelected;

		private float selectedHighlightAmount;

		private float selectedHighlightPosition;

		private Vector2 initialPreferredSize;

		private Graphic[] graphics;
		private Color[] initialGraphicColors;

		private void Start()
		{
			// Sizes and colors are captured once here, and the fade effect scales and blends from
			// them.
			this.initialPreferredSize = new Vector2(layoutElement.preferredWidth, layoutElement.preferredHeight);
			this.graphics = GetComponentsInChildren<Graphic>();
			this.initialGraphicColors = new Color[this.graphics.Length];
			for (var i = 0; i < this.graphics.Length; ++i)
			{
				this.initialGraphicColors[i] = this.graphics[i].color;
			}
		}

		private void Update()
		{
			// Distances are authored for a 1536-pixel-high screen. On a 768-high screen they
			// halve, so the fade runs from 100 to 200.
			var pixelScale = Screen.height / 1536.0f;
			if (fadeOutEffect)
			{
				var distanceCenter = Mathf.Abs(this.centerY - this.currentTransform.position.y);
				// Fully opaque within 200 scaled units of centerY, fading to transparent at 400.
				var alpha          = FloatExtensions.Normalize(distanceCenter, (200 * pixelScale), (400 * pixelScale), 1.0f, 0.0f);
				this.canvasGroup.alpha = alpha;
				for (var i = 0; i < this.graphics.Length; ++i)
				{
					this.graphics[i].color = Color.Lerp(fadeColor, initialGraphicColors[i], alpha);
				}

				// Shrinks from full size at 150 scaled units to 80% at 350.
				var scale = FloatExtensions.Normalize(distanceCenter, (150.0f * pixelScale), (350.0f * pixelScale), 1.0f, 0.8f);
				this.layoutElement.preferredWidth  = scale * this.initialPreferredSize.x;
				this.layoutElement.preferredHeight = scale * this.initialPreferredSize.y;
			}

			if (isSelected)
			{
				this.selectedHighlightPosition += Time.deltaTime * 25.0f;
				// The highlight alpha pulses between 0 and 0.4.
				var sin = (Mathf.Sin(this.selectedHighlightPosition) + 1.0f) * 0.5f * 0.4f;
				SelectedHighlightAmount = sin;
			}
			else
			{
				this.selectedHighlightPosition = 0.0f;
				// After deselection, the highlight eases back toward zero.
				SelectedHighlightAmount        = Mathf.SmoothStep(this.selectedHighlightAmount, 0.0f, Time.deltaTime * 20.0f);
			}
		}

		/// <summary>
		///     Called when the button is pressed.
		/// </summary>
		public void OnPressed()
		{
			if (this.Pressed != null)
			{
				this.Pressed(this);
			}
		}
	}
}

/*
 * Explanation box with a scrollable text area. GetAnimateInMotion fades the box in while sliding
 * it vertically back to the resting position recorded in Startup. Height resizes the scroll area,
 * and OkPressed reports the OK button once.
 */
namespace Midavel.Training
{
    using UnityEngine;
    using TMPro;
    using UnityEngine.UI;


    using Mode;

    public class UITrainingExplanationPanel
        : UIBasePanel
    {
        public TextMeshProUGUI explanationText;
        public ScrollRect scrollRect;

        public System.Action OkPressed;

        Vector3 initialContainerPosition;
        RectTransform scrollRectTransform;

        #region MonoBehaviour Functions

        public override void Startup()
        {
            base.Startup();

            IsActive = true;
            IsVisible = false;

            this.initialContainerPosition = container.localPosition;

            // Cached so that Height can change the scroll area's size without casting each time.
            this.scrollRectTransform = this.scrollRect.transform as RectTransform;
        }

        #endregion


        #region UI Functions

        public void UIOnOkPressed()
        {
            if (this.OkPressed != null)
            {
                this.OkPressed();
            }

            // Cleared after it runs, so a second press does nothing. Callers must assign OkPressed
            // again each time the panel is shown.
            this.OkPressed = null;
        }

        #endregion

        public IMotion GetAnimateInMotion(float offset, float duration, float startDelay)
        {
            this.IsVisible = false;

            AlphaCanvasGroupMotion acgm = new AlphaCanvasGroupMotion();
            acgm.SetParameters(1, canvasGroup);
            acgm.duration = duration;

            // The container jumps by offset on y now, and the motion below moves it back to the
            // resting position.
            this.container.localPosition += new Vector3(0, offset, 0);

            PositionMotion pm = new PositionMotion();
            pm.SetParameters(this.initialContainerPosition, this.container.gameObject, true);
            pm.duration = duration;
            pm.SetEaseEquation(Quadratic.easeOut);

            GroupMotion gm = new GroupMotion();
            gm.Add(acgm, pm);

            gm.startDelay = startDelay;

            gm.onStart = () =>
            {
                this.IsVisible = true;
            };

            return gm;
        }

        public string ExplanationText
        {
            set
            {
                this.explanationText.SetText(value);
            }
        }

        public float Height
        {
            set
            {
                var sizeDelta = this.scrollRectTransform.sizeDelta;
                // sizeDelta.y equals the height only when the rect's top and bottom anchors
                // coincide; with stretched anchors it is added to the parent's height.
                sizeDelta.y = value;

                this.scrollRectTransform.sizeDelta = sizeDelta;
            }
        }
    }
}

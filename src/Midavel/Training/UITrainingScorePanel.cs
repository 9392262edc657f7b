/*
 * Keeps the in-training points and combo labels. Startup resets them and gives the points icon its
 * own material copy. The motion getters apply the new value immediately and return a group for a
 * motion manager to play: it pulses the label and, for points, also pulses and flashes the icon.
 */
using UnityEngine;
using TMPro;
using Mode;
using UnityEngine.UI;
using Common;

namespace Midavel.Training
{
    public sealed class UITrainingScorePanel : MonoBehaviour
    {
        public RectTransform pointsIconTransform;
        public Image pointsIconImage;
        public RectTransform pointsTextTransfrom;
        public TextMeshProUGUI pointsText;
        public RectTransform comboTextTransform;
        public TextMeshProUGUI comboText;

        /// <summary>
        /// Running total shown in the label, raised by one on each GetIncrementPointsTextMotion
        /// call.
        /// </summary>
        private int points = 0;
        /// <summary>
        /// Per-panel copy made in Startup, so flash changes do not affect the shared material. The
        /// flash setters and the increment motion need Startup to have run first.
        /// </summary>
        private Material pointsIconMaterial;
        private Vector3 animScale = new Vector3(1.4f, 1.4f, 1f);

        public void Startup()
        {
            PointsText = "0";
            ComboText = StringFormatUtil.GetCombo(0);

            pointsIconMaterial = new Material(pointsIconImage.material);
            pointsIconImage.material = pointsIconMaterial;

            PointsIconFlashColor = Color.white;
            PointsIconFlashAmount = 0f;
        }

        /// <summary>
        /// The count and text change when this is called, not when the returned motion plays. The
        /// label and icon jump to 1.4 scale and ease back elastically over 1.5 s, while the flash
        /// fades from 1 to 0 between 0.2 s and 0.5 s.
        /// </summary>
        public IMotion GetIncrementPointsTextMotion()
        {
            var motion = new GroupMotion();

            points += 1;
            PointsText = points.ToString();

            pointsIconTransform.localScale = animScale;
            pointsTextTransfrom.localScale = animScale;
            PointsIconFlashAmount = 1f;

            var iconMotion = new ScaleMotion();
            iconMotion.SetParameters(Vector3.one, pointsIconTransform);
            iconMotion.SetEaseEquation(Elastic.easeOut);
            iconMotion.duration = 1.5f;
            motion.Add(iconMotion);

            var scoreMotion = new ScaleMotion();
            scoreMotion.SetParameters(Vector3.one, pointsTextTransfrom);
            scoreMotion.SetEaseEquation(Elastic.easeOut);
            scoreMotion.duration = 1.5f;
            motion.Add(scoreMotion);

            var iconFlashMotion = new MaterialFloatPropertyMotion();
            iconFlashMotion.SetParameters(0f, pointsIconMaterial, "_FlashAmount");
            iconFlashMotion.startDelay = 0.2f;
            iconFlashMotion.duration = 0.3f;
            motion.Add(iconFlashMotion);

            motion.targetObject = pointsTextTransfrom;
            return motion;
        }

        /// <summary>
        /// The text changes immediately; only the 1.4-to-1 scale pulse waits for the returned
        /// motion.
        /// </summary>
        public IMotion GetChangeComboTextMotion(string comboText)
        {
            var motion = new GroupMotion();

            ComboText = comboText;
            comboTextTransform.localScale = animScale;

            var scaleMotion = new ScaleMotion();
            scaleMotion.SetParameters(Vector3.one,  comboTextTransform);
            scaleMotion.SetEaseEquation(Elastic.easeOut);
            scaleMotion.duration = 1.5f;
            motion.Add(scaleMotion);

            motion.targetObject = comboTextTransform;
            return motion;
        }

        public string PointsText
        {
            set
            {
                pointsText.SetText(value);
            }
        }

        public string ComboText
        {
            set
            {
                comboText.SetText(value);
            }
        }

        public Vector3 PointsIconPosition
        {
            get { return pointsIconTransform.position; }
        }

        public Color PointsIconFlashColor
        {
            set
            {
                pointsIconMaterial.SetColor("_FlashColor", value);
            }
        }

        public float PointsIconFlashAmount
        {
            set
            {
                pointsIconMaterial.SetFloat("_FlashAmount", value);
            }
        }
    }
}

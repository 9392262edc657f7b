/*
 * Shows one marker image per training question and colours each marker as right or wrong once it
 * is answered. SetProgressTargetCount sizes the row and lays it out once. AddProgress then returns
 * a bounce-and-colour motion for the next marker in order. ResetProgress sets the count back to
 * zero and restores every marker to the normal colour.
 */
using System;
using System.Collections.Generic;
using Mode;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.Training
{
    public class UITrainingProgress : UIBasePanel
    {
        private const int MAX_PROGRESS_IMAGES = 20;

        [SerializeField]
        private Image ImagePrefab;
        [SerializeField]
        private ContentSizeFitter sizeFitter;
        [SerializeField]
        private HorizontalLayoutGroup layoutGroup;

        public Color normalColor = Color.white;
        public Color correctColor = Color.green;
        public Color incorrectColor = Color.red;

        /// <summary>
        /// Marker images in order; index i is the marker for answer number i + 1.
        /// </summary>
        private List<Image> progressImages = new List<Image>();

        public int ProgressCount
        {
            get; private set;
        }

        /// <summary>
        /// A target count of zero or less, or above 20, is treated as 20, so 0 and 25 both give 20
        /// markers.
        /// </summary>
        public void SetProgressTargetCount(int targetCount)
        {
            if (targetCount <= 0 || targetCount > MAX_PROGRESS_IMAGES) {
                targetCount = MAX_PROGRESS_IMAGES;
            }

            // Moving each kept marker to the end in list order makes sibling order match list
            // order before the layout is rebuilt.
            for (int i = 0; i < progressImages.Count; i++)
            {
                var progressImage = progressImages[i];

                progressImage.transform.SetAsLastSibling();
            }

            while (targetCount < progressImages.Count)
            {
                var obj = progressImages.PopLast();

                Destroy(obj.gameObject);
            }
            
            while (targetCount > progressImages.Count)
            {
                var obj = Instantiate(ImagePrefab, container, false);

                progressImages.Add(obj);

                // Names get a suffix equal to the marker's count at creation, e.g. the third
                // marker gets 3.
                obj.name = ImagePrefab.name + progressImages.Count;
            }

            sizeFitter.enabled = true;
            layoutGroup.enabled = true;

            // The layout is enabled only for this forced rebuild and then disabled, so marker
            // positions stay fixed; later scale changes and sibling moves in AddProgress do not
            // shift the neighbours.
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());

            sizeFitter.enabled = false;
            layoutGroup.enabled = false;
        }

        public IMotion AddProgress(bool isCorrect, float animDuration, float bounceScale)
        {
            // The count grows even when no marker exists for the new index; in that case null is
            // returned and nothing is animated.
            ProgressCount += 1;

            var color = isCorrect ? correctColor : incorrectColor;

            var index = ProgressCount - 1;

            if (!progressImages.HasIndex<Image>(index))
            {
                return null;
            }

            var progressImage = progressImages[index];

            var progressObject = progressImage.gameObject;

            var groupMotion = new GroupMotion();

            var scaleSequenceMotion = new SequenceMotion();

            var scaleMotion = new ScaleMotion();
            // With animDuration 1, the marker grows to bounceScale over 0.2, waits 0.3, then
            // returns to unit scale over 0.5, while its colour changes over 0.5.
            scaleMotion.SetParameters(new Vector3(bounceScale, bounceScale, bounceScale), progressObject);
            scaleMotion.duration = animDuration * 0.2f;
            scaleMotion.SetEaseEquation(Quadratic.easeOut);
            scaleMotion.onStart = () => {
                // Drawing the marker last puts it on top of its neighbours while it is enlarged.
                progressObject.transform.SetAsLastSibling();
            };

            var scaleMotion2 = new ScaleMotion();
            scaleMotion2.SetParameters(Vector3.one, progressObject);
            scaleMotion2.startDelay = animDuration * 0.3f;
            scaleMotion2.duration = animDuration * 0.5f;
            scaleMotion2.SetEaseEquation(Quadratic.easeIn);

            scaleSequenceMotion.Add(scaleMotion, scaleMotion2);

            var colorMotion = new ColorImageMotion();
            colorMotion.SetParameters(color, progressImage);
            colorMotion.duration = animDuration * 0.5f;
            colorMotion.SetEaseEquation(Bounce.easeOut);

            groupMotion.Add(scaleSequenceMotion, colorMotion);

            return groupMotion;
        }

        public void ResetProgress()
        {
            ProgressCount = 0;

            for (int i = 0; i < progressImages.Count; i++)
            {
                var progressImage = progressImages[i];
                progressImage.color = normalColor;
            }
        }
    }
}

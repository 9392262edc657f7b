/*
 * Shows a pop-up error message with a title and description. AnimateIn builds a GroupMotion on the
 * parent MotionManager that rotates and slides the container into place, holds it for a time
 * scaled by text length, and then hides it. A sound plays when the motion starts unless sfxName is
 * NONE. Clicking the message hides the container at once and asks the MotionManager to remove its
 * motion.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Mode;

namespace Midavel
{
    public class UIErrorMessage : MonoBehaviour, IPointerClickHandler
    {
        public TextMeshProUGUI titleText;
        public TextMeshProUGUI descriptionText;

        public Image iconImage;

        public GameObject containerObject;

        public SfxName sfxName = SfxName.ERROR_MESSAGE;

        public void SetText(string title, string description)
        {
            titleText.text = title;
            descriptionText.text = description;
        }

        public void AnimateIn(float startDelay = 0f)
        {
            // Hidden at once so the start pose is not seen during startDelay, and onStart shows it
            // again.
            containerObject.SetActive(false);

            var refTransform = containerObject.transform as RectTransform;

            var motionManager = GetComponentInParent<MotionManager>();

            var textLength = descriptionText.text.Length + titleText.text.Length;

            GroupMotion groupMotion = new GroupMotion();
            groupMotion.targetObject = containerObject;
            groupMotion.startDelay = startDelay;
            // Display time is 0.05 s per character with a 2 s floor: 30 characters gives 2 s and
            // 60 gives 3 s.
            groupMotion.duration = Mathf.Max(textLength * 0.05f, 2f);
            groupMotion.endDelay = 0.5f;

            var rotationMotion = new RotationMotion();
            // Rotation and position both ease toward zero, that is upright and centred, from the
            // start pose set at the end of this method.
            rotationMotion.SetParameters(Vector3.zero, containerObject, isLocal: true);
            rotationMotion.SetEaseEquation(Quadratic.easeOut);
            rotationMotion.duration = 0.3f;

            var anchoredPositionMotion = new AnchoredPositionMotion();
            anchoredPositionMotion.SetParameters(Vector2.zero, refTransform);
            anchoredPositionMotion.SetEaseEquation(Quadratic.easeOut);
            anchoredPositionMotion.duration = 0.3f;

            groupMotion.onStart = () => {
                containerObject.SetActive(true);

                if (sfxName != SfxName.NONE) {
                    var sfxManager = SfxManager.Instance;
                    sfxManager.PlayAudio(sfxName, 0.2f, 1f);
                }
            };
            // Hides the container once the display time and the 0.5 s endDelay have run.
            groupMotion.onComplete = () => {
                containerObject.SetActive(false);
            };

            groupMotion.Add(rotationMotion);
            groupMotion.Add(anchoredPositionMotion);

            motionManager.Add(groupMotion, removeOverlaps: true);

            // The start pose is 150 units down and tilted -6 degrees about z, and the two motions
            // ease it back to zero.
            refTransform.anchoredPosition = new Vector3(0f, -150f, 0f);
            refTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, -6));
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            containerObject.SetActive(false);

            var motionManager = GetComponentInParent<MotionManager>();
            // Removes motions for containerObject, the group motion's target, so the message does
            // not keep animating after it is dismissed.
            motionManager.Remove(containerObject);
        }
    }
}

/*
 * Shows one opponent slot in the tournament tower in one of three looks: not played (dimmed),
 * beaten (beaten colors plus a stamp object made from a prefab) or current (the background color
 * captured at Awake and a white portrait). The Set methods switch looks at once. The AnimateIn
 * methods also queue a short tween on the nearest MotionManager among the parents, so one must
 * exist there. The stamp is tracked in one field, and SetUnPlayed and SetCurrent destroy it when
 * it is present.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Midavel.MatchSetup
{
	public class UITournamentTowerLabel: MonoBehaviour
	{
        public GameObject BeatenLabelPrefab;
        public Image portraitImage;
        public Image backgroundImage;
        public TextMeshProUGUI nameText;
        public Color notPlayedPortraitColor;
        public Color notPlayedBackgroundColor;
        public Color beatenPortraitColor;
        public Color beatenBackgroundColor;
        public Color activeBackgroundColor;
        private GameObject beatenLabelObject;
        private Transform currentTransform;

        public void Awake()
        {
            // Whatever color the background image holds at Awake becomes the active color,
            // replacing any inspector value, so later state changes can restore it.
            activeBackgroundColor = backgroundImage.color;
            currentTransform = transform;
        }

        public void AnimateInBeaten()
        {
            portraitImage.color = beatenPortraitColor;
            backgroundImage.color = beatenBackgroundColor;

            beatenLabelObject = Instantiate(BeatenLabelPrefab, transform);
            var beatenLabelTransform = beatenLabelObject.transform;

            var motionManager = GetComponentInParent<Mode.MotionManager>();
            var stampMotion = new Mode.GroupMotion();
            var stampRotationMotion = new Mode.RotationMotion();
            stampRotationMotion.SetParameters(Vector3.zero, beatenLabelObject, true);
            stampRotationMotion.duration = 0.2f;
            var stampScaleMotion = new Mode.ScaleMotion();
            stampScaleMotion.SetParameters(Vector3.one, beatenLabelObject);
            stampScaleMotion.SetEaseEquation(Mode.Bounce.easeOut);
            stampScaleMotion.duration = 0.2f;

            // The stamp starts at 2.5 times size and tilted 10 degrees, and the two tweens bring
            // it back to scale one and zero rotation over 0.2 seconds, so it looks slammed down.
            beatenLabelTransform.localScale = Vector3.one * 2.5f;
            beatenLabelTransform.localRotation = Quaternion.Euler(0, 0, -10);
            stampMotion.Add(stampRotationMotion);
            stampMotion.Add(stampScaleMotion);
            motionManager.Add(stampMotion, true, true);
        }

        public void AnimateInCurrent()
        {
            backgroundImage.color = activeBackgroundColor;
            portraitImage.color = Color.white;
            nameText.alpha = 1;

            var motionManager = GetComponentInParent<Mode.MotionManager>();
            var scaleMotion = new Mode.ScaleMotion();
            scaleMotion.SetParameters(Vector3.one, gameObject);
            scaleMotion.SetEaseEquation(Mode.Elastic.easeOut);
            scaleMotion.duration = 0.3f;

            // Widening x to 1.5 before the elastic tween back to scale one makes the label wobble
            // as it becomes current.
            currentTransform.localScale = new Vector3(1.5f, 1f, 1f);
            motionManager.Add(scaleMotion, true, true);
        }

        public void SetUnPlayed()
        {
            if (beatenLabelObject != null)
            {
                Destroy(beatenLabelObject);
            }
            portraitImage.color = notPlayedPortraitColor;
            backgroundImage.color = notPlayedBackgroundColor;
            nameText.alpha = .5f;
        }

        public void SetPlayed()
        {
            portraitImage.color = beatenPortraitColor;
            backgroundImage.color = beatenBackgroundColor;
            nameText.alpha = .5f;

            beatenLabelObject = Instantiate(BeatenLabelPrefab, transform);
        }

        public void SetCurrent()
        {
            if (beatenLabelObject != null)
            {
                Destroy(beatenLabelObject);
            }
            // Name text alpha is left unchanged, so a label dimmed earlier keeps a half-faded name
            // until AnimateInCurrent sets it back to 1.
            backgroundImage.color = activeBackgroundColor;
            portraitImage.color = Color.white;
        }
	}
}

/*
 * Updates the team position display in one call: the uppercased position name goes to the name
 * container, the icon goes to the icon container, and the background sprite is swapped. Name and
 * icon get the same direction, so both lists scroll together. AnimateIn pops the label in with an
 * elastic scale.
 */
using UnityEngine;
using UnityEngine.UI;
using Midavel.Match;
using System.Linq;
using TMPro;

namespace Midavel.MatchSetup {
    public class UISetupTeamPositionLabel : MonoBehaviour {

        [System.Serializable]
        public class SetupTeamPositionBackgroundAsset {
            public MatchPositionType positionType;
            public Sprite sprite;
        }
        
        public UISetupTeamPositionIconContainer iconContainer;
        public UISetupTeamPositionNameContainer nameLabel;
        public Image backgroundImage;
        public SetupTeamPositionBackgroundAsset[] backgroundAssets;

        public void SetValue (MatchPositionType positionType, int direction = 0, bool isAnimated = false) {
            string value = StringsManager.GetCharacterPositionType(positionType);
            nameLabel.AddName(value.ToUpper(), direction, isAnimated);
            iconContainer.AddIcon(positionType, direction, isAnimated);

            // backgroundAssets must hold an entry for each position type shown, because the
            // matched entry's sprite is read without a check.
            SetupTeamPositionBackgroundAsset asset = backgroundAssets.FirstOrDefault(x => x.positionType == positionType);
            backgroundImage.sprite = asset.sprite;
        }


        public void AnimateIn (float startDelay) {
            Mode.MotionManager motionManager = GetComponentInParent<Mode.MotionManager>();
            Transform transform = gameObject.transform;
            Mode.ScaleMotion scaleMotion = new Mode.ScaleMotion();
            scaleMotion.SetParameters(Vector3.one, gameObject);
            scaleMotion.SetEaseEquation (Mode.Elastic.easeOut);
            scaleMotion.duration = 0.2f;
            scaleMotion.startDelay = startDelay;
            scaleMotion.onStart = () => {
                gameObject.SetActive(true);
            };
            // The scale is set to 1.2 and the object hidden before the motion is queued. After
            // startDelay, onStart reactivates it and it settles to unit scale over 0.2 seconds.
            transform.localScale = Vector3.one*1.2f;
            gameObject.SetActive(false);
            motionManager.Add(scaleMotion, true, true);
        }
    }

}

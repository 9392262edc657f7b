/*
 * Shows one character's name, five attribute bars and skill name, and overlays enhancement values
 * on those bars. SetAttributes clears the bars, writes the base values and pushes the name and
 * skill as new pages in the given direction. SetEnhancements writes base-plus-enhancement totals
 * to the same five bars, while SetEnhancementValue updates one bar found by attribute type. A
 * total of exactly 4 counts as maxed out. AnimateIn slides the panel in from 300 units to the
 * right.
 */
using System.Linq;
using Mode;
using Midavel.Match;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.MatchSetup
{
    public class UISetupTeamCharacterAttributePanel : MonoBehaviour
    {
        public UISetupTeamCharacterNameContainer nameLabel;

        public UITeamCharacterEnhancementAttributeBar speedAttribute;
        public UITeamCharacterEnhancementAttributeBar staminaAttribute;
        public UITeamCharacterEnhancementAttributeBar tackleAttribute;
        public UITeamCharacterEnhancementAttributeBar tricksAttribute;
        public UITeamCharacterEnhancementAttributeBar accuracyAttribute;
        /// <summary>
        /// Only SetEnhancementValue searches this array, by attributeType; the other methods use
        /// the five named fields instead.
        /// </summary>
        public UITeamCharacterEnhancementAttributeBar[] enhancementAttributes;

        public UISetupTeamCharacterSkillAttributeLabel skillAttribute;

        public void SetAttributes(GameCharacterData attributeData, int direction = 0, bool isAnimated = false)
        {
            nameLabel.AddName(attributeData.name.ToUpper(), direction, isAnimated);

            speedAttribute.ClearValues();
            staminaAttribute.ClearValues();
            tackleAttribute.ClearValues();
            tricksAttribute.ClearValues();
            accuracyAttribute.ClearValues();

            speedAttribute.SetAttributeValue(attributeData.speed, isAnimated);
            staminaAttribute.SetAttributeValue(attributeData.stamina, isAnimated);
            tackleAttribute.SetAttributeValue(attributeData.tackle, isAnimated);
            tricksAttribute.SetAttributeValue(attributeData.tricks, isAnimated);
            accuracyAttribute.SetAttributeValue(attributeData.accuracy, isAnimated);

            // The skill name comes from StringsManager by ability type and is upper-cased like the
            // character name.
            var skillName = StringsManager.GetCharacterAbilityName(attributeData.abilityType).ToUpper();
            skillAttribute.AddName(skillName, direction, isAnimated);
        }

        public void SetEnhancements(GameCharacterData attributeData, PlayerTeamCharacterEnhancementData enhancementData, int direction = 0, bool isAnimated = false)
        { 
            // Each total is the base value plus the enhancement, so speed 2 plus enhancement 2
            // gives 4, which also shows the maxed-out message.
            var speedValue = attributeData.speed + enhancementData.speed;
            var staminaValue = attributeData.stamina + enhancementData.stamina;
            var tackleValue = attributeData.tackle + enhancementData.tackle;
            var tricksValue = attributeData.tricks + enhancementData.tricks;
            var accuracyValue = attributeData.accuracy + enhancementData.accuracy;

            speedAttribute.SetEnhancementValue(speedValue, isAnimated);
            staminaAttribute.SetEnhancementValue(staminaValue, isAnimated);
            tackleAttribute.SetEnhancementValue(tackleValue, isAnimated);
            tricksAttribute.SetEnhancementValue(tricksValue, isAnimated);
            accuracyAttribute.SetEnhancementValue(accuracyValue, isAnimated);

            // The message shows only when a total equals exactly 4; any other total hides it.
            speedAttribute.SetMaxxedOutMessageVisible(speedValue == 4);
            staminaAttribute.SetMaxxedOutMessageVisible(staminaValue == 4);
            tackleAttribute.SetMaxxedOutMessageVisible(tackleValue == 4);
            tricksAttribute.SetMaxxedOutMessageVisible(tricksValue == 4);
            accuracyAttribute.SetMaxxedOutMessageVisible(accuracyValue == 4);
        }

        public void SetEnhancementValue(MatchCharacterAttributeType attributeType, int value, bool isAnimated = false)
        {
            // Unlike SetEnhancements, value goes to the bar unchanged and is compared with 4
            // directly, so it must already be the full total; FirstOrDefault gives null for a type
            // not in enhancementAttributes.
            var attribute = enhancementAttributes.FirstOrDefault(x => x.attributeType == attributeType);

            attribute.SetEnhancementValue(value, isAnimated);
            attribute.BounceTab();

            // Here the maxed-out message is animated in instead of simply made visible, and this
            // method never hides it.
            if (value == 4) {
                attribute.AnimateInMaxxedOutMessage();
            }
        }

        public void AnimateIn(float startDelay = 0f)
        {
            var motionManager = GetComponentInParent<MotionManager>();
            var currentTransform = transform as RectTransform;

            var positionMotion = new AnchoredPositionMotion();
            // The resting position is taken before the offset below, so the panel slides left back
            // into place.
            positionMotion.SetParameters(currentTransform.anchoredPosition, currentTransform);
            positionMotion.SetEaseEquation(Back.easeOut);
            positionMotion.duration = 0.3f;
            positionMotion.startDelay = startDelay;
            positionMotion.onStart = () => {
                gameObject.SetActive(true);
            };

            gameObject.SetActive(false);
            // The panel is deactivated and moved 300 units right, and the motion's onStart
            // reactivates it once startDelay has passed.
            currentTransform.anchoredPosition += Vector2.right * 300f;

            motionManager.Add(positionMotion, removeOverlaps: true);
        }
    }
}

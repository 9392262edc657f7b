/*
 * Pulses an Image's alpha while the Image draws with its own copy of its material, which has
 * _FlashAmount set to 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Midavel
{
    public sealed class UIWhitePulse : MonoBehaviour
    {
        public Image targetImage;
        public float currentValue;
        public float pulseSpeed = 0.1f;
        public float pulseAmount = 0.5f;

        Material currentMaterial;
        Color imageColor;

        void Awake(){
            // Copying the material keeps the property change off the material that other images
            // share.
            this.currentMaterial = new Material(targetImage.material);
            this.currentMaterial.SetFloat("_FlashAmount", 1);
            this.imageColor = targetImage.color;

            targetImage.material = this.currentMaterial;
        }

        void Update()
        {
            this.currentValue += this.pulseSpeed;
            // |sin| repeats every π, so at the default 0.1 per frame a pulse lasts about 31
            // frames, with alpha between 0 and pulseAmount.
            imageColor.a = Mathf.Abs(Mathf.Sin(this.currentValue)) * this.pulseAmount;
            targetImage.color = this.imageColor;
        }
    }
}

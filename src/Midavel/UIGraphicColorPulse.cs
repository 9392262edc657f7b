/*
 * Moves a Graphic's colour back and forth between its Awake colour and pulseColor along a sine
 * wave, optionally keeping the current alpha. The two Set methods freeze it at either end, and
 * disabling restores the starting colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Midavel
{
    public class UIGraphicColorPulse : MonoBehaviour
    {
        [SerializeField, HideInInspector]
        Graphic graphic;

        public bool ignoreAlpha;
        public bool isPulsing = true;
        public Color pulseColor = Color.white;
        public float pulseSpeed = 5.0f;

        Color initialColor;
        float pulsePosition;

        void Awake()
        {
            this.graphic = this.GetComponent<Graphic>();
            this.initialColor = this.graphic.color;
        }

        void Update()
        {
            if (this.graphic == null || !this.isPulsing)
            {
                return;
            }

            pulsePosition += Time.deltaTime * pulseSpeed;
            float pulse = Mathf.Sin(pulsePosition);
            // Maps sine's -1..1 range onto 0..1: position 0 gives 0.5, and π/2 gives 1, which is
            // full pulseColor. At pulseSpeed 5, one cycle takes about 1.26 s.
            pulse = (pulse + 1) * 0.5f;

            Color pulsing = Color.Lerp(initialColor, pulseColor, pulse);

            if (ignoreAlpha)
            {
                pulsing.a = this.graphic.color.a;
            }

            this.graphic.color = pulsing;
        }

        public void SetInitialColor()
        {
            this.graphic.color = initialColor;
            this.pulsePosition = 0;
            this.isPulsing = false;
        }

        public void SetPulseColor()
        {
            this.graphic.color = this.pulseColor;
            // π/2 is the sine peak, so if pulsing resumes it starts from the pulse colour already
            // shown.
            this.pulsePosition = Mathf.PI / 2;
            this.isPulsing = false;
        }

        void OnDisable()
        {
            if (ignoreAlpha)
            {
                // Keeps whatever alpha other code has set, so only the RGB is reset.
                initialColor.a = this.graphic.color.a;
            }

            this.graphic.color = initialColor;
        }
    }
}

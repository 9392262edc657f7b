/*
 * The same sine colour pulse as the Graphic version, applied to a required Image and running
 * whenever the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Midavel
{
    [RequireComponent(typeof(Image))]
    public class UIImageColorPulse : MonoBehaviour
    {
        [SerializeField, HideInInspector]
        Image image;

        public Color pulseColor = Color.yellow;
        public float pulseSpeed = 2.0f;
        public bool ignoreAlpha = true;

        Color initialColor;
        float pulsePosition;

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset. The hidden
        /// serialized field then carries the reference into play, where Awake reads it.
        /// </summary>
        void Reset()
        {
            this.image = this.GetComponent<Image>();
        }

        void Awake()
        {
            this.initialColor = this.image.color;
        }

        void Update()
        {
            // The default speed of 2 gives one full cycle about every 3.14 s.
            this.pulsePosition += Time.deltaTime * pulseSpeed;
            float pulse = Mathf.Sin(pulsePosition);
            pulse = (pulse + 1) * 0.5f;

            Color pulsing = Color.Lerp(initialColor, pulseColor, pulse);

            if (ignoreAlpha)
            {
                pulsing.a = this.image.color.a;
            }

            this.image.color = pulsing;
        }

        void OnDisable()
        {
            if (ignoreAlpha)
            {
                initialColor.a = this.image.color.a;
            }

            this.image.color = initialColor;
        }
    }
}

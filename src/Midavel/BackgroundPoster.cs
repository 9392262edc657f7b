/*
 * Shows a sprite on a poster through an Image, a SpriteRenderer or both, whichever sits on the
 * same GameObject. Awake caches the poster's RectTransform and these renderers before the Sprite
 * setter is used.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Midavel
{
    public class BackgroundPoster : MonoBehaviour
    {
        public BackgroundPosterType type = BackgroundPosterType.NONE;

        [System.NonSerialized]
        public RectTransform currentTransform;

        [System.NonSerialized]
        private Image image;

        [System.NonSerialized]
        private SpriteRenderer spriteRenderer;

        private void Awake()
        {
            currentTransform = transform as RectTransform;
            image = GetComponent<Image>();
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public Sprite Sprite
        {
            set
            {
                // Each renderer is written only if Awake found it, so before Awake the setter does
                // nothing. The Image is also resized to the sprite's native size.
                if (image != null)
                {
                    image.sprite = value;
                    image.SetNativeSize();
                }
                if (spriteRenderer != null)
                {
                    spriteRenderer.sprite = value;
                }
            }
        }
    }
}

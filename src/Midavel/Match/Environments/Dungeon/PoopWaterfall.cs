/*
 * Scrolls the renderer's main texture offset by offsetSpeed per second; the default (0, 2) adds 2
 * to the y offset each second. Start picks either the shared material, which then moves for every
 * renderer using it, or this renderer's own instance.
 */
using UnityEngine;

namespace Midavel.Match.Environments.Dungeon
{
    public class PoopWaterfall : MonoBehaviour
    {
        public bool useSharedMaterial;

        public Vector2 offsetSpeed = new Vector2(0, 2f);

        [System.NonSerialized]
        public Renderer currentRenderer;

        private Material material;

        private void Start()
        {
            currentRenderer = GetComponent<Renderer>();

            if (useSharedMaterial)
            {
                material = currentRenderer.sharedMaterial;

            }
            else
            {
                material = currentRenderer.material;
                currentRenderer.material = material;
            }

        }

        private void Update()
        {

            // Nothing scrolls until Start has picked a material.
            if (material == null)
            {
                return;
            }

            Vector2 currentOffset = material.mainTextureOffset;
            currentOffset += (offsetSpeed * Time.deltaTime);
            material.mainTextureOffset = currentOffset;

        }


    }
}

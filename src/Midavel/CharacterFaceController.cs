/*
 * Swaps the face material in one slot of a skinned mesh and can revert to the default face after a
 * timed duration. Each accepted change creates a new Material instance, writes it into the
 * renderer's material array when applyFaceMaterial is set, and raises FaceMaterialSet with it.
 * Update counts time for timed faces and falls back to DEFAULT once the duration is exceeded.
 * lockFace blocks every change, including that fallback.
 */
using System;
using UnityEngine;

namespace Midavel
{
    public class CharacterFaceController : MonoBehaviour
    {
        public int faceMaterialIndex = 1;
        public bool applyFaceMaterial = true;
        public bool lockFace;
        public SkinnedMeshRenderer skinRenderer;
        public Material[] faceMaterials;

        public event Action<Material> FaceMaterialSet;

        private int currentIndex;
        private bool hasDuration;
        private float durationTime;
        private float passedTime;

        private void Reset()
        {
            skinRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        }

        private void Update()
        {
            // With a 0.4s duration, the frame where passedTime reaches 0.5 requests the default
            // face. This repeats each frame until a SetFaceMaterial call gets past its early
            // return and clears hasDuration.
            if (hasDuration)
            {
                passedTime += Time.deltaTime;
                // Back to inital
                if (passedTime > durationTime)
                {
                    SetFaceMaterial(CharacterFaceTypes.DEFAULT);
                }
            }
        }

        public void SetFaceMaterial(int index)
        {
            // Out-of-range indices fall back to face 0 instead of throwing.
            if (index < 0 || index >= faceMaterials.Length)
            {
                index = 0;
            }

            if (currentIndex == index || lockFace)
            {
                return;
            }

            passedTime = 0;
            hasDuration = false;
            currentIndex = index;
            var material = new Material(faceMaterials[index]);
            if (applyFaceMaterial)
            {
                // Unity's materials getter returns a copy of the array, so the copy is edited and
                // assigned back for the swap to take effect.
                var materials = skinRenderer.materials;
                materials[faceMaterialIndex] = material;
                skinRenderer.materials = materials;
            }
            FaceMaterialSet?.Invoke(material);
        }

        public void SetFaceMaterial(int index, float duration)
        {
            // A non-positive duration also forces face 0. Face 0 never starts the revert timer.
            if (index < 0 || index >= faceMaterials.Length || duration <= 0f)
            {
                index = 0;
            }

            if (currentIndex == index || lockFace)
            {
                return;
            }

            passedTime = 0f;
            hasDuration = index != 0;
            durationTime = duration;
            currentIndex = index;

            var material = new Material(faceMaterials[index]);
            if (applyFaceMaterial)
            {
                var materials = skinRenderer.materials;
                materials[faceMaterialIndex] = material;
                skinRenderer.materials = materials;
            }
            FaceMaterialSet?.Invoke(material);
        }

        public void SetDefaultFaceMaterial()
        {
            SetFaceMaterial(CharacterFaceTypes.DEFAULT);
        }

        /// <summary>
        /// Only arms the revert timer; the face changes later in Update. Does nothing when face 0
        /// is already shown.
        /// </summary>
        public void SetDefaultFaceMaterial(float delay)
        {
            if (currentIndex == 0)
            {
                return;
            }

            hasDuration = true;
            durationTime = delay;
        }

        public int CurrentIndex => currentIndex;
    }
}

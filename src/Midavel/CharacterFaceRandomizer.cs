/*
 * Cycles a CharacterFaceController through random faces, picking a new one after a random wait
 * between minTime and maxTime seconds. It unlocks the controller only while setting its own face
 * and then locks it again. This keeps other SetFaceMaterial calls and the controller's timed
 * revert from changing the face between picks.
 */
using UnityEngine;

namespace Midavel
{
    public class CharacterFaceRandomizer : MonoBehaviour
    {
        public float minTime = 3f;
        public float maxTime = 6f;

        public CharacterFaceController faceController;

        private float durationTime;
        private float passedTime;

        private void Start()
        {
            faceController = faceController ?? GetComponent<CharacterFaceController>();

            SetNewFace();
        }

        private void Update()
        {
            passedTime += Time.deltaTime;

            if (passedTime > durationTime)
            {
                SetNewFace();
            }
        }

        public void SetNewFace()
        {
            // reset controll first, so FaceController can be setted up
            faceController.lockFace = false;

            var count = faceController.faceMaterials.Length;
            if (count > 1)
            {
                var currentIndex = faceController.CurrentIndex;
                int index;
                // Rerolls until the pick differs from the current face. The count > 1 check
                // ensures another face exists to choose.
                do
                {
                    index = RandomUtil.GetRange(0, count);
                } while (index == currentIndex);

                faceController.SetFaceMaterial(index);
            }

            passedTime = 0f;
            durationTime = RandomUtil.GetRange(minTime, maxTime);

            faceController.lockFace = true;
        }
    }
}

/*
 * Hides targetObject on Awake and shows it once more than delayTime seconds have passed. It then
 * removes only this component, so the check stops running.
 */
using UnityEngine;

namespace Midavel
{
    public class DelayActivateGameObject : MonoBehaviour
    {
        public GameObject targetObject;
        public float delayTime = 1f;

        public float passedTime;

        private void Awake()
        {
            targetObject.SetActive(false);
        }

        private void Update()
        {
            passedTime += Time.deltaTime;
            if (passedTime > delayTime)
            {
                targetObject.SetActive(true);
                Destroy(this);
            }
        }
    }    
}

/*
 * Makes its particle system play a single cycle, then destroys the GameObject once no particles
 * are alive and more than the system's duration has passed.
 */
using UnityEngine;

namespace Midavel
{
    public class ParticleSystemPlayOnce : MonoBehaviour
    {
        public ParticleSystem particleSystem;

        private float passedTime;

        private void Start()
        {
            var main = particleSystem.main;
            // main is a struct handle, but setting its properties writes through to the particle
            // system.
            main.loop = false;
        }

        private void Update()
        {
            passedTime += Time.deltaTime;
            if (particleSystem.particleCount == 0)
            {
                if (passedTime > particleSystem.main.duration)
                {
                    Destroy(this.gameObject);
                }
            }
        }
    }

}

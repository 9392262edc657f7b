/*
 * Keeps one lazily created shared instance that carries the loaded strings data, the config data
 * and a float version number.
 */
using UnityEngine;

namespace Midavel
{
    public class ApplicationData
    {
        private static ApplicationData instance;

        public static ApplicationData Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new ApplicationData();
                }
                return instance;
            }
        }

        public StringsData strings;
        public ConfigData config;
        public float currentVersion = 0.1f;
    }
}

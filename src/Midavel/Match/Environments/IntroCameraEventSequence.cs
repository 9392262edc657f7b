/*
 * Runs timed callbacks for an intro. Awake collects PathMagic components from this object and its
 * children, then lets the subclass fill introEventList in SetupEvents. Once OnIntroStarted is
 * called, Update fires each event whose time has passed and removes it. Pausing disables the
 * component, which freezes the clock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Midavel.Match.Environments
{

    public abstract class IntroCameraEventSequence : MonoBehaviour, IPauseable
    {
        [NonSerialized]
        public List<Jacovone.PathMagic> cameraPathList;

        protected List<IntroEvent> introEventList = new List<IntroEvent>();

        private bool introStarted;

        private float passedTime;

        private void Awake()
        {
            cameraPathList = new List<Jacovone.PathMagic>(transform.childCount);
            GetComponentsInChildren(cameraPathList);

            SetupEvents();
        }

        private void Start()
        {
            MatchManager matchManager = MatchManager.Instance;
            matchManager.pauseManager.RegisterObject(this);
        }

        protected abstract void SetupEvents();

		public virtual void OnIntroStarted()
		{
            introStarted = true;
		}

		private void Update()
        {
            // While events remain, nothing advances until OnIntroStarted; with an empty list the
            // clock runs regardless.
            if (!introStarted && introEventList.Count > 0)
            {
                return;
            }

            passedTime += Time.deltaTime;

            // Walking backwards lets fired events be removed in place, so each one fires once. An
            // event at time 2 fires on the first frame where passedTime exceeds 2.
            for (int i = introEventList.Count - 1; i >= 0; i--)
            {
                IntroEvent introEvent = introEventList[i];
                if (passedTime > introEvent.time)
                {
					if (introEvent.action != null)
					{
                        introEvent.action();
					}
					introEventList.RemoveAt(i);
                }
            }
        }

        public void Resume()
        {
            enabled = true;
        }

        public void Pause()
        {
            enabled = false;
        }

        private void OnDestroy()
        {
            if (MatchManager.IsAvailable)
            {
                MatchManager matchManager = MatchManager.Instance;
                matchManager.pauseManager.UnregisterObject(this);
            }
        }


        protected class IntroEvent
        {
            public Action action;
            public float time;
        }
    }
}

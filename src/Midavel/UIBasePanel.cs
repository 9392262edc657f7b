/*
 * Base panel that activates, shows, hides and fades itself through a CanvasGroup. Startup
 * snapshots the group's alpha and raycast setting. IsVisible then either restores that snapshot or
 * forces alpha to zero with input off, and the fade motions bracket an alpha animation between
 * those two states. Startup must run before IsVisible or a fade is used; otherwise the snapshot is
 * the default struct, and showing leaves alpha at 0 with raycasts off.
 */
using System;
using UnityEngine;

namespace Midavel
{
    public class UIBasePanel : MonoBehaviour, IVisible, IActive
    {
        [SerializeField]
        protected CanvasGroup canvasGroup;

        [SerializeField]
        protected RectTransform container;

        CanvasGroupStateInfo initialCanvasGroupState;

        /// <summary>
        /// Used to keep track of the initial state of the CanvasGroup, restored if enabled again.
        /// </summary>
        [Serializable]
        public struct CanvasGroupStateInfo
        {
            public float alpha;
            public bool interactable;
            public bool blocksRaycasts;

            /// <summary>
            /// A missing CanvasGroup is recorded as fully opaque, interactable and
            /// raycast-blocking.
            /// </summary>
            public CanvasGroupStateInfo(CanvasGroup canvasGroup)
            {
                alpha = canvasGroup == null ? 1.0f : canvasGroup.alpha;
                interactable = canvasGroup == null || canvasGroup.interactable;
                blocksRaycasts = canvasGroup == null || canvasGroup.blocksRaycasts;
            }

            /// <summary>
            /// Hiding zeroes alpha and turns off both input flags. Showing restores the snapshot's
            /// alpha and raycast blocking, while interactable simply follows enabled.
            /// </summary>
            public void SetValues(CanvasGroup canvasGroup, bool enabled)
            {
                if (canvasGroup != null)
                {
                    canvasGroup.alpha = enabled ? alpha : 0.0f;
                    canvasGroup.interactable = enabled ? enabled : false;
                    canvasGroup.blocksRaycasts = enabled && blocksRaycasts;
                }
            }
        }

        /// <summary>
        /// Initialize any state on the instance here e.g. Initial gfx state such as incidental alpha changes
        /// </summary>
        public virtual void Startup()
        {
            this.initialCanvasGroupState = new CanvasGroupStateInfo(this.canvasGroup);
        }

        public virtual bool IsActive
        {
            set
            {
                // Switches the whole GameObject on or off, separately from the CanvasGroup
                // visibility below.
                this.gameObject.SetActive(value);
            }
        }

        public virtual bool IsVisible
        {
            set
            {
                this.initialCanvasGroupState.SetValues(this.canvasGroup, value);
            }
        }

        /// <summary>
        /// The motion targets alpha 1.0. Its onStart first hides the panel so the fade begins from
        /// zero with input off, and its onComplete restores the snapshot, turning input back on
        /// once the fade ends. A caller's onComplete is added afterwards, so it runs after that
        /// restore.
        /// </summary>
        public Mode.IMotion GetFadeInMotion(float duration, Action onComplete = null)
        {
            Mode.AlphaCanvasGroupMotion showMotion = new Mode.AlphaCanvasGroupMotion();
            showMotion.SetParameters(1.0f, this.canvasGroup);
            showMotion.duration = duration;
            showMotion.onStart += () =>
            {
                this.IsVisible = false;
            };
            showMotion.onComplete += () =>
            {
                this.IsVisible = true;
            };

            if (onComplete != null)
            {
                showMotion.onComplete += onComplete;
            }

            return showMotion;
        }

        /// <summary>
        /// Mirror of the fade-in: it starts from the visible snapshot, targets alpha 0, and leaves
        /// the panel hidden with input off when done.
        /// </summary>
        public Mode.IMotion GetFadeOutMotion(float duration, Action onComplete = null)
        {
            Mode.AlphaCanvasGroupMotion hideMotion = new Mode.AlphaCanvasGroupMotion();
            hideMotion.SetParameters(0.0f, this.canvasGroup);
            hideMotion.duration = duration;
            hideMotion.onStart += () =>
            {
                this.IsVisible = true;
            };
            hideMotion.onComplete += () =>
            {
                this.IsVisible = false;
            };

            if (onComplete != null)
            {
                hideMotion.onComplete += onComplete;
            }

            return hideMotion;
        }
    }
}

/*
 * Shows the correct-answer feedback. Animating in fades the canvas group up while the container
 * bounces, and animating out fades it while sliding it vertically. Startup records the resting
 * position, and the animate-in motion restores it before showing, so an earlier slide-out offset
 * does not carry over.
 */
namespace Midavel.Training
{
    using UnityEngine;
    using UnityEngine.UI;

    using Mode;

    public class UITrainingCorrectPanel
        : UIBasePanel
    {

        Vector3 initialContainerPosition;

        #region MonoBehaviour Functions

        public override void Startup()
        {
            base.Startup();

            IsActive = true;
            IsVisible = false;

            this.initialContainerPosition = container.localPosition;
        }

        #endregion

        public IMotion GetAnimateInMotion(float duration)
        {
            this.IsVisible = false;

            AlphaCanvasGroupMotion acgm = new AlphaCanvasGroupMotion();
            acgm.SetParameters(1, canvasGroup);
            // With a duration of 1, the fade takes 0.5 seconds and the bounce grows for 0.6
            // seconds and shrinks for 0.4 seconds. Both start after the fixed 0.25-second delay.
            acgm.duration = duration * 0.5F;

            SequenceMotion sm = MotionUtil.GetBounceMotion(
                this.container.gameObject,
                bounceSize: new Vector3(1.2F, 1.2F, 1.2F),
                originalSize: new Vector3(1, 1, 1),
                growDuration: duration * 0.6F,
                shrinkDuration: duration * 0.4F,
                onBounce: null
                );

            GroupMotion gm = new GroupMotion();
            gm.Add(acgm, sm);
            gm.startDelay = 0.25F;

            gm.onStart = () =>
            {
                this.container.localPosition = this.initialContainerPosition;
                this.IsVisible = true;
            };

            return gm;
        }

        public IMotion GetAnimateOutMotion(float offset, float duration, float startDelay)
        {
            AlphaCanvasGroupMotion acgm = new AlphaCanvasGroupMotion();
            acgm.SetParameters(0, canvasGroup);
            acgm.duration = duration;

            // The target is the resting position plus offset on y, not the current position, so
            // repeated calls aim at the same spot.
            Vector3 targetPosition = this.initialContainerPosition;
            targetPosition += new Vector3(0, offset, 0);

            PositionMotion pm = new PositionMotion();
            pm.SetParameters(targetPosition, this.container.gameObject, true);
            pm.duration = duration;
            pm.SetEaseEquation(Quadratic.easeOut);

            GroupMotion gm = new GroupMotion();
            gm.Add(acgm, pm);

            gm.startDelay = startDelay;

            // The panel is hidden only after the fade and slide finish.
            gm.onComplete = () =>
            {
                this.IsVisible = false;
            };

            return gm;
        }
    }
}

using System.Collections.Generic;
using Mode;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The motion library every UI animation runs on: MotionManager advances its motions in
	/// LateUpdate on the frame loop; a SequenceMotion plays its children one after the other, a
	/// GroupMotion all at once; each ends on its target values and drops out of the manager; a new
	/// motion of one type replaces the running one on the same target; a reset from the start puts
	/// the target back at its start value; and every IEase family runs
	/// from b at t = 0 to b + c at t = d.
	/// </summary>
	public class MotionTests : GameTest
	{
		[Fact]
		public void ASequenceInAGroupRunsOnTheFrameLoopToItsEndValuesAndLeavesTheManager()
		{
			MotionManager motionManager = new GameObject("Screen").AddComponent<MotionManager>();
			GameObject panel = new GameObject("Panel", typeof(RectTransform));
			CanvasGroup canvasGroup = panel.AddComponent<CanvasGroup>();
			canvasGroup.alpha = 0f;

			var slideIn = new PositionMotion { duration = 0.5f };
			slideIn.SetParameters(new Vector3(100f, 0f, 0f), panel, isLocal: true);
			var fadeIn = new AlphaCanvasGroupMotion { duration = 0.5f };
			fadeIn.SetParameters(1f, canvasGroup);
			fadeIn.SetEaseEquation(Linear.easeNone);
			var sequence = new SequenceMotion();
			sequence.Add(slideIn, fadeIn);

			var counter = new NumberMotion { startDelay = 0.375f, duration = 0.125f };
			counter.SetParameters(10f, 250f);
			var group = new GroupMotion();
			group.Add(sequence, counter);
			int completed = 0;
			group.onComplete = () => completed++;
			motionManager.Add(group);

			// Frames of 1/16 s. The slide (quadratic ease-out) runs first while the panel stays
			// hidden; the counter waits out its delay.
			const float frame = 1f / 16f;
			EngineLoop.RunFrames(4, frame);
			Assert.Equal(75f, panel.transform.localPosition.x, 3);
			Assert.Equal(0f, canvasGroup.alpha);
			Assert.Equal(10f, counter.currentValue);

			// At half a second the slide and the counter are done; then the fade, which is linear.
			EngineLoop.RunFrames(4, frame);
			Assert.Equal(100f, panel.transform.localPosition.x, 3);
			Assert.Equal(250f, counter.currentValue, 3);
			Assert.Equal(0f, canvasGroup.alpha);
			EngineLoop.RunFrames(2, frame);
			Assert.Equal(0.25f, canvasGroup.alpha, 3);
			Assert.Equal(0, completed);

			EngineLoop.RunFrames(6, frame);
			Assert.Equal(1f, canvasGroup.alpha, 3);
			Assert.Equal(1, completed);
			Assert.Empty(motionManager.motions);
			EngineLoop.RunFrames(4, frame);
			Assert.Equal(1, completed);
		}

		[Fact]
		public void AddingAMotionReplacesOnlyTheSameKindOnTheSameTarget()
		{
			MotionManager motionManager = new GameObject("Screen").AddComponent<MotionManager>();
			GameObject target = new GameObject("Target");
			GameObject other = new GameObject("Other");

			var first = new PositionMotion();
			first.SetParameters(Vector3.up, target, isLocal: true);
			var scale = new ScaleMotion();
			scale.SetParameters(Vector3.one * 2f, target);
			var elsewhere = new PositionMotion();
			elsewhere.SetParameters(Vector3.up, other, isLocal: true);
			motionManager.Add(first);
			motionManager.Add(scale);
			motionManager.Add(elsewhere);

			var second = new PositionMotion();
			second.SetParameters(Vector3.down, target, isLocal: true);
			motionManager.Add(second);
			Assert.Equal(new IMotion[] { scale, elsewhere, second }, motionManager.motions);

			// Asked not to, it runs beside the old one.
			var third = new PositionMotion();
			third.SetParameters(Vector3.left, target, isLocal: true);
			motionManager.Add(third, removeOverlaps: false);
			Assert.Equal(new IMotion[] { scale, elsewhere, second, third }, motionManager.motions);
		}

		[Fact]
		public void ResetFromStartPutsTheScrollbarBackWhereTheMotionStarted()
		{
			MotionManager motionManager = new GameObject("Screen").AddComponent<MotionManager>();
			Scrollbar scrollbar = new GameObject("Scrollbar", typeof(RectTransform)).AddComponent<Scrollbar>();
			scrollbar.value = 0.25f;
			var scroll = new ScrollbarMotion { duration = 0.25f, resetFromStart = true };
			scroll.SetParameters(1f, scrollbar);
			motionManager.Add(scroll);
			EngineLoop.RunFrames(20);
			Assert.Equal(1f, scrollbar.value, 3);

			scroll.Reset();
			Assert.Equal(0.25f, scrollbar.value);
		}

		[Fact]
		public void EveryEaseStartsAtBAndEndsAtBPlusC()
		{
			var eases = new Dictionary<string, IEase>
			{
				{ "Linear.easeNone", Linear.easeNone },
				{ "Quadratic.easeIn", Quadratic.easeIn }, { "Quadratic.easeOut", Quadratic.easeOut }, { "Quadratic.easeInOut", Quadratic.easeInOut },
				{ "Cubic.easeIn", Cubic.easeIn }, { "Cubic.easeOut", Cubic.easeOut }, { "Cubic.easeInOut", Cubic.easeInOut },
				{ "Sinusoidal.easeIn", Sinusoidal.easeIn }, { "Sinusoidal.easeOut", Sinusoidal.easeOut }, { "Sinusoidal.easeInOut", Sinusoidal.easeInOut },
				{ "Back.easeIn", Back.easeIn }, { "Back.easeOut", Back.easeOut }, { "Back.easeInOut", Back.easeInOut },
				{ "Bounce.easeIn", Bounce.easeIn }, { "Bounce.easeOut", Bounce.easeOut }, { "Bounce.easeInOut", Bounce.easeInOut },
				{ "Elastic.easeIn", Elastic.easeIn }, { "Elastic.easeOut", Elastic.easeOut }, { "Elastic.easeInOut", Elastic.easeInOut },
			};

			const float b = 2f, c = 3f, d = 0.5f;
			foreach (KeyValuePair<string, IEase> ease in eases)
			{
				Assert.True(Mathf.Abs(ease.Value.Update(0f, b, c, d, 0f, 0f) - b) < 1e-4f, ease.Key + " at t = 0");
				Assert.True(Mathf.Abs(ease.Value.Update(d, b, c, d, 0f, 0f) - (b + c)) < 1e-4f, ease.Key + " at t = d");
			}
		}
	}
}

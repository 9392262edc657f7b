using System;
using System.Collections.Generic;
using Midavel;
using UnityEngine;
using Xunit;

using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// Analytics and error reports: ApplicationSdkManager's page and event
	/// tracking reaching the GoogleAnalyticsV4 tracker, and error logs forwarded to the Raygun
	/// error-report client. Both stand-ins log what they are asked.
	/// </summary>
	public class AnalyticsTests : GameTest
	{
		[Fact]
		public void PageAndEventTrackingReachTheTrackerAndOnlyTheLogWithoutOne()
		{
			List<string> logs = PlayerRun.RecordLogs();
			var sdkObject = new GameObject("ApplicationSdkManager");
			sdkObject.AddComponent<GoogleAnalyticsV4>();
			sdkObject.AddComponent<ApplicationSdkManager>();

			ApplicationSdkManager.SendPageTracking("Main Menu");
			ApplicationSdkManager.SendEventTracking("Offer", "Store Click");

			Assert.Contains("GoogleAnalyticsV4.LogScreen: Main Menu", logs);
			// The expected line holds the two given arguments, then an empty third field and 0 in
			// a fourth, neither of which the call passed.
			Assert.Contains("GoogleAnalyticsV4.LogEvent: Offer / Store Click /  / 0", logs);

			Object.DestroyImmediate(sdkObject);
			// The tracker went with the destroyed object and this manager has none, so the exact
			// single-line check below shows the call still logs without reaching a tracker.
			new GameObject("ApplicationSdkManager").AddComponent<ApplicationSdkManager>();
			logs.Clear();
			ApplicationSdkManager.SendPageTracking("Story Menu");
			Assert.Equal(new[] { "SendPageTracking: Story Menu" }, logs);
		}

		[Fact]
		public void ErrorsAndExceptionsAreSentToTheErrorReportClientAndOtherLogsAreNot()
		{
			new GameObject("ApplicationSdkManager").AddComponent<ApplicationSdkManager>();

			string console = PlayerRun.CaptureConsole(() =>
			{
				Debug.Log("Scene ready");
				Debug.LogWarning("Slow frame");
				Debug.LogError("Subscene already loaded");
				// The exception is expected in the report as its type name, a colon and its
				// message.
				Debug.LogException(new InvalidOperationException("Sequence contains no elements"));
			});

			Assert.Contains("RaygunClient.Send: Subscene already loaded", console);
			Assert.Contains("RaygunClient.Send: InvalidOperationException: Sequence contains no elements", console);
			Assert.DoesNotContain("RaygunClient.Send: Scene ready", console);
			Assert.DoesNotContain("RaygunClient.Send: Slow frame", console);
		}
	}
}

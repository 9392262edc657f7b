/*
 * Persistent service object that sends screen and event tracking to a Google Analytics component
 * on the same object and forwards logged errors and exceptions to a Raygun client. Awake sets up
 * both and subscribes to Unity's log callback, and the static senders reach the component through
 * Instance.
 */
using UnityEngine;
using System;
using Mindscape.Raygun4Unity;

namespace Midavel
{
	public class ApplicationSdkManager : MonoBehaviour 
	{
		protected GoogleAnalyticsV4 analyticsTracker;
		protected RaygunClient raygunClient;
	
		public static ApplicationSdkManager instance;

		public static bool IsAvailable
		{
			// Falls back to a scene search without caching the result.
			get { return instance != null || FindObjectOfType<ApplicationSdkManager>() != null; }
		}
		
		public static ApplicationSdkManager Instance
		{
			get 
			{
				if(instance==null)
				{
					instance = FindObjectOfType<ApplicationSdkManager>();
				}
				
				return instance;
			}
		}
	
		void Awake()
		{
			DontDestroyOnLoad(gameObject);
			
			raygunClient = new RaygunClient("RAYGUN_API_KEY");
		
			analyticsTracker = GetComponent<GoogleAnalyticsV4>();

			Application.logMessageReceived += OnHandleException;	
		}

		public static void SendPageTracking(string pageName)
		{
			Debug.Log("SendPageTracking: "+pageName);
			// Instance is dereferenced directly, so a manager must exist in the loaded scenes. A
			// missing tracker component only skips sending.
			var tracker = Instance.analyticsTracker;
			if(tracker!=null) {
				tracker.LogScreen(pageName);
			}
		}

		public static void SendEventTracking(
			string eventCategory, 
			string eventAction, 
			string eventLabel = "", 
			long value = 0)
		{
			Debug.Log("SendEventTracking: "+eventCategory+" : "+eventAction+" : "+eventLabel);
			var tracker = Instance.analyticsTracker;
			if(tracker!=null) {
				tracker.LogEvent(eventCategory, eventAction, eventLabel, value);
			}
		}

		void OnHandleException(string message, string stackTrace, LogType type)
		{
			Debug.Log("OnHandleException");
			if(type==LogType.Exception || type==LogType.Error){
				raygunClient.Send(message, stackTrace);
			}
		}
	}
}

/*
 * Holds Android startup until the main expansion file is present. Start shows a storage-missing
 * message, goes straight to the loading scene, or shows a download prompt. Meanwhile Update
 * schedules OnCheckObbLoadStatus with a delay of 2. Each failed check clears the flag so that
 * Update schedules the next one. A found file shows the downloaded message and leaves the flag
 * set, which stops the polling.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Midavel
{
	public sealed class AndroidPreLoadingController : MonoBehaviour {
			
		public GameObject downloadObbMessage;
		public GameObject downloadedObbMessage;
		public GameObject externalStorageMissingMessage;

		string expansionFilePath;
		bool isCheckingData;
		
		void Start () 
		{
			downloadObbMessage.SetActive(false);
			downloadedObbMessage.SetActive(false);
			externalStorageMissingMessage.SetActive(false);

			// An empty path means no external storage was reported, and no OBB lookup is
			// attempted.
			expansionFilePath = GooglePlayDownloader.GetExpansionFilePath();
			Debug.Log("expansionFilePath: "+expansionFilePath);

			if(string.IsNullOrEmpty(expansionFilePath)){
				externalStorageMissingMessage.SetActive(true);
				
			}else{
				
				string mainPath = GooglePlayDownloader.GetMainOBBPath(expansionFilePath);
				Debug.Log("mainPath: "+mainPath);
				
				if(!string.IsNullOrEmpty(mainPath))
				{
					GotoLoadingScreen();
					
				}else{
					
					downloadObbMessage.SetActive(true);
				}
			}
		}

		public void UI_OnDownloadObbButtonPressed()
		{
			Debug.Log("OnDownloadObbButtonPressed");
			GooglePlayDownloader.FetchOBB();
		}

		public void UI_OnQuitApplicationButtonPressed()
		{
			Debug.Log("UI_OnQuitApplicationButtonPressed");
			ApplicationUtil.Exit();
		}
		
		void Update () {
			if(!isCheckingData)
			{
				Debug.Log("isCheckingData");
				isCheckingData = true;
				this.DelayedAction(2f, OnCheckObbLoadStatus);
			}
		}

		public void OnCheckObbLoadStatus()
		{
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expansionFilePath);
				
			Debug.Log("mainPath: "+mainPath);
			
			if(!string.IsNullOrEmpty(mainPath))
			{
				Debug.Log("Show quit application message");
				downloadObbMessage.SetActive(false);
				downloadedObbMessage.SetActive(true);
				return;
			}

			// While the file is still missing, the download prompt stays visible and Update is
			// allowed to schedule another check.
			downloadObbMessage.SetActive(true);
			
			isCheckingData = false;
		}

		public void GotoLoadingScreen()
		{
			Debug.Log("GotoLoadingScreen");
			downloadObbMessage.SetActive(false);
			downloadedObbMessage.SetActive(false);
			SceneManager.LoadScene("Loading Scene");
		}
	}
	
}

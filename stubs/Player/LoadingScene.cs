// The player's stand-in for the game's first scene, "Loading Scene" (an engine asset that is not in the repository):
// the scene's objects with the game's own components, and plain placeholders for the assets their fields refer to.
using System.Collections.Generic;
using Midavel;
using Mode;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
	public static class LoadingScene
	{
		public const string Name = "Loading Scene";

		/// <summary>
		/// Creates the scene's objects, sets their fields, then wakes them all, as Unity loads a scene.
		/// The configuration stands for the scene's ConfigurationData asset; without one the game
		/// makes its default.
		/// </summary>
		public static void Load(ConfigurationData configuration = null)
		{
			SceneManager.SetStartScene(Name);
			var roots = new List<GameObject>();

			GameObject app = Root("ApplicationController", roots);
			app.AddComponent<ApplicationController>().configurationData = configuration;

			// Woken before the preloader, whose OnEnable sends its page through the manager.
			GameObject sdk = Root("ApplicationSdkManager", roots);
			sdk.AddComponent<GoogleAnalyticsV4>();
			sdk.AddComponent<ApplicationSdkManager>();

			GameObject preloader = Root("Preloader", roots);
			preloader.AddComponent<PreloaderManager>().messageObject = Child(preloader, "Loading Message");

			GameObject loader = Root("SceneLoader", roots);
			loader.AddComponent<MotionManager>();
			var sceneLoader = loader.AddComponent<SceneLoader>();
			sceneLoader.messageObject = Child(loader, "Message");
			sceneLoader.factText = Child(sceneLoader.messageObject, "Fact").AddComponent<TextMeshProUGUI>();
			sceneLoader.faderObject = Child(loader, "Fader");
			sceneLoader.faderImage = sceneLoader.faderObject.AddComponent<Image>();
			sceneLoader.backgroundImage = Child(loader, "Background").AddComponent<Image>();
			sceneLoader.backgroundTexture = new Texture2D(1, 1);

			GameObject audio = Root("AudioManager", roots);
			var mixer = new AudioMixer();
			audio.AddComponent<AudioManager>().layerItems = new List<AudioLayerItem>
			{
				new AudioLayerItem { layerType = AudioLayerType.MUSIC, mixerGroup = new AudioMixerGroup(mixer) },
				new AudioLayerItem { layerType = AudioLayerType.SFX, mixerGroup = new AudioMixerGroup(mixer) },
			};
			// The scene's managers hold a clip for every track and effect the game plays by name.
			var musicClips = new List<MusicClipItem>();
			foreach (MusicName name in System.Enum.GetValues(typeof(MusicName)))
				if (name != MusicName.NONE) musicClips.Add(new MusicClipItem { name = name, audioClip = new AudioClip() });
			Root("MusicManager", roots).AddComponent<MusicManager>().musicClipItems = musicClips;
			var sfxClips = new List<SfxClipItem>();
			foreach (SfxName name in System.Enum.GetValues(typeof(SfxName)))
				if (name != SfxName.NONE) sfxClips.Add(new SfxClipItem { name = name, audioClip = new AudioClip() });
			Root("SfxManager", roots).AddComponent<SfxManager>().sfxClipItems = sfxClips;

			Root("WebApiLoader", roots).AddComponent<WebApiLoader>();

			foreach (GameObject root in roots) root.SetActive(true);
		}

		/// <summary>A scene object kept inactive until its fields are set.</summary>
		static GameObject Root(string name, List<GameObject> roots)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			roots.Add(go);
			return go;
		}

		static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(parent.transform, false);
			return go;
		}
	}
}

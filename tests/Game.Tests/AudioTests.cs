using System.Collections.Generic;
using Midavel;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Music: the Loading Scene's MusicManager keeps one looping track on the
	/// music layer of the AudioManager. (The layer mute through the mixer is checked by the start-up,
	/// which applies the saved player's sound options.)
	/// </summary>
	public class AudioTests : GameTest
	{
		[Fact]
		public void MusicManagerKeepsOneTrackAndThrowsForATrackNotInItsList()
		{
			Player.LoadingScene.Load();
			MusicManager music = MusicManager.Instance;
			music.musicClipItems = new List<MusicClipItem>
			{
				new MusicClipItem { name = MusicName.MENU, audioClip = new AudioClip() },
				new MusicClipItem { name = MusicName.TRAINING, audioClip = new AudioClip() }
			};
			EngineLoop.Step();

			AudioChannel menu = music.PlayTrack(MusicName.MENU);
			Assert.Same(menu, music.PlayTrack(MusicName.MENU));
			Assert.True(menu.isPlaying && menu.audioSource.loop);
			Assert.Same(AudioManager.Instance.GetMixerForLayer(AudioLayerType.MUSIC), menu.audioSource.outputAudioMixerGroup);

			AudioChannel training = music.PlayTrack(MusicName.TRAINING);
			EngineLoop.Step();
			Assert.False(menu);
			Assert.Same(training, Assert.Single(music.GetComponentsInChildren<AudioChannel>()));

			Assert.Null(music.PlayTrack(MusicName.NONE));
			EngineLoop.Step();
			Assert.False(music.HasMusic);
			Assert.Throws<KeyNotFoundException>(() => music.PlayTrack(MusicName.CONFLICT));
		}
	}
}

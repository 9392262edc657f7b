/*
 * Options overlay for the start menu. It shows and toggles music and sfx muting, resets all
 * progress, and opens the controls setup. It animates in and out through the MotionManager on the
 * same object. The toggle buttons read as on when audio is not muted, so each handler flips the
 * player's mute flag, writes the inverse to its button and passes the flag to AudioManager.
 * Closing plays the out animation and destroys the object only after that animation completes.
 */
using System;
using Mode;
using Midavel.Match;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.StartMenu
{
  public class UIStartOptionsMenu : MonoBehaviour
  {
    public UIControlsMenu ControlsMenuPrefab;
    public UIConfirmMessage ConfirmMessagePrefab;
    public UIToggleButton musicToggleButton;
    public UIToggleButton sfxToggleButton;
    public Image backgroundImage;
    public RectTransform contentTransform;
    public GameObject[] buttonObjects;

    /// <summary>
    /// Fetched in Awake. Unity calls Awake during Instantiate for an active object, so a caller can
    /// run AnimateIn straight after instantiating.
    /// </summary>
    private MotionManager motionManager;

    private void Awake()
    {
      motionManager = GetComponent<MotionManager>();

      var appController = ApplicationController.Instance;
      if (appController.isDataLoaded)
      {
        OnReady();
      }
      else
      {
        appController.onDataLoaded += (sender, e) => { OnReady(); };
      }
    }

    private void OnReady()
    {
      var player = GameData.CurrentPlayer;
      musicToggleButton.IsToggled = !player.IsMusicMuted;
      sfxToggleButton.IsToggled = !player.IsSfxMuted;
    }

    public void AnimateIn()
    {
      var motion = new GroupMotion();

      var fromBackgroundAlpha = backgroundImage.color.a;
      var fadeInMotion = new AlphaImageMotion();
      fadeInMotion.SetParameters(fromBackgroundAlpha, backgroundImage);
      fadeInMotion.duration = 0.3f;
      motion.Add(fadeInMotion);

      // The content uses the flattened (1, 0, 1) scale, which is the same value AnimateOut scales
      // it to.
      var showMotion = MotionUtil.GetScaleFromMotion(contentTransform.gameObject, new Vector3(1.0f, 0.0f, 1.0f), 0.2f);
      motion.Add(showMotion);

      for (var i = 0; i < buttonObjects.Length; i++)
      {
        var obj = buttonObjects[i];
        var buttonMotion = MotionUtil.GetScaleFromMotion(obj, Vector3.zero, 0.4f);
        buttonMotion.SetEaseEquation(Elastic.easeOut);
        // Buttons are staggered: button 0 starts at 0.15 s, button 1 at 0.20 s and button 3 at
        // 0.30 s. Each plays 0.4 s with an elastic ease-out.
        buttonMotion.startDelay = 0.15f + i * 0.05f;
        motion.Add(buttonMotion);
      }

      motionManager.Add(motion, true, true);
    }

    public void AnimateOut(Action onComplete = null)
    {
      var motion = new GroupMotion();
      
      // Every UIDefaultButton under the content is disabled as soon as the close motion begins, so
      // no press lands during the animation.
      motion.onStart += () =>
      {
        var buttons = contentTransform.GetComponentsInChildren<UIDefaultButton>();
        foreach (var button in buttons)
        {
          button.IsInteractive = false;
        }
      };
      
      // The background fading to alpha 0 and the content flattening to zero height both take 0.15
      // s and run together in one group.
      var closeBackgroundMotion = new AlphaImageMotion();
      closeBackgroundMotion.SetParameters(0.0f, backgroundImage);
      closeBackgroundMotion.duration = 0.15f;
      motion.Add(closeBackgroundMotion);

      var closeMenuMotion = new ScaleMotion();
      closeMenuMotion.SetParameters(new Vector3(1.0f, 0.0f, 1.0f), contentTransform.gameObject);
      closeMenuMotion.duration = 0.15f;
      motion.Add(closeMenuMotion);

      // The completion callback is optional and is attached only when one is given.
      if (onComplete != null) 
      {
        motion.onComplete += onComplete;
      }
      
      motionManager.Add(motion, true, true);
    }
    
    public void OnClosePress()
    {
      Action completeCB = () =>
      {
        // Destroying the object in the completion callback lets the out animation finish first.
        Destroy(gameObject);
      };
      
      AnimateOut(completeCB);
    }

    public void OnResetDataPress()
    {
      var confirmMessage = Instantiate(ConfirmMessagePrefab);
      confirmMessage.TitleText = "Are You Sure?";
      confirmMessage.DescriptionText = "This will delete all progress in your game.";
      confirmMessage.ConfirmText = "Delete";
      confirmMessage.CancelText = "Cancel";
      confirmMessage.AnimateIn();
      confirmMessage.onConfirm += () =>
      {
        // The reset runs in this order: keep the old player, clear, create, set up, copy sound and
        // control options onto the new player, save, then reload the start menu.
        var player = GameData.CurrentPlayer;
        GameDataUtil.ClearAllPlayers();
        GameDataUtil.CreatePlayer();
        GameDataUtil.SetupNewPlayer();

        var newPlayer = GameData.CurrentPlayer;
        newPlayer.soundOptions = player.soundOptions;
        newPlayer.controlOptions = player.controlOptions;

        GameDataUtil.SavePlayer();
        
        var loader = SceneLoader.Instance;
        loader.GoToStartMenu();
      };
    }

    public void OnMusicTogglePress()
    {
      var data = GameData.CurrentPlayer;
      // The mute flag is flipped first, and the button shows its inverse: toggled means music is
      // playing.
      data.IsMusicMuted = !data.IsMusicMuted;
      musicToggleButton.IsToggled = !data.IsMusicMuted;

      var audioManager = AudioManager.Instance;
      audioManager.SetAudioLayerMuted(AudioLayerType.MUSIC, data.IsMusicMuted);
    }

    public void OnSfxTogglePress()
    {
      var data = GameData.CurrentPlayer;
      data.IsSfxMuted = !data.IsSfxMuted;
      sfxToggleButton.IsToggled = !data.IsSfxMuted;

      var audioManager = AudioManager.Instance;
      audioManager.SetAudioLayerMuted(AudioLayerType.SFX, data.IsSfxMuted);
    }

    public void OnSetupControlsPress()
    {
      // This menu hides while the controls menu is open. The controls menu is created under the
      // same parent and shows this menu again through onClosed.
      gameObject.SetActive(false);
      
      var controlsMenu = Instantiate(ControlsMenuPrefab, transform.parent);
      controlsMenu.motionManager.Add(controlsMenu.GetAnimateInMotion(), true, true);
      controlsMenu.onClosed += () =>
      {
        gameObject.SetActive(true);
      };
    }
  }
}

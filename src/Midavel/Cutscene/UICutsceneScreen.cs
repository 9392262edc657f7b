/*
 * Top-level cutscene canvas that passes active and visible state on to the current dialogue panel,
 * and raises BackgroundPressed when its background is clicked. Startup hides the panel, activates
 * the object, hides the fader, and binds the canvas to the main camera at a plane distance of 20.
 */
using System;
using Mode;
using UnityEngine;
using UnityEngine.UI;

namespace Midavel.Cutscene {
public class UICutsceneScreen : MonoBehaviour, IActive, IVisible {
    public UICutsceneDialoguePanel currentDialoguePanel;
    public UIBackgroundCatch backgroundCatch;
    public RectTransform dialoguePanelContainer;
    public Image fader;

    public event Action BackgroundPressed;

    public void Startup() {
        IsVisible = false;
        IsActive = true;

        fader.gameObject.SetActive(false);
        
        Canvas c = GetComponent<Canvas>();
        c.worldCamera = Camera.main;
        c.planeDistance = 20f;
    }

    /// <summary>
    /// Does nothing when no handler is subscribed.
    /// </summary>
    public void UIOnBackgroundPressed() {
        if(BackgroundPressed != null) BackgroundPressed();
    }
    
    /// <summary>
    /// Sets the panel first, then the whole game object. IsVisible, by contrast, only affects the
    /// panel.
    /// </summary>
    public bool IsActive {
        set {
            if(currentDialoguePanel != null) {
                currentDialoguePanel.IsActive = value;
            }
            
            gameObject.SetActive(value);
        }
    }

    public bool IsVisible {
        set {
            if(currentDialoguePanel != null) {
                currentDialoguePanel.IsVisible = value;
            }
        }
    }

    public bool HasDialoguePanel {
        get { return currentDialoguePanel != null; }
    }
}
}

/*
 * Modal confirm dialog that is configured through its property setters and slides in with a fading
 * dimmer when it starts. The buttons and an optional Escape mapping all route through OnConfirm,
 * OnCancel or OnClose. Each of these invokes its subscribers first and may then call Close, which
 * destroys the dialog's GameObject and raises onClosed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

using Mode;

namespace Midavel
{
public class UIConfirmMessage : MonoBehaviour
{
    public enum EscapeKeyActionType
    {
        /// <summary>
        /// NONE matches no case in Update, so Escape is ignored.
        /// </summary>
        NONE = -1,
        CLOSE = 0,
        CONFIRM,
        CANCEL,
    } // End of EscapeKeyActionType.

    // UI GameObjects.
    public GameObject dimmer;
    public GameObject container;

    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private TextMeshProUGUI confirmText;
    [SerializeField] private TextMeshProUGUI cancelText;

    [SerializeField] private GameObject closeButtonObject;
    [SerializeField] private GameObject confirmButtonObject;
    [SerializeField] private GameObject cancelButtonObject;

    // Events.
    public event Action onConfirm;
    public event Action onCancel;
    public event Action onClose;
    public event Action onClosed;

    // Properties.
    private string title = "Title";
    private string description = string.Empty;
    private string confirm = "Ok";
    private string cancel = "Cancel";

    /// <summary>
    /// When false, the dialog stays open after its handler, and the caller must call Close.
    /// </summary>
    public bool closeOnConfirm = true;
    public bool closeOnCancel = true;

    public bool animateInOnStart = true;
    public EscapeKeyActionType escapeKeyAction = EscapeKeyActionType.NONE;

    // Life-cycle methods.
    void Start()
    {
        if (animateInOnStart)
        {
            AnimateIn();
        }
    }

    void Update()
    {
        // Checked only while this component updates, so each Escape press fires the mapped action
        // once.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            switch (escapeKeyAction)
            {
                case EscapeKeyActionType.CLOSE:
                {
                    OnClose();
                }
                break;

                case EscapeKeyActionType.CONFIRM:
                {
                    OnConfirm();
                }
                break;

                case EscapeKeyActionType.CANCEL:
                {
                    OnCancel();
                }
                break;
            }
        }
    }

    public void AnimateIn()
    {
        SfxManager sfxManager = SfxManager.Instance;
        sfxManager.PlayAudio(SfxName.SLIDE_IN, 0.2f, 1f);

        GroupMotion animationGroup = new GroupMotion();

        // The container starts 2048 units to the left and slides to its local origin in 0.5
        // seconds.
        Vector3 containerStartPosition = new Vector3(-2048f, 0f, 0f);

        container.transform.localPosition = containerStartPosition;

        PositionMotion animateInContainer = new PositionMotion();
        animateInContainer.SetParameters(Vector3.zero, container, true);
        animateInContainer.SetEaseParams(0.3f, 0.5f);
        animateInContainer.SetEaseEquation(Elastic.easeOut);
        animateInContainer.duration = 0.5f;

        animationGroup.Add(animateInContainer);

        // Animate in dimmer.
        Image dimmerImage = dimmer.GetComponent<Image>();
        // Alpha is forced to 0 first, so the fade starts from transparent even if the dimmer image
        // is opaque in the scene.
        Color dimmerColor = dimmerImage.color;
        dimmerColor.a = 0f;
        dimmerImage.color = dimmerColor;

        AlphaImageMotion animateInDimmer = new AlphaImageMotion();
        animateInDimmer.SetParameters(1f, dimmerImage);
        animateInDimmer.duration = 0.5f;

        animationGroup.Add(animateInDimmer);

        // Run animation.
        MotionManager animationManager = GetComponent<MotionManager>();
        animationManager.Add(animationGroup, true, true);
    }

    // Event methods.
    public void UI_OnConfirmPressed()
    {
        OnConfirm();
    }

    public void UI_OnCancelPressed()
    {
        OnCancel();
    }

    public void UI_OnClosePressed()
    {
        OnClose();
    }


    private void OnConfirm()
    {
        if (onConfirm != null)
        {
            onConfirm();
        }

        // Subscribers run before Close, so they can still read the dialog's fields.
        if (closeOnConfirm)
        {
            Close();
        }
    }

    private void OnCancel()
    {
        if (onCancel != null)
        {
            onCancel();
        }

        // With closeOnCancel false, cancel only notifies, and the dialog stays up.
        if (closeOnCancel)
        {
            Close();
        }
    }

    private void OnClose()
    {
        if (onClose != null)
        {
            onClose();
        }

        // Unlike confirm and cancel, close ignores the close flags and always closes.
        Close();
    }

    public void Close()
    {
        // Unity defers Destroy to the end of the frame, so onClosed handlers still see the object
        // intact.
        GameObject.Destroy(gameObject);

        if (onClosed != null)
        {
            onClosed();
        }
    }


    // Accessors.
    public string TitleText
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
            titleText.SetText(title);
        }
    }

    public string DescriptionText
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
            descriptionText.SetText(description);
        }
    }

    public string ConfirmText
    {
        get
        {
            return confirm;
        }
        set
        {
            confirm = value;
            confirmText.SetText(confirm);
        }
    }

    public string CancelText
    {
        get
        {
            return cancel;
        }
        set
        {
            cancel = value;
            cancelText.SetText(cancel);
        }
    }


    /// <summary>
    /// Write-only switches that activate or deactivate the matching label or button object.
    /// </summary>
    public bool HasTitle
    {
        set
        {
            titleText.gameObject.SetActive(value);
        }
    }

    public bool HasDescription
    {
        set
        {
            descriptionText.gameObject.SetActive(value);
        }
    }

    public bool HasCloseButton
    {
        set
        {
            closeButtonObject.SetActive(value);
        }
    }

    public bool HasConfirmButton
    {
        set
        {
            confirmButtonObject.SetActive(value);
        }
    }

    public bool HasCancelButton
    {
        set
        {
            cancelButtonObject.SetActive(value);
        }
    }
}
}

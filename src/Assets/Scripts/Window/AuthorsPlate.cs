/*
 * Authors window: a plate that fades and scales through AnimatedWindow, closed by its OK button or
 * Escape. Initialize must run first to register the instance and wire the button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AuthorsPlate : AnimatedWindow
{
    public static AuthorsPlate instance = null;

    public Action onOk = () => { };

    public Button okButton;

    public Text nameText;

    bool authorsShowed = false;

    Vector3 hidePosition;
    Vector3 showPosition;

    
    private void Update()
    {
        if (!blockedButtons && authorsShowed)
        {
            // Escape closes only while shown, unblocked and with the camera animator idle.
            if (Input.GetKeyDown(KeyCode.Escape) && !CameraPosition.instance.animator.enabled)
            {
                OnClickOk();
            }
        }
        // Mirrors the camera animator's state into the block overlay so clicks are ignored during
        // camera moves.
        if (CameraPosition.instance != null && blockImage.activeSelf != CameraPosition.instance.animator.enabled)
        {
            SetBlock(CameraPosition.instance.animator.enabled);
        }
    }

    public void Initialize()
    {
        instance = this;
        okButton.onClick.AddListener(OnClickOk);
        hidePosition = transform.localPosition;
        showPosition = Vector3.zero;
    }

    protected override void SetupAnimation()
    {
        AnimatedFunc = AlphaUpdateWithScale;
    }

    /// <summary>
    /// Here onOk runs before the hide animation starts.
    /// </summary>
    public void OnClickOk()
    {
        if(!blockedButtons)
        {
            onOk();
            Show(false);
        }
    }

    public void Show(bool show)
    {
        authorsShowed = show;
        if (show)
        {
            ShowAnimation(showPosition, showPosition);
        }
        else
        {
            HideAnimation(showPosition, showPosition);
        }
    }
}

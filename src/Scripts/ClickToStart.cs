/*
 * Title overlay that waits for a click, then hides itself and sends the menu camera from space to
 * the ship, first asking for a user name when there is no profile. Initialize decides whether it
 * shows at all and gives the logo its own material copy. Update animates that copy every frame
 * through a looping splash offset and the canvas group's opacity.
 */
using UnityEngine;
using UnityEngine.UI;
public class ClickToStart : AnimatedWindow
{
    /// <summary>
    /// While true, Update ignores clicks; set when the overlay is skipped or clicked, and by
    /// CameraPosition when jumping to the map.
    /// </summary>
    public bool block;
    public Text text;
    public Image logo, CELogo;
    public string textID;
    public Vector3 showPosition, hidePosition, hideSecondPosition;
    Material logoMaterial;
    public CanvasGroup cGroup;

    public void Initialize()
    {
        text.text = Loc.GetText(textID);

        if (Persistent.Instance.justStarted)
        {
            gameObject.SetActive(true);
            transform.localPosition = showPosition;
        }
        else if (Persistent.Instance.lastPlayedLvl < 0 && Persistent.Instance.referenceProgressItem == null)
        {
            // No saved level and no reference item: the overlay is skipped and the camera flies in
            // at once. In any other case the overlay's visibility and position are left as they
            // are.
            block = true;
            gameObject.SetActive(false);
            transform.localPosition = hidePosition;
            CameraPosition.instance.FromSpaceToShip();
        }
        logoMaterial = logo.material;
        // The logo gets its own material instance so the _Offset and _Opacity writes below leave
        // the shared material asset unchanged.
        logoMaterial = new Material(logo.material);
        logo.material = logoMaterial;
        CELogo.gameObject.SetActive(true);
    }

    protected override void SetupAnimation()
    {
        AnimatedFunc = AlphaUpdateWithScale;
    }

    void OnClick()
    {      
        // Set first so a second click cannot start the transition again.
        block = true;
        if (!Persistent.Instance.noProfile)
        {
            CameraPosition.instance.FromSpaceToShip();
            HideAnimation(showPosition, showPosition, null);
        }
        else
        {
            HideAnimation(showPosition, showPosition, null);
            // Run by the name dialog when it closes; the cancel callback does nothing, leaving the
            // overlay hidden and block set.
            System.Action close = () =>
            {
                CameraPosition.instance.FromSpaceToShip();
                MainMenu.instance.achievement.CreatAchieveItems();
            };

            System.Action cancle = () =>
            {
            };
    
            EnterUserName.instance.Show(false, close, cancle);
            EnterUserName.instance.inputName.Select();
            EnterUserName.instance.inputName.ActivateInputField();
        }
    }

    /// <summary>
    /// Counts from 0 up to 10 seconds, then wraps. The shader offset is written only during the
    /// first second, so the splash sweeps about once every ten seconds, starting about one second
    /// after enable because the counter begins at 9.
    /// </summary>
    float offsetLogoSplash = 9;
    void ChangeSplashOffset()
    {
        if (offsetLogoSplash <= 1)
            logoMaterial.SetFloat("_Offset", offsetLogoSplash);

        if (offsetLogoSplash >= 10)
        {
            offsetLogoSplash = 0;
        }

        offsetLogoSplash += Time.deltaTime;
    }

    void Update()
    {
        if (!block && Input.GetMouseButtonDown(0) && Cursor.visible)
        {
            OnClick();
        }
        ChangeSplashOffset();
        // Keeps the logo shader's opacity in step with the canvas group fade.
        logoMaterial.SetFloat("_Opacity", cGroup.alpha);
    }
}

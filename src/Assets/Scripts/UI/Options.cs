/*
 * Options window that mirrors the active profile's settings into sliders and toggles and applies
 * audio, cursor and fullscreen. Initialize wires the buttons and must run first. OK writes the
 * controls back, saves the profile and reapplies everything; Cancel only hides the window. The
 * window can hand over to the difficulty panel and returns when that panel confirms. With no
 * active profile, it falls back to defaults.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Options : AnimatedWindow {
    public static Options instance;
    /// <summary>
    /// onOk and onCancel run after their buttons close the window. All three start as empty
    /// actions.
    /// </summary>
    public Action
        onOk = () => { },
        onCancel = () => { },
        onDifficulty = () => { };
    bool optionsShowed = false;
    /// <summary>
    /// True while the difficulty panel covers this window; Escape is ignored meanwhile.
    /// </summary>
    bool inOtherPanel = false;

    public AudioControler audioControler;
    public Slider musicSlider;
    public Slider effectsSlider;
    public Toggle fullScreenToggle;
    public Toggle muteToggle;
    public Toggle specialCursorToggle;
    public Toggle disableTipsToggle;
    public Button okButton, cancelButton, difficultyButton;

    Vector3 showPosition, upHidePosition, downHidePosition;
    ProfileOptions options;

    protected override void SetupAnimation () {
        AnimatedFunc = AlphaUpdateWithScale;
    }

    void Start () {
        SetOptions ();
        StartCoroutine (SetupOnNextFrame ());
    }

    /// <summary>
    /// Escape cancels only while the window is shown, not covered, not button-blocked, and no
    /// camera animator is running. The block image is kept matching whether the camera animator is
    /// enabled.
    /// </summary>
    void Update () {
        if (!blockedButtons && optionsShowed && !inOtherPanel && Input.GetKeyDown (KeyCode.Escape)) {
            if (CameraPosition.instance == null){
                OnClickCancel ();
            }
            else if (!CameraPosition.instance.animator.enabled){
                OnClickCancel ();
            }
        }
        if(CameraPosition.instance != null)
        {
            if(blockImage.activeSelf != CameraPosition.instance.animator.enabled)
            {
                SetBlock(CameraPosition.instance.animator.enabled);
            }
        }
    }

    /// <summary>
    /// Waits one frame before applying volume. Mute sends 0.0001 to both groups instead of the
    /// stored levels.
    /// </summary>
    IEnumerator SetupOnNextFrame () {
        yield return null;
        if (options.mute) {
            audioControler.SetMusicGroup (0.0001f);
            audioControler.SetSFXGroup (0.0001f);
        } else {
            audioControler.SetMusicGroup (options.music);
            audioControler.SetSFXGroup (options.effects);
        }
    }

    /// <summary>
    /// Hide targets in local space: 300 up when closing, 400 down when handing over to the
    /// difficulty panel.
    /// </summary>
    void SetupPositions () {
        upHidePosition = Vector3.up * 300;
        showPosition = Vector3.zero;
        downHidePosition = -Vector3.up * 400;
    }

    #region PUBLIC METHADS
    public void Initialize () {
        instance = this;
        okButton.onClick.AddListener (OnClickOk);
        cancelButton.onClick.AddListener (OnClickCancel);
        difficultyButton.onClick.AddListener (OnClickDifficulty);
        SetupPositions ();
        SetOptions ();
        // The coroutine is hosted on audioControler rather than on this window.
        audioControler.StartCoroutine (SetupOnNextFrame ());
    }

    public void SetOptions () {
        if (Persistent.activeProfile != null) {
            options = Persistent.activeProfile.options;
            SetFromProfile ();
        } else {
            // Defaults are full music and effects, the special cursor, fullscreen and no mute.
            // They are applied straight to the audio groups and controls.
            options = new ProfileOptions ();
            options.music = 1;
            options.effects = 1;
            options.cursor = true;
            options.mute = false;
            options.fullscreen = true;
            audioControler.SetMusicGroup (1);
            audioControler.SetSFXGroup (1);
            musicSlider.value = 1;
            effectsSlider.value = 1;
            fullScreenToggle.isOn = true;
            muteToggle.isOn = false;
            specialCursorToggle.isOn = true;
        }
    }

    /// <summary>
    /// Showing animates in place at showPosition; hiding moves up to upHidePosition.
    /// </summary>
    public void ShowOptions (bool show) {
        optionsShowed = show;
        if (show)
            ShowAnimation (showPosition, showPosition, null);
        else {
            HideAnimation (showPosition, upHidePosition, null);
        }
    }
    #endregion

    public void SetFromProfile () {
        options = Persistent.activeProfile.options;
        musicSlider.value = options.music;
        effectsSlider.value = options.effects;
        fullScreenToggle.isOn = options.fullscreen;
        muteToggle.isOn = options.mute;
        specialCursorToggle.isOn = options.cursor;
        disableTipsToggle.isOn = options.disableTips;

        if (specialCursorToggle.isOn)
            CursorSetting.instance.SetNecessaryCursor (CursorSetting.Cursors.Normal);
        else
            CursorSetting.instance.SetDefoultCursor ();

        // The resolution changes only when the stored preference differs from the current state.
        if(options.fullscreen != Screen.fullScreen)
            SetFullScreen(options.fullscreen);
        
        if(options.mute) {
            audioControler.SetMusicGroup(0.0001f);
            audioControler.SetSFXGroup(0.0001f);
        }
        else {
            audioControler.SetMusicGroup(options.music);
            audioControler.SetSFXGroup(options.effects);
        }
    }

    /// <summary>
    /// Writes the controls into options and applies the raw slider volumes without checking mute.
    /// OnClickOk then calls SetOptions, which reapplies the settings.
    /// </summary>
    void SetToProfile () {
        options.music = musicSlider.value;
        options.effects = effectsSlider.value;
        options.fullscreen = fullScreenToggle.isOn;
        options.mute = muteToggle.isOn;
        options.cursor = specialCursorToggle.isOn;
        options.disableTips = disableTipsToggle.isOn;

        audioControler.SetMusicGroup (musicSlider.value);
        audioControler.SetSFXGroup (effectsSlider.value);
    }

    /// <summary>
    /// Fullscreen uses the last entry of Screen.resolutions in FullScreenWindow mode, while
    /// windowed mode always uses 1024x768.
    /// </summary>
    void SetFullScreen (bool full) {
        if (full) {
            // www.forum.unity3d.com/threads/fullscreen-resolution-problem.170538/#post-2298275 
            Resolution[] resolutions = Screen.resolutions;
            Screen.SetResolution (resolutions [resolutions.Length - 1].width, resolutions [resolutions.Length - 1].height, FullScreenMode.FullScreenWindow);
        } else {
            Screen.SetResolution (1024, 768, full);
        }
    }

    #region BUTTONS METHADS
    public void OnClickOk () {
        if (!blockedButtons) {
            // Controls are stored and the profile saved before the window hides and SetOptions
            // reloads, and onOk runs last.
            SetToProfile ();
            Persistent.Instance.SaveProfile ();
            ShowOptions (false);
            SetOptions ();
            onOk ();
        }
    }

    public void OnClickCancel () {
        if (!blockedButtons) {
            ShowOptions (false);
            onCancel ();
        }
    }

    public void OnClickDifficulty () {
        if (!blockedButtons) {
            // Sets DifficultyChoice.onOk to show this window again, passing ShowAnimation a
            // callback that clears inOtherPanel. Then it opens the difficulty panel with its
            // cancel button and slides this window down.
            inOtherPanel = true;
            DifficultyChoice.instance.onOk = () => {
                ShowAnimation (showPosition, showPosition, () => inOtherPanel = false);
            };
            DifficultyChoice.instance.ActiveCancelButton (true);
            DifficultyChoice.instance.Show (true);
            HideAnimation (showPosition, downHidePosition, null);
        }
    }
    #endregion
}

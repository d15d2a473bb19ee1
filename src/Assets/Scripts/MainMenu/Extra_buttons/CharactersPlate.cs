/*
 * Character roster window. Initialize reveals each CharDescItem according to the profile's level
 * progress and links two sliders that scroll the character area vertically. Show animates the
 * window in or out, and OK or Escape closes it and calls onOk.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CharactersPlate : AnimatedWindow
{
    public static CharactersPlate instance;

    bool charactersShowed = false;

    public Button okButton;
    public Slider sliderRight;
    public Slider sliderLeft;
    public GameObject charArea;
    public CharDescItem[] descItem;

    Vector3 hidePosition;
    Vector3 showPosition;
    Vector3 areaDefaultPos;
    public Action onOk = () => { };

    void Update()
    {
        if (!blockedButtons && charactersShowed && Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickOk();
        }
    }

    public void Initialize()
    {
        instance = this;

        hidePosition = transform.localPosition;
        showPosition = Vector3.zero;

        okButton.onClick.AddListener(OnClickOk);

        // With no profile the level stays 0, so only entries with meetingLVL 0 or below are
        // revealed.
        int currentLevel = 0;
        if (!Persistent.Instance.noProfile)
        {
            currentLevel = Persistent.activeProfile.progress.GetLevelsProgress();
        }

        foreach (var o in descItem)
        {
            o.Setup(currentLevel);
        }

        // Both sliders call OnSliderChange, and each copies its value to the other, so either
        // slider scrolls the area and the two stay in step.
        sliderRight.onValueChanged.AddListener((float l) => 
        { 
            OnSliderChange(true); 
        });
        sliderLeft.onValueChanged.AddListener((float l) => 
        { 
            OnSliderChange(false); 
        });

        SetSliders();
    }

    protected override void SetupAnimation()
    {
        AnimatedFunc = AlphaUpdateWithScale;
    }

    public void Show(bool show)
    {
        charactersShowed = show;

        if (show)
        {
            ShowAnimation(showPosition, showPosition);
        }
        else
        {
            HideAnimation(showPosition, showPosition);
        }
    }

    /// <summary>
    /// Moves the area up by the slider's value from the position saved in SetSliders. A value of
    /// 100 puts the area 100 units above its start.
    /// </summary>
    public void OnSliderChange(bool right)
    {
        if (right)
        {
            charArea.transform.localPosition = new Vector3(areaDefaultPos.x, areaDefaultPos.y + sliderRight.value, areaDefaultPos.z);
            sliderLeft.value = sliderRight.value;
        }
        else
        {
            charArea.transform.localPosition = new Vector3(areaDefaultPos.x, areaDefaultPos.y + sliderLeft.value, areaDefaultPos.z);
            sliderRight.value = sliderLeft.value;
        }
    }

    void SetSliders()
    {
        // The scroll range is the last item's world-space y, plus its rect height, minus 40.
        float sizeY = descItem[descItem.Length - 1].GetComponent<RectTransform>().position.y +
             descItem[descItem.Length - 1].GetComponent<RectTransform>().rect.height - 40;
        sliderRight.maxValue = sizeY;
        sliderRight.value = 0;
        sliderLeft.maxValue = sizeY;
        sliderLeft.value = 0;

        // The base position is saved after both sliders are reset to 0, and every later scroll
        // offset is added to it.
        areaDefaultPos = charArea.transform.localPosition;
    }

    /// <summary>
    /// Escape in Update also comes here, so both ways of closing hide the window first and then
    /// call onOk.
    /// </summary>
    void OnClickOk()
    {
        Show(false);
        onOk();
    }
}

/*
 * Achievement window: builds a two-column grid of AchieveItem rows from the active profile,
 * scrolls it with two linked sliders and the mouse wheel, and on OK hides itself, marks
 * achievements as seen and saves the profile. Initialize must run before Show, since it captures
 * the hidden position and wires the button and sliders; CreatAchieveItems then lays out the grid
 * and resets the sliders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class AchievementPlate : AnimatedWindow
{
    public AchieveItem AchieveItemPrefab;

    public System.Action onOk = () => { };

    public static AchievementPlate instance = null;

    public Button okButton;

    public GameObject achieveArea;

    public Slider sliderRight, sliderLeft;

    bool achieveShowed = false;


    public List<AchieveItem> achieveItems;

    Vector3 hidePosition;
    Vector3 showPosition;
    private Vector3 areaDefaultPos;

    public float listHeight;

    private void Update()
    {
        if (!blockedButtons && achieveShowed)
        {
            // Escape is ignored while the camera animator runs.
            if (Input.GetKeyDown(KeyCode.Escape) && !CameraPosition.instance.animator.enabled)
            {
                OnClickOk();
            }
            // Each wheel notch moves 20 units; scrolling down raises the slider value, which lifts
            // the area to reveal lower rows, and the slider clamps at listHeight.
            float scroll = Input.mouseScrollDelta.y * 20 * -1;
            sliderLeft.value += scroll;
        }
        // Keeps the block overlay in step with the camera animator, so input is blocked while the
        // camera animates.
        if (CameraPosition.instance != null && blockImage.activeSelf != CameraPosition.instance.animator.enabled)
        {
            SetBlock(CameraPosition.instance.animator.enabled);
        }
        
    }

    

    public void Initialize()
    {
        instance = this;
        hidePosition = transform.localPosition;
        showPosition = Vector3.zero;
        okButton.onClick.AddListener(OnClickOk);

        // Each slider copies its value into the other; a Slider only raises onValueChanged when
        // its value changes, so the mirroring stops after one round.
        sliderRight.onValueChanged.AddListener((float a) => { OnSliderChange(true); });
        sliderLeft.onValueChanged.AddListener((float a) => { OnSliderChange(false); });
    } 

    protected override void SetupAnimation()
    {
        AnimatedFunc = AlphaUpdateWithScale;
    }

    void SetSliders ()
    {
        sliderRight.maxValue = listHeight;
        sliderRight.value = 0;
        sliderLeft.maxValue = listHeight;
        sliderLeft.value = 0;

        areaDefaultPos = achieveArea.transform.localPosition;
    }

    public void OnSliderChange(bool right)
    {
        if(right)
        {
            achieveArea.transform.localPosition = new Vector3(areaDefaultPos.x, areaDefaultPos.y +  sliderRight.value, areaDefaultPos.z);
            sliderLeft.value = sliderRight.value;
        }
        else
        {
            achieveArea.transform.localPosition = new Vector3(areaDefaultPos.x, areaDefaultPos.y + sliderLeft.value, areaDefaultPos.z);
            sliderRight.value = sliderLeft.value;
        }

        
    }

    public void CreatAchieveItems ()
    {
        ProfileAchieve allAchieves = Persistent.activeProfile.achieve;
        int listLength = allAchieves.achieves.Length;
        achieveItems = new List<AchieveItem>();
        RectTransform rect = AchieveItemPrefab.GetComponent<RectTransform>();

        int column = 0;
        int row = 0;
        int side = -1;


        for (int i = 0; i < listLength; i++)
        {
            AchieveItem newItem = Instantiate(AchieveItemPrefab);

            newItem.transform.SetParent(achieveArea.transform);

            newItem.transform.localScale = Vector3.one;

            // Two columns, each pushed outward by height/16 (side alternates with each item,
            // matching the column); rows step down by 1.125 heights. With a 400x100 prefab, item 0
            // sits at (-206.25, -50) and item 3 at (206.25, -162.5).
            newItem.transform.localPosition = new Vector3( rect.sizeDelta.x * column - rect.sizeDelta.x /2 + rect.sizeDelta.y/16 * side,
                (rect.sizeDelta.y + rect.sizeDelta.y / 8) * -1 * (row) - rect.sizeDelta.y / 2);

            newItem.SetItem(allAchieves.achieves[i]);
            achieveItems.Add(newItem);

            column++;
            if(column > 1)
            {
                column = 0;
                row++;
            }
            side = side * -1;
            if(i == listLength - 1)
            {
                // Uses row after the final increment: 10 items of height 100 give row 5 and
                // 112.5*5 - 50 - 400 = 112.5. With no achievements listHeight keeps its previous
                // value.
                listHeight = (rect.sizeDelta.y + rect.sizeDelta.y / 8) * (row) - rect.sizeDelta.y / 2 - 4 * (rect.sizeDelta.y);
            }
        }

        SetSliders();
    }

    public void Show(bool show)
    {
        achieveShowed = show;
        if (show)
        {
            ShowAnimation(showPosition, showPosition);
        }
        else
        {
            HideAnimation(showPosition, hidePosition);
        }
    }

    /// <summary>
    /// Clears glow on the existing rows so the open list matches the profile's new state before
    /// saving.
    /// </summary>
    void SetHadSee()
    {
        Persistent.activeProfile.achieve.SetLooked();

        foreach (AchieveItem item in achieveItems)
        {
            item.glow.gameObject.SetActive(false);
        }

        Persistent.Instance.SaveProfile();
    }

    void OnClickOk ()
    {
        if (!blockedButtons)
        {
            Show(false);
            SetHadSee();
            onOk();

        }
    }
}

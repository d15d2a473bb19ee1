/*
 * Logbook window that builds a card for each LogbookPref, lays the cards out in two columns, and
 * scrolls them with two linked sliders or the mouse wheel. Initialize must create, then sort, then
 * size the sliders, because each step needs the previous step's list or height. A card is revealed
 * only when the active profile's level progress has reached the level encoded in the card's sprite
 * name. Input is ignored and a block image is shown while the camera animator is running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LogbookPlate : AnimatedWindow
{
    public static LogbookPlate instance;

    /// <summary>
    /// Gates Escape and wheel scrolling. It is set by Show.
    /// </summary>
    bool LogbookShowed;

    public GameObject logArea;
    public Button okButton;
    public LogbookItem logbookItemPrefab;
    public LogbookPref[] logbookPref;
    public Slider sliderRight;
    public Slider sliderLeft;

    List<LogbookItem> logbookItems;
    Vector3 hidePosition;
    Vector3 showPosition;
    float listHeight;
    Vector3 areaDefaultPos;

    public Action onOk = () => { };

    void Update()
    {
        if (!blockedButtons && LogbookShowed)
        {
            // Escape is ignored while the camera animator is enabled.
            if (Input.GetKeyDown(KeyCode.Escape) && !CameraPosition.instance.animator.enabled)
            {
                OnClickOk();
            }

            // One notch of downward scroll (delta y −1) adds 20 to sliderLeft, and the slider
            // clamps the value to its range.
            float scroll = Input.mouseScrollDelta.y * 20 * -1;
            sliderLeft.value += scroll;
        }

        // Checked every frame, even while hidden, so the block image always matches whether the
        // camera animator is enabled.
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

        CreatItem();
        SortItems();
        SetSliders();
    }

    void CreatItem()
    {
        logbookItems = new List<LogbookItem>();

        for (int i = 0; i < logbookPref.Length; i++)
        {
            LogbookItem newItem = Instantiate(logbookItemPrefab);
            newItem.transform.SetParent(logArea.transform);
            newItem.transform.localScale = Vector3.one;

            // The first two characters of the sprite name give the meeting level: a made-up name
            // "12_probe" gives 12. A name shorter than two characters, or one that is not a number
            // after trimming, makes this throw.
            int meetLevel = int.Parse(logbookPref[i].sprite.name.Remove(2).Trim());

            var location = LevelsOrder.GetLocationByLevel(meetLevel);
            var show = false;
            // With no active profile every card stays hidden.
            if (Persistent.activeProfile != null)
            {
                show = meetLevel <= Persistent.activeProfile.progress.GetLevelsProgress();
            }
            
            // The description is formatted from LOG_ITEM with the localized location name and the
            // level number.
            newItem.Initialize(logbookPref[i].sprite, Loc.GetText(logbookPref[i].nameId),
                Loc.GetTextFormat("LOG_ITEM", Loc.GetText(location.ToString()), meetLevel.ToString()), show);
            logbookItems.Add(newItem);
        }
    }

    /// <summary>
    /// Even indices go in the left column and odd indices in the right, and a row advances after
    /// each right item. With item width w and height h, x is ±(w/2 + w/8) and y is −(1.1h × row) −
    /// h/10. For w=400 and h=200 that gives x=±250 and row 1 at y=−240.
    /// </summary>
    void SortItems()
    {
        bool left= true;
        int verticalIndex = 0;

        Vector2 preafabSizeX_Y = logbookItemPrefab.GetComponent<RectTransform>().rect.size;
        for (int i = 0; i < logbookItems.Count; i++)
        {
            if (left)
            {
                logbookItems[i].transform.localPosition = new Vector3(-preafabSizeX_Y.x / 2 -preafabSizeX_Y.x / 8,
                    (preafabSizeX_Y.y + preafabSizeX_Y.y / 10 ) * verticalIndex*-1 - preafabSizeX_Y.y / 10, 0);
                left = false;
            }
            else
            {
                logbookItems[i].transform.localPosition = new Vector3(preafabSizeX_Y.x / 2 + preafabSizeX_Y.x / 8,
                    (preafabSizeX_Y.y + preafabSizeX_Y.y / 10) * verticalIndex*-1 -preafabSizeX_Y.y / 10, 0);
                verticalIndex++;
                left = true;
            }
        }

        // Only completed rows are counted. With 5 items verticalIndex is 2, so for h=200
        // listHeight is 440 and the single item in the last row adds nothing.
        listHeight = (preafabSizeX_Y.y + preafabSizeX_Y.y / 10) * verticalIndex;
    }

    void SetSliders()
    {
        sliderRight.maxValue = listHeight;
        sliderRight.value = 0;
        sliderLeft.maxValue = listHeight;
        sliderLeft.value = 0;
        // Scroll offsets are added to the area position saved here.
        areaDefaultPos = logArea.transform.localPosition;
    }

    /// <summary>
    /// Same linking as the character plate: the moved slider positions the area, and its value is
    /// copied to the other slider.
    /// </summary>
    public void OnSliderChange(bool right)
    {
        if (right)
        {
            logArea.transform.localPosition = new Vector3(areaDefaultPos.x, areaDefaultPos.y + sliderRight.value, areaDefaultPos.z);
            sliderLeft.value = sliderRight.value;
        }
        else
        {
            logArea.transform.localPosition = new Vector3(areaDefaultPos.x, areaDefaultPos.y + sliderLeft.value, areaDefaultPos.z); ;
            sliderRight.value = sliderLeft.value;
        }        
    }

    protected override void SetupAnimation()
    {
        AnimatedFunc = AlphaUpdateWithScale;
    }

    public void Show(bool show)
    {
        LogbookShowed = show;

        if (show)
        {
            ShowAnimation(showPosition, showPosition);
        }
        else
        {
            HideAnimation(showPosition, showPosition);
        }
    }

    void OnClickOk()
    {
        Show(false);
        onOk();
    }

    /// <summary>
    /// Serializable so the array can be filled in the inspector with a sprite and a name key for
    /// each logbook card.
    /// </summary>
    [Serializable]
    public class LogbookPref
    {
        public Sprite sprite;
        public string nameId;
    }
}

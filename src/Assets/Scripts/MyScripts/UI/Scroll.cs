/*
 * A strip listing the costs of a CallRes, with workers first and then each resource whose amount
 * is above zero, one icon, number and background slot each. Every frame it marks unaffordable
 * costs with a red, enlarged number. When a shortage is found and the cooldown has run out, it
 * pulses those icons along curve. Update reads callRes, which Show sets before activating the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scroll : MonoBehaviour
{
    public RectTransform rect;
    public Image[] icons;
    public Text[] nums;
    public Sprite[] resSprite;
    public GameObject[] resSpriteBG;

    public AnimationCurve curve;

    bool isPlayed;
    float noResTimer;
    float animTimer;
    float curveLength;
    int quantity;

    /// <summary>
    /// Limits how often the pulse can restart to once per second.
    /// </summary>
    const float noResAnimDelay = 1.0f;

    CallRes callRes;

    private void Update()
    {
        if (noResTimer > 0f)
        {
            noResTimer -= Time.deltaTime;
        }

        UpdateRes();
    }

    private void UpdateRes()
    {
        var i = 0;

        // The local function shares the counter i, so slots are visited in the same order
        // ShowResources filled them.
        void UpdateItem(bool have)
        {
            if (have)
            {
                nums[i].rectTransform.localScale = Vector3.one;
                nums[i].color = Color.white;
            }
            else
            {
                nums[i].rectTransform.localScale = Vector3.one * 1.15f;
                nums[i].color = Color.red;

                // A shortage restarts the pulse only after the cooldown ends, and several
                // shortages in one frame start it once.
                if (noResTimer <= 0)
                {
                    noResTimer = noResAnimDelay;
                    animTimer = 0;

                    isPlayed = true;
                }
            }

            i++;
        }

        if (callRes.workers > 0)
        {
            UpdateItem(callRes.HaveWorkers());
        }

        foreach (var src in callRes.res)
        {
            if (src.amount > 0)
                UpdateItem(src.Check());
        }

        if (isPlayed)
        {
            var animValue = curve.Evaluate(animTimer);

            void UpdateScale(bool have)
            {
                if (have)
                {
                    icons[i].rectTransform.localScale = Vector3.one;
                }
                else
                {
                    // Missing resources take the curve's current value as their icon's x and y
                    // scale.
                    icons[i].rectTransform.localScale = new Vector3(animValue, animValue, 1);
                }

                i++;
            }

            // UpdateScale shares the same counter, so it is reset before the second pass.
            i = 0;

            if (callRes.workers > 0)
            {
                UpdateScale(callRes.HaveWorkers());
            }

            foreach (var src in callRes.res)
            {
                if (src.amount > 0)
                    UpdateScale(src.Check());
            }

            animTimer += Time.deltaTime;

            // curveLength is the time of the curve's last key, so the pulse ends with the curve.
            if (animTimer >= curveLength)
            {
                isPlayed = false;
            }
        }
    }

    public void Show(CallRes callRes, float x)
    {
        this.callRes = callRes;

        isPlayed = false;
        // The immediate UpdateRes sees this small positive timer, so the first pulse starts about
        // 0.05 seconds later.
        noResTimer = 0.05f;
        animTimer = 0;

        // The curve needs at least one key, otherwise the index is -1.
        curveLength = curve.keys[curve.length - 1].time;

        HideAll();
        ShowResources();
        SetRect(x);
        UpdateRes();

        gameObject.SetActive(true);
    }

    void ShowResources()
    {
        quantity = 0;

        if (callRes.workers > 0)
        {
            // Workers use the sprite at resSprite[20].
            ShowItem(20, callRes.workers, quantity);
            quantity++;
        }

        foreach (var src in callRes.res)
        {
            if (src.amount > 0)
            {
                ShowItem(src.type, src.amount, quantity);

                quantity++;
            }
        }
    }

    void ShowItem(int type, int amount, int i)
    {
        icons[i].gameObject.SetActive(true);
        icons[i].sprite = resSprite[type];
        icons[i].rectTransform.localScale = Vector3.one;

        nums[i].gameObject.SetActive(true);
        nums[i].text = amount.ToString();
        nums[i].rectTransform.localScale = Vector3.one;

        resSpriteBG[i].SetActive(true);
    }

    void SetRect(float x)
    {
        // Each shown item adds 100 units of width, so three costs make the strip 300 wide.
        rect.sizeDelta = new Vector2(quantity * 100, rect.sizeDelta.y);
        rect.anchoredPosition = new Vector3(x, rect.anchoredPosition.y);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void HideAll()
    {
        // The loop is bounded by icons.Length, so nums and resSpriteBG need at least as many
        // entries.
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i].gameObject.SetActive(false);
            nums[i].gameObject.SetActive(false);
            resSpriteBG[i].SetActive(false);
        }
    }
}

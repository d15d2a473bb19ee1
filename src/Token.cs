/*
 * Shows one level's badge on the map. SetState picks the badge sprite and TokenState from a
 * ProfileProgressItem, and the next unplayed level gets its own sprite. Pointer events mark hover
 * and forward clicks to the map's token container unless blockToken is set. ChangeState compares
 * Map.instance.itemChanged, the earlier progress snapshot, with the stored progress for the same
 * level. It then plays either an icon swap or a best-time swap before calling the supplied
 * callback, and it clears that snapshot and Persistent.Instance.referenceProgressItem once the
 * choice is made.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Token : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    /// <summary>
    /// Badge kinds chosen by SetState. The locked levels and the next playable level both use
    /// empty, and they differ only in the sprite.
    /// </summary>
    public enum TokenState
    {
        empty,
        easyGold,
        normalBronze,
        normalSilver,
        normalGold,
        expertGold
    }
    /// <summary>
    /// When true, the hover and click handlers ignore the pointer. The container sets it for whole
    /// groups while they animate.
    /// </summary>
    public bool blockToken;
    public TokenState tokenState;

    public Image tokenBG;
    public Image glowBG;
    public ProfileProgressItem profileProgressItem;
    public Sprite affordableMission, empty, easyGold, normalBronze, normalSilver, normalGold, expertGold, glow;
    public Text nLevel;
    public Text oldBestTime, newBestTime;
    public Color onMouseOverColor, onSelectColor;
    public bool onMouseOver = false;
    public bool select = false;
    /// <summary>
    /// Layout slots filled by the container. showPosition is where the token rests while its group
    /// is visible. hidePosition is 100 units below it, where slide-in starts and slide-out ends.
    /// </summary>
    public Vector3 showPosition;
    public Vector3 hidePosition;
    [HideInInspector]
    public int lvl { get; private set; }

    /// <summary>
    /// Stopping every coroutine first means a second call restarts the shake instead of stacking
    /// two. It also stops any ChangeState animation running on this token.
    /// </summary>
    public void PlayUnselected()
    {
        StopAllCoroutines();
        StartCoroutine(Unselected());
    }

    /// <summary>
    /// Routed through the container so it can keep a single selection and refuse levels that are
    /// not yet unlocked.
    /// </summary>
    public void SelectToken()
    {
        Map.instance.tokenConteiner.SelectToken(this);
    }

    public void ShowSelcted(bool show)
    {
        glowBG.gameObject.SetActive(show);
    }

    /// <summary>
    /// Only alpha changes. The glow takes the same alpha, so a fade also fades the selection
    /// highlight.
    /// </summary>
    public void SetAlphaToken(float alpha)
    {
        tokenBG.color = new Color(tokenBG.color.r, tokenBG.color.g, tokenBG.color.b, alpha);
        nLevel.color = new Color(nLevel.color.r, nLevel.color.g, nLevel.color.b, alpha);
        glowBG.color = new Color(glowBG.color.r, glowBG.color.g, glowBG.color.b, alpha);
    }

    /// <summary>
    /// With a positive best time, expert beats normal and normal beats relax. Under normal, only 1,
    /// 2 or 3 stars set a sprite; any other count, or a best time of exactly zero, leaves the
    /// sprite and state as they were.
    /// </summary>
    public void SetState(ProfileProgressItem profileProgressItem)
    {
        this.profileProgressItem = profileProgressItem;
        // The glow takes the hover colour but starts fully transparent; its alpha is later driven
        // by SetAlphaToken.
        glowBG.color = new Color(onMouseOverColor.r, onMouseOverColor.g, onMouseOverColor.b, 0);
        nLevel.text = profileProgressItem.level.ToString();
        lvl = profileProgressItem.level;

        if (profileProgressItem.bestTime < 0) // completing of level are not attempted
        {
            // Unattempted levels all show as empty, except the one that is next in progression,
            // which gets the affordableMission sprite.
            if (Persistent.activeProfile.progress.GetNextProgressLevel() != profileProgressItem.level)
            {
                tokenBG.sprite = empty;
                tokenState = TokenState.empty;
            }
            else
            {
                tokenBG.sprite = affordableMission;
                tokenState = TokenState.empty;
            }

            return;
        }
        else if (profileProgressItem.bestTime > 0)
        {
            if (profileProgressItem.expert)
            {
                tokenBG.sprite = expertGold;
                tokenState = TokenState.expertGold;
            }
            else if (profileProgressItem.normal)
            {
                if (profileProgressItem.stars == 1)
                {
                    tokenBG.sprite = normalBronze;
                    tokenState = TokenState.normalBronze;
                }
                if (profileProgressItem.stars == 2)
                {
                    tokenBG.sprite = normalSilver;
                    tokenState = TokenState.normalSilver;
                }
                if (profileProgressItem.stars == 3)
                {
                    tokenState = TokenState.normalGold;
                    tokenBG.sprite = normalGold;
                }
            }
            else if (profileProgressItem.relax)
            {
                tokenBG.sprite = easyGold;
                tokenState = TokenState.easyGold;
            }
        }


    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (blockToken == false)
            onMouseOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if(blockToken == false)
            onMouseOver = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (blockToken == false)
            SelectToken();
    }

    /// <summary>
    /// Icon changes win over time changes. A changed star count or difficulty flag replays the
    /// badge; otherwise a first or faster time replays the time text; otherwise the callback runs
    /// at once.
    /// </summary>
    public void ChangeState(ProfileProgressItem newProgressItem, float changeTime, System.Action onEndTrasition)
    {
        if (StarCountChanged() || DifficultyChanged())
        {
            StartCoroutine(ShowChangeIcon(newProgressItem, changeTime, onEndTrasition));
        }
        else if (BestTimeChanged())
        {
            StartCoroutine(ShowChangeTime(newProgressItem, changeTime, onEndTrasition));
        }
        else
        {
            onEndTrasition();
        }

        // ShowChangeTime reads itemChanged before its first yield, and StartCoroutine runs a
        // coroutine up to that yield immediately. Those reads therefore happen before this line
        // clears the snapshot, and moving them after a yield would dereference null.
        Persistent.Instance.referenceProgressItem = null;
        Map.instance.itemChanged = null;
    }

    /// <summary>
    /// Horizontal shake. dir drops from 1 to 0 at 1.8 per second, about 0.56 s, while the sine
    /// phase advances 2000 degrees per second. The token swings up to 15 units either way for about
    /// three cycles with shrinking amplitude, then snaps back to showPosition.
    /// </summary>
    IEnumerator Unselected()
    {
        Vector3 pos = showPosition;
        Vector3 offset = new Vector3(15, 0, 0);
        float dir = 1;
        float speed = 1.8f;
        float angleSpeed = 2000;
        float angle = 0;
        float a = 0;
        while (dir >= 0)
        {
            a = Mathf.Sin(angle * Mathf.Deg2Rad);
            transform.localPosition = pos + offset * dir * a;
            dir -= speed * Time.deltaTime;
            angle += angleSpeed * Time.deltaTime;
            yield return null;
        }
        transform.localPosition = pos;

    }

    /// <summary>
    /// Speed is doubled, so each of the three phases lasts about changeTime / 2. First the old time
    /// slides up 56 units. After 0.25 s it fades out at 1.5 times the rate (gone by dir of about
    /// 0.67) while the new time fades in and shrinks from 1.4 to 1 at the raised spot. After 0.7 s
    /// the new time slides back down and fades out; with changeTime 1 the whole run takes about
    /// 2.45 s.
    /// </summary>
    IEnumerator ShowChangeTime(ProfileProgressItem newProgressItem, float changeTime, System.Action onEndTranform)
    {
        float dir = 0;
        float speed = (1 / changeTime) * 2;

        Vector3 hidePos = Vector3.zero;
        Vector3 showPos = new Vector3(0, 56, 0);

        oldBestTime.gameObject.SetActive(true);
        newBestTime.gameObject.SetActive(true);

        oldBestTime.text = VictoryPanel.FloatToTime(Map.instance.itemChanged.bestTime);
        newBestTime.text = VictoryPanel.FloatToTime(newProgressItem.bestTime);

        // For level 44 the raw values are floored to whole numbers instead of using FloatToTime
        // formatting.
        if (lvl != 44)
        {
            oldBestTime.text = VictoryPanel.FloatToTime(Map.instance.itemChanged.bestTime);
            newBestTime.text = VictoryPanel.FloatToTime(newProgressItem.bestTime);
        }
        else
        {
            oldBestTime.text = Mathf.Floor(Map.instance.itemChanged.bestTime).ToString();
            newBestTime.text = Mathf.Floor(newProgressItem.bestTime).ToString();
        }

        newBestTime.color = new Color(newBestTime.color.r, newBestTime.color.g, newBestTime.color.b, 0);
        newBestTime.transform.localScale = Vector3.one * 1.4f;
        newBestTime.transform.localPosition = showPos;

        while (dir <= 1)
        {
            oldBestTime.transform.localPosition = Vector3.Lerp(hidePos, showPos, dir);
            dir += speed * Time.deltaTime;
            yield return null;
        }

        dir = 0;

        yield return new WaitForSeconds(0.25f);

        while (dir <= 1)
        {
            oldBestTime.color = new Color(oldBestTime.color.r, oldBestTime.color.g, oldBestTime.color.b, Mathf.Clamp01(1 - dir * 1.5f));
            newBestTime.color = new Color(newBestTime.color.r, newBestTime.color.g, newBestTime.color.b, dir);
            newBestTime.transform.localScale = Vector3.Lerp(Vector3.one * 1.4f, Vector3.one, dir);
            dir += speed * Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(0.7f);

        dir = 0;

        while (dir <= 1)
        {
            newBestTime.transform.localPosition = Vector3.Lerp(showPos, hidePos, dir);
            newBestTime.color = new Color(newBestTime.color.r, newBestTime.color.g, newBestTime.color.b, 1 - dir);
            dir += speed * Time.deltaTime;
            yield return null;
        }

        onEndTranform();
    }

    /// <summary>
    /// Fades the badge out while growing it to 1.2 times its scale, swaps in the new state at zero
    /// alpha, then fades back in while shrinking to the starting scale. Each half takes about
    /// changeTime.
    /// </summary>
    IEnumerator ShowChangeIcon(ProfileProgressItem newProgressItem, float changeTime, System.Action onEndTranform)
    {
        float dir = 0f;
        float speed = 1 / changeTime;

        Vector3 hideScale = transform.localScale * 1.2f;
        Vector3 showScale = transform.localScale;

        while (dir <= 1)
        {
            SetAlphaToken(Mathf.Lerp(1, 0, dir));
            transform.localScale = Vector3.Lerp(showScale, hideScale, dir);
            dir += speed * Time.deltaTime;
            yield return null;
        }

        dir = 0;
        // Pinned to exact end values because the loop stops at the last dir not above 1, which may
        // fall short of 1.
        SetAlphaToken(0);
        transform.localScale = hideScale;
        SetState(newProgressItem);

        while (dir <= 1)
        {
            SetAlphaToken(Mathf.Lerp(0, 1, dir));
            transform.localScale = Vector3.Lerp(hideScale, showScale, dir);
            dir += speed * Time.deltaTime;
            yield return null;
        }

        onEndTranform();

    }

    /// <summary>
    /// Compares the snapshot's time with the stored one. It returns true when the snapshot had no
    /// attempt (negative time), or when the snapshot's positive time is larger than the stored one,
    /// meaning the stored run is faster. For example, snapshot 42.5 with stored 40 gives true, and
    /// snapshot 0 gives false.
    /// </summary>
    private bool BestTimeChanged()
    {
        float futureBestTime = Map.instance.itemChanged.bestTime;
        float lastBestTime = Persistent.activeProfile.progress.GetLevelData(Map.instance.itemChanged.level).bestTime;

        if (futureBestTime < 0 || futureBestTime > 0 && futureBestTime > lastBestTime)
            return true;

        return false;
    }

    /// <summary>
    /// True only when the stored star count is higher than the snapshot's.
    /// </summary>
    private bool StarCountChanged()
    {
        if (Map.instance.itemChanged.stars < Persistent.activeProfile.progress.GetLevelData(Map.instance.itemChanged.level).stars)
            return true;
        return false;
    }

    /// <summary>
    /// False if the snapshot already had expert, or had both normal and relax. Otherwise true when
    /// the stored item has any of expert, normal or relax that the snapshot lacked.
    /// </summary>
    private bool DifficultyChanged()
    {
        if (Map.instance.itemChanged.expert)
            return false;
        if (Map.instance.itemChanged.normal && Map.instance.itemChanged.relax)
            return false;
        if (!Map.instance.itemChanged.expert && Persistent.activeProfile.progress.GetLevelData(Map.instance.itemChanged.level).expert)
            return true;
        if (!Map.instance.itemChanged.normal && Persistent.activeProfile.progress.GetLevelData(Map.instance.itemChanged.level).normal)
            return true;
        if (!Map.instance.itemChanged.relax && Persistent.activeProfile.progress.GetLevelData(Map.instance.itemChanged.level).relax)
            return true;

        return false;
    }

}

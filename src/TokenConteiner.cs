/*
 * Builds and animates the level tokens on the map. Initialize, given an active profile, creates
 * one token per level from 1 to LevelsOrder.MaxLevel and groups them into one TokensAccessory per
 * location. It then lays each group out on a grid and leaves the tokens hidden and inactive.
 * ShowTokens slides whole groups in or out with staggered timing and fades the two slash images
 * around the visible group. The three-argument overload also replays the just-finished level's
 * change and selects the following level, and SelectToken keeps at most one highlighted token
 * while refusing locked levels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class TokenConteiner : MonoBehaviour
{
    /// <summary>
    /// Tokens of one location. The list references the same Token objects held in the container's
    /// tokens array, and IShowTokens records whether the group is shown or being shown.
    /// </summary>
    [Serializable]
    public class TokensAccessory
    {
        public bool IShowTokens = false;
        public LevelsOrder.Location location;
        public List<Token> tokens;

        public void SetAllBlock(bool block)
        {
            foreach (var token in tokens)
                token.blockToken = block;
        }

        public void SetAllActive(bool active)
        {
            foreach (var token in tokens)
                token.gameObject.SetActive(active);
        }

        public void StopAllCoroutinesTokens()
        {
            foreach (var token in tokens)
                token.StopAllCoroutines();
        }
    }

    public List<TokensAccessory> tokensAccessories;

    public bool blockedButtons { get; private set; }
    /// <summary>
    /// Assigned to this component in Initialize.
    /// </summary>
    public TokenConteiner instance;
    public Token tokenPrefub;
    /// <summary>
    /// Indexed by level - 1, so tokens[0] is level 1.
    /// </summary>
    public Token[] tokens;
    public Vector3 centerPosition;
    public Vector2 offsetXY;
    public Token selectedToken;

    public Image slashTop;
    public Image slashBottom;

    /// <summary>
    /// Tokens are only built when a profile is active, but the slashes are made transparent and
    /// inactive either way.
    /// </summary>
    public void Initialize()
    {
        instance = this;
        if (Persistent.activeProfile != null)
        {
            CreatTokens();
            CreatAccsessories();
            SetTokensOrder();
        }

        slashTop.color = new Color(slashTop.color.r, slashTop.color.g, slashTop.color.b, 0);
        slashBottom.color = new Color(slashBottom.color.r, slashBottom.color.g, slashBottom.color.b, 0);

        slashTop.gameObject.SetActive(false);
        slashBottom.gameObject.SetActive(false);
    }

    private void CreatTokens()
    {
        // Level IDs run from 1 to MaxLevel, so progress[i] lines up with tokens[i].
        int[] levelIDs = new int[LevelsOrder.MaxLevel];

        for (int i = 0; i < levelIDs.Length; i++)
        {
            levelIDs[i] = (i + 1);
        }

        var progress = Persistent.activeProfile.progress.GetLevelsData(levelIDs);

        tokens = new Token[levelIDs.Length];
        for (int i = 0; i < levelIDs.Length; i++)
        {
            tokens[i] = Instantiate(tokenPrefub);

            // The level named by the map's changed-item snapshot starts from that snapshot rather
            // than from stored progress. This lets ChangeState later animate from the old look to
            // the stored one.
            if (Map.instance.itemChanged != null && Map.instance.itemChanged.level - 1 == i)
            {
                tokens[i].SetState(Map.instance.itemChanged);
            }
            else
            {
                tokens[i].SetState(progress[i]);
            }


            tokens[i].transform.SetParent(transform);
            tokens[i].gameObject.name = "Level " + (i + 1).ToString();
            tokens[i].transform.localScale = new Vector3(1, 1, 1);
        }

    }

    private void CreatAccsessories()
    {
        tokensAccessories = new List<TokensAccessory>();

        // Walks enum values from earth up to, but not including, last. IsDefined skips any numeric
        // gaps in the enum.
        for (var location = LevelsOrder.Location.earth; location < LevelsOrder.Location.last; location++)
        {
            if (Enum.IsDefined(typeof(LevelsOrder.Location), location))
            {
                TokensAccessory tokensAccessory = new TokensAccessory();
                tokensAccessory.location = location;
                tokensAccessory.tokens = new List<Token>();

                Vector2Int range = LevelsOrder.GetLevelsRange(location);
                // Ranges are inclusive and 1-based, hence the index level - 1. A level that falls
                // in two ranges would share one Token between groups.
                for (int level = range.x; level <= range.y; level++)
                {
                    tokensAccessory.tokens.Add(tokens[level - 1]);
                }
                tokensAccessories.Add(tokensAccessory);
            }
        }
    }

    /// <summary>
    /// A group of up to 8 tokens forms one centred row; for example, 3 tokens with offsetXY.x = 100
    /// land at x -100, 0 and 100. Larger groups wrap every 8 tokens, with even rows shifted right
    /// and odd rows left by a quarter step. All rows share the 8-column grid, so a short last row
    /// is not re-centred. Rows step down by offsetXY.y and the block is lifted by half its height,
    /// so 20 tokens give 3 rows at +y, 0 and -y around centerPosition.
    /// </summary>
    private void SetTokensOrder()
    {
        int countSidebyside = 8;

        for (int accessoryID = 0; accessoryID < tokensAccessories.Count; accessoryID++)
        {
            int threshold = countSidebyside;
            int tokenInRow = 0;
            int row = 0;
            int countRow = Mathf.CeilToInt((float)tokensAccessories[accessoryID].tokens.Count / threshold);
            float addPos = 0, shiftRows = 0;

            for (int i = 0; i < tokensAccessories[accessoryID].tokens.Count; i++)
            {

                if (tokensAccessories[accessoryID].tokens.Count <= countSidebyside)
                {
                    shiftRows = 0;
                    addPos = offsetXY.x * i - 0.5f * (tokensAccessories[accessoryID].tokens.Count - 1) * offsetXY.x;
                }
                else
                {
                    shiftRows = row % 2 > 0 ? offsetXY.x / 4f * -1 : offsetXY.x / 4f;
                    addPos = offsetXY.x * tokenInRow + shiftRows - 0.5f * (countSidebyside - 1) * offsetXY.x;
                }

                Vector3 pos = new Vector3((centerPosition.x + addPos), centerPosition.y - offsetXY.y * row, centerPosition.z);
                pos = new Vector3(pos.x, pos.y + 0.5f * (countRow - 1) * offsetXY.y, pos.z);
                tokensAccessories[accessoryID].tokens[i].showPosition = pos;
                // Tokens are parked 100 units straight below their slot and deactivated until
                // their group is shown.
                tokensAccessories[accessoryID].tokens[i].hidePosition = new Vector3(pos.x, pos.y - 100, pos.z);
                tokensAccessories[accessoryID].tokens[i].transform.localPosition = tokensAccessories[accessoryID].tokens[i].hidePosition;

                tokenInRow = tokenInRow + 1;
                if (tokenInRow > threshold - 1)
                {
                    tokenInRow = 0;
                    row = row + 1;
                    if (tokensAccessories[accessoryID].tokens.Count - i < threshold)
                    {
                        threshold = tokensAccessories[accessoryID].tokens.Count - i;
                    }

                }
            }

            tokensAccessories[accessoryID].SetAllActive(false);
        }
    }

    /// <summary>
    /// With show true, every other visible group slides out and the target slides in after a
    /// hideTime / 3 delay. The slashes fade straight in, or, when a group was hidden, fade out
    /// first and then back in around the new group. With show false, every visible group slides out
    /// and the slashes fade away. The target is run again even if it is already shown.
    /// </summary>
    public void ShowTokens(bool show, float hideTime, LevelsOrder.Location location)
    {
        bool isAllComplite = false;

        if (show) // all other previously showed locations must disappear
        {
            foreach (var tokenAccessory in tokensAccessories)
            {
                if (tokenAccessory.IShowTokens && location != tokenAccessory.location)
                {
                    tokenAccessory.IShowTokens = false;
                    StartCoroutine(Show(false, hideTime, tokenAccessory));
                    // Stops the tokens' own coroutines, such as the shake. The slide itself runs
                    // on this container, so it keeps going.
                    tokenAccessory.StopAllCoroutinesTokens();
                    isAllComplite = true;
                }
            }

            foreach (var tokenAccessory in tokensAccessories)
            {
                if (location == tokenAccessory.location)
                {
                    tokenAccessory.IShowTokens = true;
                    StartCoroutine(Show(show, hideTime, tokenAccessory));
                    if (isAllComplite)
                    {
                        StartCoroutine(ShowSlash(false, hideTime, tokenAccessory, () =>
                        {
                            StartCoroutine(ShowSlash(true, hideTime, tokenAccessory, () => { }));

                        }));
                    }
                    else
                        StartCoroutine(ShowSlash(true, hideTime, tokenAccessory, () => { }));

                }
            }
        }
        else
        {
            foreach (var tokenAccessory in tokensAccessories)
            {
                if (tokenAccessory.IShowTokens)
                {
                    tokenAccessory.IShowTokens = false;
                    StartCoroutine(Show(false, hideTime, tokenAccessory));
                    tokenAccessory.StopAllCoroutinesTokens();

                    StartCoroutine(ShowSlash(false, hideTime, tokenAccessory, () => { }));
                }
            }
        }

    }

    /// <summary>
    /// Slides the location's group in over hideTime + 0.5 with no delay, then selects the level
    /// after itemChanged. It replays the finished token's change toward stored progress and only
    /// afterwards unblocks every token. If the finished level is the group's last, the map moves to
    /// the next location after 0.8 s; either way the map buttons are shown again. Other groups and
    /// the slashes are left as they are.
    /// </summary>
    public void ShowTokens(float hideTime, LevelsOrder.Location location, ProfileProgressItem itemChanged)
    {
        Action onTokensShown = () =>
        {
            PreparingPlay(itemChanged.level);

            Action onStateChanged = () =>
            {
                AllTokensBlock(false);

                TokensAccessory accessory = GetTokensAccessory(location);

                if (itemChanged.level == accessory.tokens[accessory.tokens.Count - 1].profileProgressItem.level)
                {
                    Action end = () =>
                    {
                        Map.instance.ToNextLocation();
                        Map.instance.ShowButtons(true);
                    };
                    StartCoroutine(SimpleWaiter(0.8f, end));
                }
                else
                {
                    Map.instance.ShowButtons(true);
                }

            };

            // Index level - 1 picks the finished level's token, and its stored data is the target
            // state.
            tokens[itemChanged.level - 1].ChangeState(Persistent.activeProfile.progress.GetLevelData(itemChanged.level), hideTime, onStateChanged);
        };


        foreach (var tokenAccessory in tokensAccessories)
        {
            if (location == tokenAccessory.location)
            {
                tokenAccessory.IShowTokens = true;

                StartCoroutine(Show(hideTime + 0.5f, tokenAccessory, onTokensShown));
            }
        }

    }

    /// <summary>
    /// lastCompleteLevel is 1-based, so tokens[lastCompleteLevel] is the following level; finishing
    /// level 5 selects tokens[5], which is level 6. After the final level, the last token is
    /// selected instead.
    /// </summary>
    private void PreparingPlay(int lastCompleteLevel)
    {
        if (lastCompleteLevel < tokens.Length)
        {
            SelectToken(tokens[lastCompleteLevel]);
        }
        else
        {
            SelectToken(tokens[tokens.Length - 1]);
        }
    }

    /// <summary>
    /// Returns the first group for the location, or null when none matches.
    /// </summary>
    private TokensAccessory GetTokensAccessory(LevelsOrder.Location location)
    {
        foreach (var tokenAccessory in tokensAccessories)
        {
            if (location == tokenAccessory.location)
            {
                return tokenAccessory;
            }
        }

        return null;
    }

    IEnumerator SimpleWaiter(float waitTime, Action onEnd)
    {
        yield return new WaitForSeconds(waitTime);
        onEnd();
    }

    /// <summary>
    /// Runs for about hideTime / 2. When showing, it places the top slash 50 units above the first
    /// token's rest position and the bottom slash 50 units below the last token's, then fades both
    /// in. When hiding, it fades from full alpha and deactivates both at the end. dir grows before
    /// the Lerp and Mathf.Lerp clamps its factor, so the last frame lands exactly on endAlpha.
    /// </summary>
    IEnumerator ShowSlash(bool show, float hideTime, TokensAccessory tokensAccessories, Action onComplete)
    {
        float dir = 0f;
        float speed = 1 / hideTime * 2;

        float startAlpha = 0f, endAlpha = 0f, a = 0f;

        if (show)
        {
            slashTop.color = new Color(slashTop.color.r, slashTop.color.g, slashTop.color.b, 0);
            slashBottom.color = new Color(slashBottom.color.r, slashBottom.color.g, slashBottom.color.b, 0);

            startAlpha = 0f;
            endAlpha = 1f;

            float shift = 50f;
            float slashTopY = tokensAccessories.tokens[0].showPosition.y + shift;
            float slashBottomY = tokensAccessories.tokens[tokensAccessories.tokens.Count - 1].showPosition.y - shift;

            slashTop.transform.localPosition = new Vector3(slashTop.transform.localPosition.x, slashTopY, slashTop.transform.localPosition.z);
            slashBottom.transform.localPosition = new Vector3(slashBottom.transform.localPosition.x, slashBottomY, slashBottom.transform.localPosition.z);

            slashTop.gameObject.SetActive(true);
            slashBottom.gameObject.SetActive(true);
        }
        else
        {
            slashTop.color = new Color(slashTop.color.r, slashTop.color.g, slashTop.color.b, 1);
            slashBottom.color = new Color(slashBottom.color.r, slashBottom.color.g, slashBottom.color.b, 1);

            startAlpha = 1f;
            endAlpha = 0f;
        }

        while (dir <= 1f)
        {
            dir += speed * Time.deltaTime;

            a = Mathf.Lerp(startAlpha, endAlpha, dir);
            slashTop.color = new Color(slashTop.color.r, slashTop.color.g, slashTop.color.b, a);
            slashBottom.color = new Color(slashBottom.color.r, slashBottom.color.g, slashBottom.color.b, a);

            yield return null;
        }

        if (!show)
        {
            slashTop.gameObject.SetActive(false);
            slashBottom.gameObject.SetActive(false);
        }

        onComplete();
    }

    /// <summary>
    /// Staggered slide: token i lags by i / n of the progress, while the shared progress addSpeed
    /// runs from 0 to 2 over hideTime. With 4 tokens, token 0 arrives at the halfway point, while
    /// token 3 moves from 3/8 to 7/8 of the time. dir is raised before the clamped Lerp, so on the
    /// final frame addSpeed is 2 and every token sits exactly on its end position with full or zero
    /// alpha.
    /// </summary>
    IEnumerator Show(bool show, float hideTime, TokensAccessory tokensAccessories)
    {
        // The delay lets an outgoing group start leaving before the incoming one moves.
        if (show)
            yield return new WaitForSeconds(hideTime / 3f);

        // Tokens ignore pointer input for the whole move. They are unblocked at the end, after a
        // hidden group has been deactivated.
        tokensAccessories.SetAllBlock(true);

        float tempSpeeed = 1f / tokensAccessories.tokens.Count;
        float speed = 1 / hideTime;
        float addSpeed = 0;
        float maxAdd = 1 + tempSpeeed * tokensAccessories.tokens.Count;
        float dir = 0;

        Vector3[] startPos = new Vector3[tokensAccessories.tokens.Count];
        Vector3[] endPos = new Vector3[tokensAccessories.tokens.Count];

        float[] dirTokens = new float[tokensAccessories.tokens.Count];

        // Activated before the loop, whose first pass positions the tokens before the first yield.
        if (show)
            tokensAccessories.SetAllActive(true);

        for (int i = 0; i < tokensAccessories.tokens.Count; i++)
        {
            if (!show)
            {
                startPos[i] = tokensAccessories.tokens[i].showPosition;
                endPos[i] = tokensAccessories.tokens[i].hidePosition;
            }
            else
            {
                startPos[i] = tokensAccessories.tokens[i].hidePosition;
                endPos[i] = tokensAccessories.tokens[i].showPosition;
            }

            dirTokens[i] -= tempSpeeed * i;
        }

        while (dir <= 1)
        {
            dir += speed * Time.deltaTime;
            addSpeed = Mathf.Lerp(0, maxAdd, dir);
            for (int i = 0; i < tokensAccessories.tokens.Count; i++)
            {
                tokensAccessories.tokens[i].transform.localPosition = Vector3.Lerp(startPos[i], endPos[i], Mathf.Clamp01(dirTokens[i] + addSpeed));
                if (show)
                    tokensAccessories.tokens[i].SetAlphaToken(Mathf.Clamp01(dirTokens[i] + addSpeed));
                else
                    tokensAccessories.tokens[i].SetAlphaToken(1 - Mathf.Clamp01(dirTokens[i] + addSpeed));
            }
            yield return null;
        }

        if (!show)
        {
            tokensAccessories.SetAllActive(false);
        }
        tokensAccessories.SetAllBlock(false);
    }

    /// <summary>
    /// Show-only variant with no starting delay. It leaves the tokens blocked and hands over to
    /// onComplete, which in the replay flow unblocks them once the state change finishes.
    /// </summary>
    IEnumerator Show(float hideTime, TokensAccessory tokensAccessories, Action onComplete)
    {
        tokensAccessories.SetAllBlock(true);

        float tempSpeeed = 1f / tokensAccessories.tokens.Count;
        float speed = 1 / hideTime;
        float addSpeed = 0;
        float maxAdd = 1 + tempSpeeed * tokensAccessories.tokens.Count;
        float dir = 0;

        Vector3[] startPos = new Vector3[tokensAccessories.tokens.Count];
        Vector3[] endPos = new Vector3[tokensAccessories.tokens.Count];

        float[] dirTokens = new float[tokensAccessories.tokens.Count];

        tokensAccessories.SetAllActive(true);

        for (int i = 0; i < tokensAccessories.tokens.Count; i++)
        {

            startPos[i] = tokensAccessories.tokens[i].hidePosition;
            endPos[i] = tokensAccessories.tokens[i].showPosition;

            dirTokens[i] -= tempSpeeed * i;
        }

        while (dir <= 1)
        {
            dir += speed * Time.deltaTime;
            addSpeed = Mathf.Lerp(0, maxAdd, dir);
            for (int i = 0; i < tokensAccessories.tokens.Count; i++)
            {
                tokensAccessories.tokens[i].transform.localPosition = Vector3.Lerp(startPos[i], endPos[i], Mathf.Clamp01(dirTokens[i] + addSpeed));
                tokensAccessories.tokens[i].SetAlphaToken(Mathf.Clamp01(dirTokens[i] + addSpeed));
            }
            yield return null;
        }

        onComplete();
    }

    /// <summary>
    /// Reselecting the current token does nothing. A level beyond the next one to play is refused
    /// with a shake, and the current selection stays. Otherwise the glow moves from the old token
    /// to the new one.
    /// </summary>
    public void SelectToken(Token selected)
    {
        if (selectedToken == selected)
        {
            return;
        }

        if (selected.profileProgressItem.level > Persistent.activeProfile.progress.GetNextProgressLevel())
        {
            selected.PlayUnselected();
            return;
        }

        if (selectedToken != null)
        {
            selectedToken.ShowSelcted(false);
        }
        selectedToken = selected;
        selectedToken.ShowSelcted(true);
    }

    private void AllTokensBlock(bool block)
    {
        foreach (var tokensAccessory in tokensAccessories)
        {
            tokensAccessory.SetAllBlock(block);
        }
    }
}

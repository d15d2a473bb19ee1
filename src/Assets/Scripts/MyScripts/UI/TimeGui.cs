/*
 * A vertical timer bar bound to a GameTimer, filled each frame with 1 - timer.timer /
 * timer.overall. In normal mode the bar spans the bronze time, with gold and silver markers placed
 * along it. In expert mode it spans the gold time and hides markers and flask. Relax mode hides
 * the whole plate. TimeExpires hides stars or starts the flask. RebuildTimer slides the plate out
 * through MovePlate.Move, reconfigures it for a new timer and slides it back.
 */
using UnityEngine;

public class TimeGui : MovePlate
{
    public ProgressBar progressBar;
    public RectTransform timeBGRect;
    
    public RectTransform goldMarker;
    public RectTransform silverMarker;
    public RectTransform bronzeMarker;
    public RectTransform flask;
    
    public Transform[] stars;
    
    public GameTimer timer;

    /// <summary>
    /// The time at the bottom of the bar, used only to place markers.
    /// </summary>
    private float overall;

    private float fillerHeight;

    public void Initialize(GameTimer timer)
    {
        this.timer = timer;

        if (Persistent.activeProfile.mode != GameMode.relax)
        {
            if (Persistent.activeProfile.mode == GameMode.normal)
            {
                overall = timer.bronze;
                // Read at setup as the full bar height. ReInitialize reuses it, and RebuildTimer
                // restores the full filler size first.
                fillerHeight = progressBar.filler.rectTransform.sizeDelta.y;
                SetupMarker(goldMarker, timer.gold);
                SetupMarker(silverMarker, timer.silver);
                bronzeMarker.gameObject.SetActive(false);
                flask.gameObject.SetActive(true);
            }
            else if(Persistent.activeProfile.mode == GameMode.expert)
            {
                overall = timer.gold;
                fillerHeight = progressBar.filler.rectTransform.sizeDelta.y;
                goldMarker.gameObject.SetActive(false);
                silverMarker.gameObject.SetActive(false);
                bronzeMarker.gameObject.SetActive(false);
                flask.gameObject.SetActive(false);
            }
        }
        else if (Persistent.activeProfile.mode == GameMode.relax)
        {
            gameObject.SetActive(false);
            flask.gameObject.SetActive(false);
        }
    }

    private void ReInitialize(GameTimer timer)
    {
        // Everything is re-enabled first, because the mode branch below hides only what that mode
        // lacks.
        goldMarker.gameObject.SetActive(true);
        silverMarker.gameObject.SetActive(true);
        bronzeMarker.gameObject.SetActive(true);
        flask.gameObject.SetActive(true);

        this.timer = timer;

        if (Persistent.activeProfile.mode != GameMode.relax)
        {
            if (Persistent.activeProfile.mode == GameMode.normal)
            {
                overall = timer.bronze;
                SetupMarker(goldMarker, timer.gold);
                SetupMarker(silverMarker, timer.silver);
                bronzeMarker.gameObject.SetActive(false);
                flask.gameObject.SetActive(true);
            }
            else if (Persistent.activeProfile.mode == GameMode.expert)
            {
                overall = timer.gold;
                goldMarker.gameObject.SetActive(false);
                silverMarker.gameObject.SetActive(false);
                bronzeMarker.gameObject.SetActive(false);
                flask.gameObject.SetActive(false);
            }
        }
        else if (Persistent.activeProfile.mode == GameMode.relax)
        {
            gameObject.SetActive(false);
            flask.gameObject.SetActive(false);
        }
    }

    private void SetupMarker(RectTransform marker, float time)
    {
        // With gold at 60, bronze at 180 and a bar height of 300, the gold marker sits 100 units
        // below the top.
        float v = time * fillerHeight / overall;
        marker.anchoredPosition = new Vector2(marker.anchoredPosition.x, -v);
    }

    public void TimeExpires(int newState)
    {
        Debug.Log($"TimeExpires {newState}");
        // In normal mode, states 1 and 2 hide stars[0] and stars[1], and state 3 shows and
        // animates the flask. Other states and modes do nothing.
        int i = newState - 1;
        if (Persistent.activeProfile.mode == GameMode.normal)
        {
            if (i >= 0 && i < 2)
            {
                stars[i].gameObject.SetActive(false);
            }
            else if (newState == 3)
            {
                flask.gameObject.SetActive(true);
                flask.GetComponent<Animator>().enabled = true;
            }
        }
    }

    public void RebuildTimer(GameTimer newTimer)
    {
        progressBar.filler.rectTransform.sizeDelta = progressBar.size;

        Vector3 showPos = transform.localPosition;
        // The plate slides 200 units to the left while being rebuilt.
        Vector3 hidePos = new Vector3(showPos.x - 200f, showPos.y, showPos.z);

        System.Action beforeHideAction = () =>
        {
        };

        // In relax mode the plate stays hidden after sliding out.
        System.Action afterHideAction = () =>
        {
            if (Persistent.activeProfile.mode != GameMode.relax)
            {
                ReInitialize(newTimer);
                // The fill is set before the slide in, so the bar enters already showing the new
                // timer.
                progressBar.SetFillAmount(1f - timer.timer / timer.overall);

                StartCoroutine(Move(hidePos, showPos, 
                    () => { },
                    () => { },
                    true));
            }
        };

        StartCoroutine(Move(showPos, hidePos, 
            beforeHideAction,
            afterHideAction,
            false));
    }

    void Update()
    {
        if (Persistent.activeProfile.mode != GameMode.relax)
        {
            // This uses timer.overall, not this class's overall. A timer of 30 with overall 120
            // gives a fill of 0.75.
            progressBar.SetFillAmount(1f - timer.timer / timer.overall);
        }
    }
}

/*
 * A clickable marker in the route puzzle with three rings, each animated by a coroutine: a way
 * ring that fades in with its order number, a select ring that pulses after a correct click, and a
 * wrong ring that blinks. Clicks go to CheckPointCtrl, which decides which ring to show. When an
 * animation ends, onCompliteShowWay lets the controller chain the next step. Pulses use the shared
 * CheckPointCtrl.ringScale phase and fades use CheckPointCtrl.angleSpeed, so all markers stay in
 * step.
 */
using UnityEngine;
using System.Collections;
using SDK;

public class CheckPoint : MonoBehaviour 
{
	public GameObject wrongRing;
	public GameObject wayRing;
	public GameObject selectRing;
	[HideInInspector]
	public Vector2Int myPlace;
	public Collider myCollider;
    public TextMesh number;

    [HideInInspector]
	public bool iShowWay;
	[HideInInspector]
	public bool iSelected;

    public RoadLink roadLink;

    /// <summary>
    /// Starts as an empty action, so invoking it needs no null check.
    /// </summary>
    public System.Action onCompliteShowWay = () => { };

	private string colorName = "_Color";

    public AudioFile SelectionSound;
    public AudioFile ShowingSound;


    public void ShowCollider(bool show)
    {
        myCollider.enabled = show;
    }

	public void ShowRing(Ring ring, int nWayPoint,int allPoint)
	{
        switch (ring)
        {
            case Ring.wrongRing:
                StartCoroutine(ShowWrongRing(wrongRing));
                break;

            case Ring.wayRing:
                StartCoroutine(WayRingOpacity(wayRing, 0.2f, nWayPoint, allPoint));
                break;

            case Ring.selectRing:
                SamplePlayer.Instance.PlaySample(SelectionSound);
                StartCoroutine(ShowSelectRing(selectRing, 5, nWayPoint));
                // Turning the collider off stops a selected point from taking more clicks until
                // HideAllRing turns it back on.
                myCollider.enabled = false;
                break;
        }
	}

    public void HideAllRing()
    {
        wrongRing.SetActive(false);
        wayRing.SetActive(false);
        selectRing.SetActive(false);
        myCollider.enabled = true;
    }

    public void HideSelectRing(int nWayPoint)
    {
        StartCoroutine(HideSelectRing(selectRing, nWayPoint, 0.1f));
        iSelected = false;

    }


    private void OnMouseDown()
    {
        // Only unselected points report clicks, and the controller judges whether the click was
        // the expected one.
        if (iSelected == false)
        {
            CheckPointCtrl.Instance.CheackClickPoint(this);
        }
    }

    #region rings
    IEnumerator HideSelectRing(GameObject ring, int nWayPoint, float timeDelay)
    {
        // The start is staggered by 0.1 s per point. Alpha then follows |sin| from 90° to 180°,
        // going from 1 to 0 in about one second when angleSpeed is 90°/s.
        yield return new WaitForSeconds(timeDelay * nWayPoint);

        float a = 0;
        float angle = 90;
        Material mat = ring.GetComponent<MeshRenderer>().material;
        mat.SetColor(colorName, new Color(mat.color.r, mat.color.g, mat.color.b, 1));

        while (angle <= 180)
        {
            a = Mathf.Abs(Mathf.Sin(angle * Mathf.Deg2Rad));
            angle += CheckPointCtrl.angleSpeed * Time.deltaTime;
           
            mat.SetColor(colorName, new Color(mat.color.r, mat.color.g, mat.color.b, a));
            yield return null;
        }

        ring.SetActive(false);
        // Alpha goes back to 1 so the next showing of this ring starts opaque.
        mat.SetColor(colorName, new Color(mat.color.r, mat.color.g, mat.color.b, 1));
        onCompliteShowWay();
    }

    IEnumerator ShowWrongRing(GameObject ring)
    {
        iShowWay = true;

        float blinc = 0;
        float speedBlinc = 2;
        float a = 0;
        ring.SetActive(true);
        Material mat = ring.GetComponent<MeshRenderer>().material;

        while (blinc < 2)
        {
            // blinc runs from 0 to 2 at 2 per second, so the angle sweeps 0–720° in one second and
            // |sin| gives four blinks.
            a = Mathf.Abs(Mathf.Sin(Mathf.LerpUnclamped(0, 360, blinc) * Mathf.Deg2Rad));
            blinc += speedBlinc * Time.deltaTime;
            a = Mathf.Lerp(0, 1, a);
            mat.SetColor(colorName, new Color(mat.color.r, mat.color.g, mat.color.b, a));
            yield return null;
        }

        ring.SetActive(false);
        onCompliteShowWay();
        iShowWay = false;
    }

    IEnumerator ShowSelectRing(GameObject ring, float scaleDelay, int numberPoint)
    {
        Vector3 min = new Vector3(1, 1, 1);
        float a = 0;
        ring.SetActive(true);

        while (ring.activeInHierarchy)
        {
            // Scale pulses between 1 and 1.15 on the shared ringScale phase. Each later point is
            // shifted by scaleDelay/2 degrees (2.5° for the 5 passed in), so the pulse ripples
            // along the path. The loop runs until something deactivates the ring.
            a = 1 - Mathf.Abs( Mathf.Sin((CheckPointCtrl.ringScale + scaleDelay * (numberPoint/2f)) * Mathf.Deg2Rad));

            ring.transform.localScale = Vector3.Lerp(min, Vector3.one * 1.15f, a);
            yield return null;
        }
    }


    IEnumerator WayRingOpacity(GameObject ring, float timeDelay, int numberPoint, int allPoint)
    {
        iShowWay = true;

        yield return new WaitForSeconds(timeDelay * numberPoint);

        SamplePlayer.Instance.PlaySample(ShowingSound);

        float a = 0;
        float angle = 0;
        Material mat = ring.GetComponent<MeshRenderer>().material;
        mat.SetColor(colorName, new Color(mat.color.r, mat.color.g, mat.color.b, 0));

        ring.SetActive(true);
        number.text = (numberPoint+1).ToString();
        number.gameObject.SetActive(true);
        number.color = new Color(number.color.r, number.color.g, number.color.b, 0);

        while (angle < 90)
        {
           a = Mathf.Abs(Mathf.Sin(angle * Mathf.Deg2Rad));
            angle += CheckPointCtrl.angleSpeed * Time.deltaTime;
            mat.SetColor(colorName, new Color(mat.color.r, mat.color.g, mat.color.b, a));
            number.color = new Color(number.color.r, number.color.g, number.color.b, a);
            yield return null;
        }

        angle = 90;
        mat.SetColor(colorName, new Color(mat.color.r, mat.color.g, mat.color.b, 1));
        number.color = new Color(number.color.r, number.color.g, number.color.b, 1);

        // The hold lets every point start fading out at about the same moment. Fade-in ends at
        // 0.2·n + 1 s, and adding 0.2·(all − n) + 0.5·all gives 1 + 0.7·all for any n. With all =
        // 3, every ring fades out from 3.1 s.
        yield return new WaitForSeconds( timeDelay * (allPoint - numberPoint) + 0.5f * allPoint);

        while (angle > 0)
        {
            a = Mathf.Abs(Mathf.Sin(angle * Mathf.Deg2Rad));
            angle -= CheckPointCtrl.angleSpeed * Time.deltaTime;
            mat.SetColor(colorName, new Color(mat.color.r, mat.color.g, mat.color.b, a));
            number.color = new Color(number.color.r, number.color.g, number.color.b, a);
            yield return null;
        }

        ring.SetActive(false);

        number.gameObject.SetActive(false);
        iShowWay = false;
        onCompliteShowWay();
    }


    #endregion


    public void PlayLose()
    {
        // Stopping the ring coroutines first keeps ShowSelectRing from overwriting the scale while
        // it shrinks.
        StopAllCoroutines();
        StartCoroutine(LoseLevel());
    }

    IEnumerator LoseLevel()
    {

        float dir = 0;
        while (dir <= 1)
        {
            // Unscaled time keeps the shrink going whatever the time scale is. dir reaches 1 after
            // about 2 s, and lerping from the current scale by a growing factor eases each ring to
            // zero.
            dir += Time.unscaledDeltaTime / 2;
            wrongRing.transform.localScale = Vector3.Lerp(wrongRing.transform.localScale, Vector3.zero, dir);
            wayRing.transform.localScale = Vector3.Lerp(wayRing.transform.localScale, Vector3.zero, dir);
            selectRing.transform.localScale = Vector3.Lerp(selectRing.transform.localScale, Vector3.zero, dir);
            yield return null;
        }
    }


}

/*
 * A dropped resource pickup. It hops from a burst point to its floor spot and is collected when
 * the cursor comes near or its wait timer runs out. It then credits Res and flies its icon to a
 * HUD target while a "+amount" label floats up. Drops not yet flying shrink away when the level
 * completes. Subclasses override MouseIsEnter and FlyIcon to send the icon elsewhere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DropResource : MonoBehaviour
{
    public TextMesh text;
    public Transform icon;
    public ParticleSystem FlyPSprefab;
    public Material spendTextMat;

    /// <summary>
    /// Seconds left before the drop collects itself; Update counts it down.
    /// </summary>
    [HideInInspector]
    public float waitTimer;

    [HideInInspector]
    public Vector3 targetPos;

    [HideInInspector]
    public int type;

    [HideInInspector]
    public int amount;

    [HideInInspector]
    public bool pickedUp;

    /// <summary>
    /// Depth at which the mouse ray is sampled; JumpOut keeps it current while the drop moves.
    /// </summary>
    private float cameraDistance;
    private float pickupDistance = 2f; 

    private bool onFly;
    private bool onJumpOut;

    /// <summary>
    /// Unparents the label so it is not scaled with the icon and can outlive the drop. It also
    /// subscribes to level completion; the FlyIcon variants unsubscribe.
    /// </summary>
    public void Setup(ResItem res)
    {
        type = res.type;
        amount = res.amount;
        text.text = "+" + amount.ToString();
        text.gameObject.SetActive(false);
        text.transform.SetParent(null);
        GameCompletion.instance.CompletedListener += StartScaleZero;
    }

    public void Jump(Vector3 dest)
    {
        StartCoroutine(JumpOut(dest));
    }

    private void Update()
    {
        if (!pickedUp)
        {
            waitTimer -= Time.deltaTime;

            if (waitTimer < 0f)
            {
                MouseIsEnter();
                return;
            }
            
            // Samples the mouse ray at the drop's depth and collects the drop when that point lies
            // within pickupDistance; comparing squared lengths avoids a square root.
            var ray = Gui.mouseRay;
            var pos = ray.origin + ray.direction * (cameraDistance - Camera.main.nearClipPlane);
            if ((pos - transform.position).sqrMagnitude < (pickupDistance * pickupDistance))
            {
                MouseIsEnter();
            }
        }
    }

    public void FindCameraDistance()
    {
        cameraDistance = Vector3.Distance(Camera.main.gameObject.transform.position, transform.position);
    }

    /// <summary>
    /// Setting pickedUp ends Update's checks, and StopAllCoroutines cancels a jump still under way.
    /// </summary>
    public virtual void MouseIsEnter()
    {
        pickedUp = true;
        Res.instance.Add(type, amount);
        StopAllCoroutines();
        StartCoroutine(MoveText(transform.position));
        StartCoroutine (FlyIcon());
    }

    IEnumerator JumpOut(Vector3 dest)
    {
        onJumpOut = true;

        Vector3 p0 = transform.position;
        Vector3 p2 = dest;
        Vector3 d = p2 - p0;
        // Control point of the curve: raised by 2 plus half the z change and placed three quarters
        // of the way in z; e.g. a 4-unit z move puts it 4 up and 3 ahead.
        Vector3 p1 = new Vector3(p0.x, p0.y + 2f + Mathf.Abs(d.z)*0.5f, p0.z + d.z*0.75f);

        float t = 0;
        float speed = 2.3f;
        float scale = 0f;
        float degree = 310f;
        
        while (t < 1f)
        {
            t += Time.deltaTime * speed;
            transform.position = Bezier.GetPoint(p0, p1, p2, t);

            // Scale follows cos from 310° (about 0.64) up toward 1 at 360°, about 0.14 seconds
            // later, and is then fixed at 1.
            if (scale < 1f)
            {
                degree += 360f * Time.deltaTime;
                scale = Mathf.Cos(degree*Mathf.Deg2Rad);
                if (degree >= 360)
                    scale = 1;
                transform.localScale = new Vector3(scale, scale, scale);
            }

            cameraDistance = Vector3.Distance(Camera.main.gameObject.transform.position,
                                              transform.position);
            yield return null;
        }

        degree = 90f;
        // Landing squash: |cos| goes 0 to 1 to 0 over 90–270°, about 0.25 seconds, so the y scale
        // dips to 0.5 and returns.
        while (degree <= 270f)
        {
            transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(1f, 0.5f, 1f), Mathf.Abs(Mathf.Cos(degree*Mathf.Deg2Rad)));
            degree += 360f * Time.deltaTime * 2f;
            yield return null;
        }
        transform.localScale = Vector3.one;

        onJumpOut = false;
    }

    IEnumerator MoveText(Vector3 startPos)
    {
        text.gameObject.SetActive(true);
        float t = 0f;
        text.transform.position = startPos;
        // The label is no longer a child, so it gets its own destroy timer; it rises 4 units per
        // second, about 3.2 units in all.
        Destroy(text.gameObject, 0.8f);
        while (t < 0.8f)
        {
            t += Time.deltaTime;
            if (text != null)
            {
                text.transform.position += new Vector3(0f, +4f, 0f) * Time.deltaTime;
                yield return null;
            }
        }
    }
    
    protected virtual IEnumerator FlyIcon()
    {
        ParticleSystem ps = Instantiate(FlyPSprefab);
        onFly = true;
        Vector3 p0 = icon.position;
        Vector3 p2 = targetPos;
        Vector3 p1 = Vector3.Lerp(transform.position, p2, 0.5f);
        // The path dips 15 below the midpoint in y and z, while the scale eases from the current
        // world scale to 0.3.
        p1 += new Vector3(0f, -15f, -15f);

        Vector3 s0 = transform.lossyScale;
        Vector3 s1 = Vector3.one/2;
        Vector3 s2 = new Vector3(0.3f, 0.3f, 0.3f);

        float t = 0;
        float speed = 2.37f;
        ps.Play(); 
        ps.transform.position = icon.position;
        while (t < 1f)
        {
            t += Time.deltaTime * speed;
            icon.position = Bezier.GetPoint(p0, p1, p2, t);
            transform.localScale = Bezier.GetPoint(s0, s1, s2, t);
            ps.transform.position = icon.position;
            yield return null;
        }

        GameCompletion.instance.CompletedListener -= StartScaleZero;
        var main = ps.main;
        main.loop = false;
        main.stopAction = ParticleSystemStopAction.Destroy;
        // Destroy takes effect after the frame, so the lines below still run. They enlarge the
        // matching HUD icon by 0.3 per arrival, clamped to 1–1.5.
        Destroy(gameObject);

        var res = Gui.instance.GetResTransformBy(type);
        res.localScale += new Vector3(1f, 1f, 1f)*0.3f;
        res.localScale = new Vector3(Mathf.Clamp(res.localScale.x, 1f, 1.5f),
                                     Mathf.Clamp(res.localScale.y, 1f, 1.5f), 
                                     Mathf.Clamp(res.localScale.z, 1f, 1.5f));
    }

    public void StartFlyToSpecial(float waitTime)
    {
        StartCoroutine(FlyToSpecial(waitTime));
    }

    /// <summary>
    /// Flies the drop toward targetPos, growing from a quarter to full size. The label stays hidden
    /// until the icon is within 2.5 units of the target, then floats with spendTextMat.
    /// </summary>
    protected virtual IEnumerator FlyToSpecial(float waitTime)
    {
        onFly = true;
        pickedUp = true;
        text.gameObject.SetActive(false);
        bool showText = false;
        yield return new WaitForSeconds(waitTime);
        ParticleSystem ps = Instantiate(FlyPSprefab);
        Vector3 p0 = icon.position;
        Vector3 p2 = targetPos;
        Vector3 p1 = Vector3.Lerp(transform.position, p2, 0.5f);
       
        Vector3 s0 = Vector3.one/4;
        Vector3 s1 = Vector3.one/2;
        Vector3 s2 = new Vector3(1f, 1f, 1f);

        float t = 0;
        float speed = 1.37f;
        ps.Play();
        ps.transform.position = icon.position;
        while (t < 1f)
        {
            t += Time.deltaTime * speed;
            icon.position = Bezier.GetPoint(p0, p1, p2, t);
            transform.localScale = Bezier.GetPoint(s0, s1, s2, t);
            ps.transform.position = icon.position;

            if (!showText && Vector3.Distance(icon.position, p2) < 2.5f)
            {
                showText = true;
                text.gameObject.SetActive(true);
                text.transform.SetParent(null);
                text.GetComponent<MeshRenderer>().material = spendTextMat;
                StartCoroutine(MoveText(icon.position));
            }

            yield return null;
        }
        var main = ps.main;
        main.loop = false;
        main.stopAction = ParticleSystemStopAction.Destroy;
        Destroy(icon.gameObject);
        // The 0.8-second delay keeps this object, and the MoveText coroutine it runs, alive until
        // the label is done.
        Destroy(gameObject, 0.8f);
    }

    /// <summary>
    /// Runs on level completion; drops already flying are left alone.
    /// </summary>
    public void StartScaleZero()
    {
        if (!onFly)
        {
            StopAllCoroutines();
            StartCoroutine(ScaleZero());
        }
    }

    IEnumerator ScaleZero()
    {
        float t = 0f;
        float speed = 1.7f;
        Vector3 startScale = transform.localScale;
        // Drops caught mid-jump shrink at once; the others wait a random 0.5–1.2 seconds so they
        // vanish at staggered times.
        if (!onJumpOut)
        {
            var delay = Random.Range(0.5f, 1.2f);
            yield return new WaitForSecondsRealtime(delay);
        }

        // Unscaled time keeps this moving even with a time scale of zero. Scale reaches zero in
        // about 0.6 seconds while the drop rises 5 units per second.
        while (t < 1f)
        {
            t += Time.unscaledDeltaTime * speed;
            transform.localScale = Vector3.Lerp(startScale, Vector3.zero, t);
            transform.position = new Vector3(transform.position.x,
                                             transform.position.y + Time.unscaledDeltaTime * 5,
                                             transform.position.z);
            yield return null;
        }

        Destroy(gameObject);
    }
}

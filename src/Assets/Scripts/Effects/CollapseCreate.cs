/*
 * Plays a cave-in triggered by dialogue stage 0: a camera shake starts, and partway through it
 * loose rocks drop into place while rock clusters fall onto each place and the gold mine, which
 * then switch to their broken state. Awake records each falling and collapsing rock's resting
 * position and lifts it, and every cluster rock, out of place, so all later motion returns them to
 * the recorded spot. Start hooks the dialogue and disables the entities until the shake has
 * finished. CollapseSound runs alongside and starts the music when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollapseCreate : MonoBehaviour
{
    public GameObject[] fallingRock, collapseRock;
    public List<GameObject> rockPlace1;
    public List<GameObject> rockPlace2;
    public List<GameObject> rockPlace3;
    public List<GameObject> rockGoldMine;

    /// <summary>
    /// Resting positions, matched by index to fallingRock and collapseRock.
    /// </summary>
    Vector3[] endPos;
    Vector3[] endPosCollapde;

    public GameObject cameraShake;

    public ParticleSystem smallSmoke;
    public ParticleSystem trailSmoke;
    public ParticleSystem[] onStartPS;

    /// <summary>
    /// Stops the -1 event from starting a second shake after active 1 already started one.
    /// </summary>
    bool alreadyPlay;

    public Place[] place;
    public Mine goldMine;

    public Entity[] entites;

    public AudioSource aSource;
    public AudioFile CollapseRock;

    /// <summary>
    /// Active 1 starts the shake directly, while active -1 starts it only if it has not yet run.
    /// </summary>
    void OnChangeDialog(int stage, int active) {
        if (stage == 0)
        {
            if (active == 1) {
                StartCoroutine(PlayShake());
                alreadyPlay = true;
            }
            if (active == -1 && !alreadyPlay)
            {
                StartCoroutine(PlayShake());
                alreadyPlay = true;
            }
        }
    }

    void Awake() 
    {
        UpFallingRock();
    }

    /// <summary>
    /// Falling rocks are raised 50 units; collapse rocks are moved 6 up and 4 back and flipped 180
    /// degrees on x, which PlayCollapse undoes.
    /// </summary>
    void UpFallingRock()
    {
        endPos = new Vector3[fallingRock.Length];

        endPosCollapde = new Vector3[collapseRock.Length];

        for (int i = 0; i < fallingRock.Length; i++)
        {
            endPos[i] = fallingRock[i].transform.position;
            fallingRock[i].transform.position += Vector3.up * 50;
        }

        for (int i = 0; i < collapseRock.Length; i++)
        {    
            endPosCollapde[i] = collapseRock[i].transform.position;
            Vector3 p = collapseRock[i].transform.position;
            collapseRock[i].transform.position = new Vector3(p.x, p.y + 6, p.z - 4);
            collapseRock[i].transform.localEulerAngles = new Vector3(collapseRock[i].transform.localRotation.eulerAngles.x + 180, collapseRock[i].transform.localRotation.eulerAngles.y, collapseRock[i].transform.localRotation.eulerAngles.z);
        }

        for (int i = 0; i < rockPlace1.Count; i++)
        {
            rockPlace1[i].transform.position += Vector3.up * 50;
        }
        for (int i = 0; i < rockPlace2.Count; i++)
        {
            rockPlace2[i].transform.position += Vector3.up * 50;
        }
        for (int i = 0; i < rockPlace3.Count; i++)
        {
            rockPlace3[i].transform.position += Vector3.up * 50;
        }
        for (int i = 0; i < rockGoldMine.Count; i++)
        {
            rockGoldMine[i].transform.position += Vector3.up * 50;
        }
    }

    private void Start()
    {
        Gui.instance.dialogues.OnChangeDialog += OnChangeDialog;
        SetEnableEntity(false);
    }

    /// <summary>
    /// Random start delays stagger the drop: 0–2 seconds for falling rocks and 0–1.5 seconds for
    /// collapse rocks.
    /// </summary>
    void Falling() 
    {
        for (int i = 0; i < fallingRock.Length; i++)
        {
            StartCoroutine(PlayFalling(Random.Range(0f, 2f), fallingRock[i], endPos[i], smallSmoke, 40));
        }

        for (int i = 0; i < collapseRock.Length; i++)
        {
            StartCoroutine(PlayCollapse(Random.Range(0, 1.5f), collapseRock[i], endPosCollapde[i], smallSmoke, 30));
        }
    }

    /// <summary>
    /// Clusters start after 0, 1, 2 and 2 seconds. Each PlayBroken call receives the delegate value
    /// current at the time of the call, so reassigning onTarget leaves earlier calls unchanged.
    /// </summary>
    void ToBrokenState()
    {
        System.Action onTarget = delegate
        {
            place[0].ToBrokenState();
        };
        StartCoroutine(PlayBroken(0, place[0].transform.position, 4, rockPlace1, onTarget));

        onTarget = delegate
        {
            place[1].ToBrokenState();
        };
        StartCoroutine(PlayBroken(1, place[1].transform.position, 4, rockPlace2, onTarget));

        onTarget = delegate
        {
            place[2].ToBrokenState();
        };
        StartCoroutine(PlayBroken(2, place[2].transform.position, 4, rockPlace3, onTarget));

        onTarget = delegate
        {
            goldMine.ToBrokenState();
        };
        StartCoroutine(PlayBroken(2, goldMine.transform.position, 4, rockGoldMine, onTarget));
    }

    /// <summary>
    /// After the delay, attaches trail smoke and moves the rock at speed units per second until
    /// MoveTowards lands it exactly on endPos. A 50-unit drop at 40 takes about 1.25 seconds. It
    /// then stops the trail and leaves impact smoke parented to the rock.
    /// </summary>
    IEnumerator PlayFalling(float delay, GameObject rock, Vector3 endPos, ParticleSystem smoke, float speed)
    {
        yield return new WaitForSeconds(delay);

        var p1 = Instantiate(trailSmoke, rock.transform.position, smoke.transform.rotation);
        p1.Play();
        p1.transform.SetParent(rock.transform);
        p1.transform.localScale = smoke.transform.localScale;

        while (true)
        {
            rock.transform.position = Vector3.MoveTowards(rock.transform.position, endPos, speed * Time.deltaTime);
            if (rock.transform.position == endPos)
            {
                p1.Stop();
                ParticleSystem ps = Instantiate(smoke, endPos, smoke.transform.rotation);
                ps.Play();

                ps.transform.SetParent(rock.transform);
                ps.transform.localScale = smoke.transform.localScale;
                break;
            }


            yield return null;
        }
    }

    /// <summary>
    /// Passes the lifted position, a control point 8 above the rest, and the rest position to
    /// Bezier.GetPoint, while rotating the rock back by 180 on x. The speed argument is overwritten
    /// with 1.37, so the loop lasts about 0.73 seconds. The trail is created before the delay.
    /// </summary>
    IEnumerator PlayCollapse(float delay, GameObject rock, Vector3 endPos, ParticleSystem smoke, float speed)
    {
        Vector3 p0 = rock.transform.position;
        Vector3 p2 = endPos;
        Vector3 p1 = new Vector3(endPos.x, endPos.y + 8f, endPos.z);

        float t = 0;

        speed = 1.37f;

        Quaternion fromRot = rock.transform.localRotation;
        Quaternion toRot = Quaternion.Euler(
            new Vector3(rock.transform.localRotation.eulerAngles.x + 180,
                rock.transform.localRotation.eulerAngles.y,
                rock.transform.localRotation.eulerAngles.z));

        var p = Instantiate(trailSmoke, rock.transform.position, trailSmoke.transform.rotation);
        p.transform.SetParent(rock.transform);
        p.transform.localScale = smoke.transform.localScale;

        yield return new WaitForSeconds(delay);
        while (t <= 1)
        {
            t += Time.deltaTime * speed;
            rock.transform.position = Bezier.GetPoint(p0, p1, p2, t);
            rock.transform.localRotation = Quaternion.Lerp(fromRot, toRot, t);
            yield return null;
        }

        p.Stop();
    }

    /// <summary>
    /// Moves every remaining rock down at 40 units per second and destroys each one once it comes
    /// within dist of the target. Destroy takes effect at the end of the frame, so the null check
    /// right after still counts a just-destroyed rock, and the loop ends a frame later. An empty
    /// list finishes after one frame, and onTarget runs in every case.
    /// </summary>
    IEnumerator PlayBroken(float delay, Vector3 target, float dist,  List<GameObject> rock, System.Action onTarget)
    {
        yield return new WaitForSeconds(delay);
        float speed = 40f;
        bool done = false;
        while (!done)
        {
            yield return null;
            foreach (var item in rock)
            {
                if (item != null)
                {
                    item.transform.position += Vector3.down * speed * Time.deltaTime;
                    if (dist > Vector3.Distance(target, item.transform.position))
                    {
                        Destroy(item);
                    }
                }
            }
            done = true;

            foreach (var item in rock)
            {
                if (item != null)
                {
                    done = false;
                }
            }
        }

        onTarget();
    }

    /// <summary>
    /// Offsets the camera's y by a sine whose amplitude falls 0.25 per second while the angle
    /// advances 2000 degrees per second. Reaching 0.8 takes about 0.8 seconds and triggers the
    /// rockfall. The rest takes about 3.2 seconds, after which the entities are enabled.
    /// </summary>
    IEnumerator PlayShake() 
    {
        float multipler = 1;
        float degree = 0;
        float speed = 2000;
        float multiplerSpeed = -0.25f;

        StartCoroutine(CollapseSound());

        // The base position is captured once, so offsets never accumulate and the camera can be
        // restored exactly.
        Vector3 camPos = cameraShake.transform.position;

        foreach (var item in onStartPS)
        {
            if (item != null)
                item.Play();
        }

        while (multipler>0.8f)
        {
            cameraShake.transform.position = new Vector3(camPos.x, camPos.y + Mathf.Sin(degree * Mathf.Deg2Rad) * multipler, camPos.z);
            multipler += multiplerSpeed * Time.deltaTime;

            degree += speed * Time.deltaTime;

            yield return null;
        }

        Falling();
        ToBrokenState();

        while (multipler > 0) {
            cameraShake.transform.position = new Vector3(camPos.x, camPos.y + Mathf.Sin(degree * Mathf.Deg2Rad) * multipler, camPos.z);
            multipler += multiplerSpeed * Time.deltaTime;

            degree += speed * Time.deltaTime;

            if (multipler <= 0)
            {
                cameraShake.transform.position = camPos;
            }
            yield return null;
        }
        SetEnableEntity(true);
    }

    /// <summary>
    /// Plays for 5 seconds with pitch following timeScale, then fades the volume linearly from 1 to
    /// 0 over 1 second before stopping and starting the music.
    /// </summary>
    IEnumerator CollapseSound()
    {
        aSource.clip = CollapseRock.clip;
        aSource.Play();

        float dir = 5;
        while (dir>0)
        {
            aSource.pitch = Time.timeScale;
            dir -= Time.deltaTime;
            yield return null;
        }

        dir = 1;
        while (dir > 0)
        {
            aSource.pitch = Time.timeScale;
            aSource.volume = dir;
            dir -= Time.deltaTime;
            yield return null;
        }
        aSource.Stop();
        MusicPlayer.instance.ManualStart();
    }

    void SetEnableEntity(bool active) 
    {
        foreach (Entity item in entites)
        {
            item.SetEnalbe(active);
        }
    }
}

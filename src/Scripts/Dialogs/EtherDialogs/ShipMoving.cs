/*
 * Steers the ship toward the mouse during the flight stage. Each frame, Raycast turns the mouse
 * ray into a clamped target point. Movement then eases the ship there, turns it toward the target
 * and sets the star animators' speed by how far ahead the target lies. Dialogue stage changes
 * switch flight on, after placing the ship under the cursor, and switch it off again. The engine
 * sound's pitch follows the time scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShipMoving : MonoBehaviour
{
    public bool onFly;
    public float speed;

    public float starSpeedF;
    public float starSpeedB;
    public float starSpeedS;

    [HideInInspector]
    public float curStarSpeed;

    public GameObject shipContainer;

    public GameObject shipTail;
    public ParticleSystem stars;
    public Animator StarBigAnimator;
    public Animator StarMiddleAnimator;
    public Animator StarSmallAnimator;
    public Animator StarSmall2Animator;

    public AudioFile shipEngine;
    public AudioFile asteroidBoom;

    [HideInInspector]
    public float deltaY;
    [HideInInspector]
    public float deltaZ;
    RaycastHit hit = new RaycastHit();
    Ray ray;

    [HideInInspector]
    public Vector3 newPos;

    public AudioSource aSource;

    private float oldShipZ;

    void Raycast()
    {
        ray = Gui.mouseRay;
        // Only layer 10 (mask 1024) is hit, and the target is kept within y 76–117 and z 39–92.
        Physics.Raycast(ray, out hit, Mathf.Infinity, 1024);
        newPos = hit.point;
        newPos = new Vector3(
            newPos.x,
            Mathf.Clamp(newPos.y, 76, 117),
            Mathf.Clamp(newPos.z, 39, 92)
            );
    }

    public void Movement()
    {
        // Closes a fixed share of the gap each frame: with speed 5 and 0.02 s frames, that is 10%
        // per frame. The ship slows as it nears the target and snaps to it once within 0.001.
        transform.position += (newPos - transform.position) * Time.deltaTime * speed;

        if (Vector3.Distance(newPos, transform.position) < 0.001f)
            transform.position = newPos;

        deltaY = newPos.y - transform.position.y;
        deltaZ = newPos.z - transform.position.z;

        // The look point is 5 units ahead in x, with y held within 10 of the ship and z kept
        // between 5 behind the ship and the ship's own z, which limits how far it turns.
        float z = Mathf.Clamp(newPos.z, transform.position.z - 5, transform.position.z);
        float y = Mathf.Clamp(newPos.y,transform.position.y-10, transform.position.y+10);

        Vector3 dir = new Vector3(newPos.x+5, y, z);

        transform.rotation = Quaternion.LookRotation(dir - transform.position, Vector3.up);



        // Stars speed up as the target moves ahead in z: with starSpeedS 10 and deltaZ 4 the speed
        // is 12. It is then clamped between starSpeedB and starSpeedF, and each layer gets its own
        // fraction.
        curStarSpeed = starSpeedS + deltaZ / 2;

        curStarSpeed = Mathf.Clamp(curStarSpeed, starSpeedB, starSpeedF);
        StarBigAnimator.speed = curStarSpeed * 0.2f;
        StarMiddleAnimator.speed = curStarSpeed * 0.1f;
        StarSmallAnimator.speed = curStarSpeed * 0.05f;
        StarSmall2Animator.speed = curStarSpeed * 0.01f;


    }

    void Start()
    {
        curStarSpeed = starSpeedS + deltaZ / 2;

        curStarSpeed = Mathf.Clamp(curStarSpeed, starSpeedB, starSpeedF);
        StarBigAnimator.speed = curStarSpeed * 0.2f;
        StarMiddleAnimator.speed = curStarSpeed * 0.1f;
        StarSmallAnimator.speed = curStarSpeed * 0.05f;
        StarSmall2Animator.speed = curStarSpeed * 0.01f;

        Cursor.lockState = CursorLockMode.Confined;
        
        FindObjectOfType<Dialogues>().OnChangeDialog += SetOnFly;
        FindObjectOfType<Dialogues>().OnChangeDialog += SetOffFly;
        aSource.clip = shipEngine.clip;
        aSource.volume = 0.7f;
        aSource.Play();

        shipContainer.GetComponent<ShipLive>().onPlayBoom = () =>
        {
            SamplePlayer.Instance.PlaySample(asteroidBoom);
        };

        Game.instance.OnChangeTimeScale += ()=> { aSource.pitch = Time.timeScale; };
    }

    IEnumerator SetUpShip(bool fly)
    {
        // Locking the cursor centres it, so after one frame the ray hits the middle of the view.
        // The ship is placed there before the cursor is freed.
        Cursor.lockState = CursorLockMode.Locked;
        yield return null;
        ray = Gui.mouseRay;
        Physics.Raycast(ray, out hit, Mathf.Infinity, 1024);
        transform.position = hit.point;
        newPos = hit.point;
        Cursor.lockState = CursorLockMode.None;
        onFly = fly;
        oldShipZ = transform.position.z;
    }

    private void SetOnFly(int stage, int active)
    {
        if (stage == 0 && active == -1)
        {
            StartCoroutine(SetUpShip(true));
        }
    }

    private void SetOffFly(int stage, int active)
    {
        if (stage == 1 && active == 0)
        {
            onFly = false;
        }
    }



    private void Update()
    {
        if (onFly && !Game.Paused)
        {
            Raycast();
            Movement();
        }
    }
}

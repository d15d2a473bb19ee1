using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turret that stays disabled until its DoSomething completes, then each frame keeps or picks a
/// target, turns its base (rot) and barrel (gun) toward it, and fires once both are within a degree
/// and the cooldown is over. A shot plays effects, flashes a laser line, kills the target through
/// FlyingObjects, credits the kill task, pauses aiming briefly and then takes any queued clicked
/// target. Targets come from clicks relayed by FlyingNenuphar or, with autoTargetSelection, the
/// first item inside shootingArea.
/// </summary>
public class LaserGun : MonoBehaviour 
{
    public FlyingObjects objects;
    public BoxCollider shootingArea;
    public Transform rot, gun, fire;
    public LineRenderer line;
    public ParticleSystem shotPS;
    public float coolDown;
    public float rotateSpeed;
    public bool autoTargetSelection;
    public AudioFile shootSound;

    bool paused;

    Vector3 idleAim;
    GameObject target, nextTarget;
    float timer;
    bool sighted;

    /// <summary>
    /// A click sets the target if there is none; a click on another object while one is tracked
    /// overwrites nextTarget, so only the latest extra click is kept.
    /// </summary>
    public void OnObjectClick(GameObject go)
    {
        if (!enabled)
            return;

        if (target == null)
            target = go;
        else if (target != go)
            nextTarget = go;
    }

    void Start ()
    {
        GetComponent<DoSomething>().OnActionComplete += () => { enabled = true; };
        objects.laser = this;
        enabled = false;

        idleAim = fire.transform.position - Vector3.up * 0.45f;
    }

	void Update ()
    {
		if(autoTargetSelection && target == null)
        {
            SelectTarget();
        }

        if (!paused)
        {
            if (target != null)
            {
                Aim(target.transform.position, rotateSpeed);
            }
            else
            {
                Aim(idleAim, rotateSpeed * 0.5f);
                sighted = false;
            }
        }

        // While the cooldown runs, aiming continues but no shot starts; timer is reset to coolDown
        // only when a shot fires.
        if(timer >= 0)
        {
            timer -= Time.deltaTime;
            return;
        }

        if (sighted)
        {
            timer = coolDown;
            StartCoroutine(Shoot());
        }
    }

    void SelectTarget()
    {
        foreach (var item in objects.items)
        {
            if (shootingArea.bounds.Contains(item.transform.position))
            {
                target = item;
                return;
            }
        }
    }
    
    /// <summary>
    /// Yaw is taken from the flattened direction; the barrel then aims at a point along the base's
    /// current forward, at the target's horizontal distance and height, so pitch follows whatever
    /// yaw the base has reached.
    /// </summary>
    void Aim(Vector3 aim, float speed)
    {
        var rotTo = Quaternion.LookRotation(new Vector3(aim.x, rot.position.y, aim.z) - rot.position);
        rot.rotation = Quaternion.RotateTowards(rot.rotation, rotTo, speed * Time.deltaTime);

        var p = rot.transform.position + rot.forward * Vector2.Distance(new Vector2(rot.transform.position.x, rot.transform.position.z), new Vector2(aim.x, aim.z));
        var gunTo = Quaternion.LookRotation(new Vector3(p.x, aim.y, p.z) - gun.position);
        gun.rotation = Quaternion.RotateTowards(gun.rotation, gunTo, speed * Time.deltaTime);
        
        sighted = Quaternion.Angle(rotTo, rot.rotation) < 1 && Quaternion.Angle(gunTo, gun.rotation) < 1;
    }

    IEnumerator Shoot()
    {
        shotPS.Play();
        SamplePlayer.Instance.PlaySample(shootSound);
        yield return new WaitForSeconds(0.5f);

        line.SetPositions(new Vector3[] { fire.transform.position, target.transform.position });

        line.enabled = true;
        yield return new WaitForSeconds(0.05f);
        line.enabled = false;

        objects.DestroyItem(target);
        target = null;
        TaskService.Add(Task.killNenuphar, 1);

        paused = true;
        yield return new WaitForSeconds(0.1f);
        paused = false;

        if (nextTarget != null)
        {
            target = nextTarget;
            nextTarget = null;
        }
    }
}

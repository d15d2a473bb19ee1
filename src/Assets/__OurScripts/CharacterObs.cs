/*
 * A DoSomething character that plays a talk animation when its action starts and switches to
 * random idle animations while idle. It shows info icons on hover and fades out after completion.
 * An idle variation triggers after the idle state has looped a random 1 to 3 times. On completion,
 * hide particles play, then renderer opacity fades to zero over about one second before the
 * renderers are deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterObs : DoSomething
{
    public Animator anim;
    public string[] idleAnim;
    int idleCount;
    public ParticleSystem[] hidePS;
    public Renderer[] hideOnComplete;
    public ObsSprite coSprite;
    public override void Initialize()
    {
        base.Initialize();
        OnActionStart += () =>
        {
            anim.CrossFadeInFixedTime("Talk", 0.2f);
        };
        // The integer Random.Range excludes its upper bound, so the idle loop count is 1, 2 or 3.
        idleCount = UnityEngine.Random.Range(1, 4);
        OnActionComplete += () =>
        {
            StartCoroutine(HideChar());
        };
    }
    protected override void AlwaysUpdate()
    {
        base.AlwaysUpdate();
        if (!Doing && anim.gameObject.activeSelf)
        {
            var animInfo = anim.GetCurrentAnimatorStateInfo(0);
            // normalizedTime counts loops, so with idleCount 2 the switch happens once the idle
            // has played twice, and never mid-transition.
            if (animInfo.shortNameHash == AnimHash.idleState && animInfo.normalizedTime >= idleCount && !anim.IsInTransition(0))
            {
                idleCount = UnityEngine.Random.Range(1, 4);
                anim.CrossFadeInFixedTime(idleAnim[UnityEngine.Random.Range(0, idleAnim.Length)], 0.1f);
            }
        }
    }
    public override void SetInfoIcon()
    {
        base.SetInfoIcon();
        buildGui.SetCharOdsIcon(coSprite.GetNecessarySprite(this));
        // While idle, hovering replaces the no-way marker with the character info icon, and
        // leaving restores the marker when no path exists.
        actionOnMouseEnter += () =>
        {
            if (!Doing)
            {
                if (!ExistWay)
                {
                    buildGui.HideIcon();
                }
                buildGui.ShowInfoIconChar(this);
            }
        };
        actionOnMouseExit += () =>
        {
            if (!Doing)
            {
                if (!ExistWay)
                {
                    buildGui.ShowNoWay();
                }
                buildGui.HideInfoIconChar();
            }
        };
    }

    IEnumerator HideChar()
    {
        // dir starts at 1 and falls by elapsed time, so the fade lasts about a second after the
        // 0.9-second delay. Renderer.material gives each renderer its own material instance.
        float dir = 1;
        foreach (var item in hidePS)
        {
            item.Play();
        }
        yield return new WaitForSeconds(0.9f);
        while (dir >= 0)
        {
            dir -= Time.deltaTime;
            foreach (var item in hideOnComplete)
            {
                item.material.SetFloat("_Opacity", dir);
            }
            yield return null;
        }
        foreach (var item in hideOnComplete)
        {
            item.gameObject.SetActive(false);
        }
    }
}

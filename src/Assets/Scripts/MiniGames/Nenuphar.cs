/*
 * A gatherable water lily that covers its Place until gathered: all its renderers share one copied
 * material, which fades as the gather timer advances. A check mark shows while workers are sent,
 * and completion uncovers the place and hides the mark.
 */
using System.Collections;
using UnityEngine;

public class Nenuphar : GatherEntity
{
    public Place place;
    public MeshRenderer[] nenuphar;
    Material material;
    public GameObject checkMark;

    protected override void Start()
    {
        base.Start();
        place.Cover();

        // One shared copy lets Hide fade every renderer at once while other objects using the
        // source material stay unchanged; opacity follows timer/duration until that ratio reaches
        // 0.95.
        material = new Material(nenuphar[0].material);

        foreach (var item in nenuphar)
        {
            item.material = material;
        }

        OnActionStart += () =>
        {
            StartCoroutine(Hide());
        };
    }

    protected override void OnGatherComplete()
    {
        base.OnGatherComplete();
        place.Uncover();
        checkMark.SetActive(false);
    }

    protected override void SendWorkers()
    {
        SendInNodes(sendRes.workers, tool, Entity.defaultTags);
        checkMark.SetActive(true);
    }

    IEnumerator Hide()
    {
        var step = 1 / duration;
        float a = 0;

        do
        {
            yield return null;

            a = timer * step;

            foreach (var item in nenuphar)
            {
                item.material.SetFloat("_Opacity", 1 - a);
            }
        }
        while (a < 0.95f);
    }
}

/*
 * Makes the trash group respond only after the factory of its first Trash is done.
 */
using UnityEngine;

public class TrashContainer : SpecialContainer
{
    public override void Start()
    {
        base.Start();

        Condition = () => { return (list[0] as Trash).factory.done; };
    }
}

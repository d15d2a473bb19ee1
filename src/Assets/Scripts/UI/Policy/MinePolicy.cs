/*
 * A ScriptableObject asset holding a build hint, a build icon and BuildInfo.
 */
using UnityEngine;

public class MinePolicy : ScriptableObject
{
    public string buildHint;
    public Sprite buildIcon;
    public BuildInfo info;
}

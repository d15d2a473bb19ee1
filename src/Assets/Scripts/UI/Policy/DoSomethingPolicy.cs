/*
 * A ScriptableObject asset holding a hint string, an icon sprite and BuildInfo.
 */
using UnityEngine;

public class DoSomethingPolicy : ScriptableObject
{
    public string hint;
    public Sprite icon;
    public BuildInfo info;
}

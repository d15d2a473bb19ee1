/*
 * A ScriptableObject holding only BuildInfo, created from the Policy/Special asset menu.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "Educator_ShipPolicy", menuName = "Policy/Special")]
public class SpecialPolicy : ScriptableObject
{
    public BuildInfo info;
}

/*
 * Holds a list of Dialogues assigned in the inspector; it has no behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialoguesConteiner : MonoBehaviour
{
    public List<Dialogues> dialogues;
}

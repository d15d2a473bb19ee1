/*
 * Empty MonoBehaviour base type; Dialogues derives from it.
 */
using UnityEngine;

public class Editable : MonoBehaviour
{
}

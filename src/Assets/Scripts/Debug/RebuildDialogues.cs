/*
 * Scene-wide access point that passes an inspector-set list of dialogues to the scene's Dialogues
 * component, found once in Start. If no such component exists, SetNewDialogues does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class RebuildDialogues : MonoBehaviour
{
    public List<DialoguesSetup> newDialogues;

    private Dialogues dialogues;

    public static RebuildDialogues instance;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        dialogues = FindObjectOfType<Dialogues>();
    }

    public void SetNewDialogues()
    {
        if (dialogues != null)
        {
            dialogues.StartCustomDialogues(newDialogues);
        }
    }
}

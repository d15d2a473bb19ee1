/*
 * Runs sequences of dialogue lines through Gui, one line per released left click, with
 * Gui.BlockMouseAndPauseGame on while a sequence runs. Three lists feed the shared current, stage
 * and active state: opening dialogues at stage 0 from Start, completion dialogues at stage 1 and
 * custom ones at stage 2. OnChangeDialog reports (stage, line index) for each shown line and
 * (stage, -1) when a sequence ends, either by clicking past the last line or through Skip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Вызов окон с диалогом.
public class Dialogues : Editable, Skipable
{
    public List<DialoguesSetup> dialogues;
    public List<DialoguesSetup> completionDialogues;
    public List<DialoguesSetup> customDialogues;
    private List<DialoguesSetup> current;
    private int stage;  // 0, 1 or 2
    private int active;
    [HideInInspector] public bool ended;

    // dialog, active
    public Action<int,int> OnChangeDialog;
    public void StartCustomDialogues(List<DialoguesSetup> dialogues)
    {
        current = dialogues;
        stage = 2;
        StartDialogues();
    }
    public void StartCustomDialogues()
    {
        StartCustomDialogues(customDialogues);
    }
    public bool HaveCompletionDialogues()
    {
        return completionDialogues.Count > 0;
    }
    public void StartCompletionDialogues()
    {
        current = completionDialogues;
        stage = 1;
        StartDialogues();
    }
    /// <summary>
    /// current must hold at least one line, since the first one is shown at once.
    /// </summary>
    private void StartDialogues()
    {
        ended = false;
        active = 0;
        Gui.instance.ShowDialog(current[active], this);
        Gui.instance.BlockMouseAndPauseGame(true);
        OnChangeDialog?.Invoke(stage, active);
    }
    private void Start()
    {
        if (dialogues.Count > 0)
        {
            current = dialogues;
            stage = 0;
            StartDialogues();
        } else
        {
            // With no opening lines the start event is posted immediately; otherwise EndDialog
            // posts it after stage 0.
            EventManager.Add(null, GameEvent.onStart);
        }
    }

    private void Update()
    {
        if (ended || Time.timeScale == 0)
        {
            return;
        }
        // A release over the skip button does not advance the line.
        if (Input.GetMouseButtonUp(0) && !Gui.instance.MouseOverSkipButton())
        {
            SetNext();
        }
    }

    private void SetNext()
    {
        if (ended)
        {
            return;
        }
        active++;
        if (active < current.Count)
        {
            Gui.instance.ShowDialog(current[active], this);
            OnChangeDialog?.Invoke(stage, active);
        } else
        {
            EndDialog();
        }
    }
    private void EndDialog()
    {
        ended = true;
        Gui.instance.HideDialogs();
        Gui.instance.BlockMouseAndPauseGame(false);
        if (stage == 0)
        {
            EventManager.Add(null, GameEvent.onStart);
        }
        OnChangeDialog?.Invoke(stage, -1);
    }

    void Skipable.Skip()
    {
        EndDialog();
    }
}

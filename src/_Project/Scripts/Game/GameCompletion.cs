/*
 * Handles the end of a level once all tasks are done. It records the result in the active profile
 * and saves, then either plays the completion dialogues or goes straight to a delay before the
 * victory window. With dialogues, it listens on OnChangeDialog and starts that delay only when
 * stage 1 reports entry -1, the end of the completion lines. SetReferenceProgressItem keeps a copy
 * in Persistent of the level's saved record from before play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Начало кат-сцены при выполнении миссии. Изменение ключей в Profile.
/// </summary>
public class GameCompletion : MonoBehaviour
{
    public float delay; // Задержка перед открытием окна завершения уровня
    [HideInInspector]public Dialogues dialogues;
    public static GameCompletion instance;
    public Action OnDialoguesStart = () => { };
    public Action OnTimerStart = () => { };
    public Action CompletedListener;
    public Action FlyShip = () => { };
    public void Initialize()
    {
        instance = this;
    }
    public void OnTasksComplete()
    {
        SaveProgress();
        // если в левеле есть диалоги и в них есть текст, то играем диалоги, в конце вызовет мы таймер кат-сцены
        if (dialogues != null && dialogues.HaveCompletionDialogues())
        {
            OnDialoguesStart();
            dialogues.OnChangeDialog += OnChangeDialog;
            dialogues.StartCompletionDialogues();
        } else
        {
            // else is just timer
            StartCoroutine(StartTimer());
        }
        // CompletedListener has no default handler, unlike the other actions, so it must be
        // assigned before tasks complete.
        CompletedListener();
        AgentService.instance.OnMissionAccomplished();
    }

    private void OnChangeDialog(int stage, int entry)
    {
        if (stage == 1 && entry == -1)
        {
            StartCoroutine(StartTimer());
        }
    }
    public void SetReferenceProgressItem()
    {
        // The fields are copied into a new item, so the snapshot is a separate object from the
        // record returned by GetLevelData.
        ProfileProgressItem prev = new ProfileProgressItem();
        ProfileProgressItem saveMaterial = Persistent.activeProfile.progress.GetLevelData(SceneSetup.instance.level);
  
        prev.level = SceneSetup.instance.level;
        prev.bestTime = saveMaterial.bestTime;
        prev.stars = saveMaterial.stars;
        prev.relax = saveMaterial.relax;
        prev.normal = saveMaterial.normal;
        prev.expert = saveMaterial.expert;
        Persistent.Instance.referenceProgressItem = prev;

        
      
    }

    private void SaveProgress()
    {
        int stars = Gui.instance.timeGui.timer.GetMedalsCount();
        float bestTime = Gui.instance.timeGui.timer.timer;

        // Records are indexed from zero while levels start at one: level 1 uses items[0].
        ProfileProgressItem save = Persistent.activeProfile.progress.items[SceneSetup.instance.level - 1];
        // A negative bestTime marks a level never finished, so any time replaces it; otherwise
        // only a faster time does. Stars likewise only rise.
        if (save.bestTime < 0)
        {
            save.bestTime = bestTime;
        } else if (save.bestTime > bestTime)
        {
            save.bestTime = bestTime;
        }
        if (save.stars < stars)
        {
            save.stars = stars;
        }
        
       
        
        if (Persistent.activeProfile.mode == GameMode.relax)
        {
            save.relax = true;
        }
        if (Persistent.activeProfile.mode == GameMode.normal)
        {
            save.normal = true;
        }
        if (Persistent.activeProfile.mode == GameMode.expert)
        {
            save.expert = true;
        }
        Persistent.Instance.SaveProfile();
    }

    private IEnumerator StartTimer()
    {
        OnTimerStart();
        Gui.instance.StopGame();
        float timer = 0;
        // Accumulates Time.deltaTime, so the wait of delay seconds follows scaled game time.
        while (timer < delay)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        Gui.instance.ShowVictoryWindow();
        FlyShip();
    }
}

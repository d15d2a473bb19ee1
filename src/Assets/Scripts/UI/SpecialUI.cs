/*
 * Drives the panel of an ISpecial entity, where workers are invited into or dismissed from a
 * limited number of slots. UpdateState refreshes the two buttons, the progress filler and the slot
 * icons, while ShowNecessary reveals these controls only while the activity is not yet complete.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialUI : EntityUI
{
    public UIButton invite, dismiss;
    public Image filler;
    public HorizontalLayoutGroup layoutGroup;
    public Image[] slots;
    public Sprite slotEmpty, slotFilled;

    ISpecial special;

    protected override void AsCast()
    {
        special = entity as ISpecial;
    }

    protected override void Prepare()
    {
        // The invite selector receives a check that is true once every slot is filled.
        invite.SetSelector(new InviteSelector(() => special.FilledSlots >= special.MaxSlots, invite));
        info = special.GetBuildInfo();
    }

    protected override void HideAll()
    {
        BaseHideAll();
        invite.Hide();
        dismiss.Hide();
        filler.gameObject.SetActive(false);
        layoutGroup.gameObject.SetActive(false);
    }

    protected override void SetMainPanel()
    {
        if (entity.ExistWay) Gui.instance.mainPanel.ToMineMode();
        else Gui.instance.mainPanel.ToNormalMode();
    }

    protected override void UpdateState()
    {
        // Inviting needs a free worker and an empty slot; dismissing needs at least one filled
        // slot.
        invite.Interactable = AgentService.instance.freeWorkersNum > 0 && special.FilledSlots < special.MaxSlots;
        dismiss.Interactable = special.FilledSlots > 0;

        filler.fillAmount = special.ActivityProgress;
        
        FillSlots();
    }

    protected override void ShowNecessary()
    {
        if (special.ActivityComplete) return;
        invite.Show();
        dismiss.Show();
        filler.gameObject.SetActive(true);
        layoutGroup.gameObject.SetActive(true);
    }

    /// <summary>
    /// The first FilledSlots icons show as filled, the rest up to MaxSlots show as empty, and the
    /// extra slots are hidden. With MaxSlots 3, one filled slot and 5 icons: slot 0 is filled,
    /// slots 1–2 are empty and slots 3–4 are hidden. The slots array needs at least MaxSlots
    /// entries.
    /// </summary>
    void FillSlots()
    {
        int filled = special.FilledSlots;
        for (int i = 0; i < special.MaxSlots; i++)
        {
            slots[i].sprite = filled > i ? slotFilled : slotEmpty;
            slots[i].gameObject.SetActive(true);
        }
        for (int i = special.MaxSlots; i < slots.Length; i++)
        {
            slots[i].gameObject.SetActive(false);
        }
    }

    public void InviteWorker() => special.InviteWorker();
    public void DismissWorker() => special.DismissWorker();
    /// <summary>
    /// Nothing to cancel here, so the override does nothing.
    /// </summary>
    public override void Cancel() { }

}

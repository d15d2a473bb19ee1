/*
 * Steps through dialogs one tap at a time and finishes after the last, so with three dialogs the
 * third tap ends it; Validate always holds.
 */
using UnityEngine;

public class SimpleHint : Hint
{
    int cur;

    protected override void OnStart()
    {
        cur = 0;
        ShowDialog(dialogs[0]);
    }

    protected override void ProcessEvents()
    {
        if (Input.GetMouseButtonUp(0) && !EscMenu.instance.showed)
        {
            cur++;
            if (cur >= dialogs.Length)
            {
                Done = true;
                Hide();
            }
            else
                ShowDialog(dialogs[cur]);
        }
    }

    protected override bool Validate()
    {
        return true;
    }
}

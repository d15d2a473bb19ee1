/*
 * On Start, fills the sibling Text component with the localised string for id.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocText : MonoBehaviour
{
    public string id;
    private void Start()
    {
        Text text = GetComponent<Text>();
        if (text != null)
        {
            text.text = Loc.GetText(id);
        }
    }
}

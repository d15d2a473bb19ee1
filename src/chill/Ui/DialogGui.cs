/*
 * Dialogue box showing a line of localized text, a character portrait and a localized character
 * name. Each Show passes the Skipable that the skip button forwards to. Initialize must run before
 * the first Show, because SetupDialog reads the emotions set there. MouseHover is true only while
 * the box is visible and the pointer is over the skip button.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DialogGui : MonoBehaviour
{
    public GameObject root;
    public Text content;
    public Text skipText;
    public Text charName;
    public Image character;
    public Image background;

    CharactersEmotions emotions;

    Skipable skip;

    bool mouseHover;
    public bool MouseHover
    {
        get
        {
            return Showed && mouseHover;
        }
    }

    public bool Showed
    {
        get
        {
            return root.activeSelf;
        }
    }

    public void Initialize(CharactersEmotions emotions)
    {
        this.emotions = emotions;
        skipText.text = Loc.GetText("SKIP");
    }

    public void Show(DialoguesSetup entry, Skipable skip)
    {
        root.SetActive(true);
        SetupDialog(entry, skip);
        this.skip = skip;
    }

    public void Hide()
    {
        root.SetActive(false);
        // Clears hover so a hidden box never reports the pointer as over its skip button.
        mouseHover = false;
    }

    public void Skip()
    {
        skip.Skip();
    }

    public void OnSkipEnter()
    {
        mouseHover = true;
        SamplePlayer.Instance.OnButtonEnter();
    }

    public void OnSkipExit()
    {
        mouseHover = false;
    }

    private void SetupDialog(DialoguesSetup entry, Skipable skip)
    {
        content.text = Loc.GetText(entry.textKey);
        character.sprite = emotions.characters[entry.characterIndx].baseSprite;

        // Character indices 0 to 4 each map to a fixed name key passed to Loc.GetText. Only those
        // five indices get a specific name.
        String charTitle = "";
        if (entry.characterIndx == 0) charTitle = "FINN_HENSON";
        if (entry.characterIndx == 1) charTitle = "VICTORIA_PRATT";
        if (entry.characterIndx == 2) charTitle = "JHON_AVENS";
        if (entry.characterIndx == 3) charTitle = "JIM_OLUM";
        if (entry.characterIndx == 4) charTitle = "RAYAN_RID";
        charName.text = Loc.GetText(charTitle);

        // Resizes the image to the new sprite's own pixel size, since portraits can differ.
        character.SetNativeSize();
    }
}

/*
 * Sets the static instance and initializes the extra-menu panels. Each panel registers its own
 * static instance, which ExtraButtons' click handlers later use through MusicPlayerPlate.instance
 * and similar fields.
 */
using UnityEngine;

public class ExtraMenu : MonoBehaviour
{
    public static ExtraMenu instance;

    public ExtraButtons extraButtons;
    public MusicPlayerPlate musicPlayerPlate;
    public WallpaperPlate wallpaperPlate;
    public LogbookPlate logbookPlate;
    public WallpaperViewer wallpaperViewer;
    public CharactersPlate charactersPlate;

    public void Initialize()
    {
        instance = this;

        extraButtons.Initialize();
        musicPlayerPlate.Initialize();
        wallpaperPlate.Initialize();
        logbookPlate.Initialize();
        wallpaperViewer.Initialize();
        charactersPlate.Initialize();
    }
}

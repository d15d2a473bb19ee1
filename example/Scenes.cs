// The scenes, built in code as the editor holds them: the objects each scene's scripts need, with the field
// values and links they read. Build index 0 is the splash screen, 1-66 the levels, then the menus.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Register must run once before any scene is built. It adds the ground layer, adds a builder for
/// each build index, and adds the shared prefabs. The scene builders read those prefabs and the
/// mixers set by NewAssets.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// This index comes right after the last level, so the menus take indices 67 to 70: main menu
    /// 67, extra menu 68, welcome comic 69 and goodbye comic 70.
    /// </summary>
    public const int MainMenuIndex = 67;

    // The mixer assets of every scene's audio controller, new at each start of the program.
    private static AudioMixer musicMixer, sfxMixer;

    /// <summary>
    /// This has to run before Audio is called. Until then both fields are null, and Audio would
    /// hand nulls to the controller.
    /// </summary>
    public static void NewAssets()
    {
        musicMixer = new AudioMixer { name = "Music" };
        sfxMixer = new AudioMixer { name = "SFX" };
    }

    /// <summary>
    /// Every controller built in one run shares the same two mixer instances. The music mixer goes
    /// to the music field and the effects mixer to SVX.
    /// </summary>
    public static AudioControler Audio(Transform parent)
    {
        AudioControler audio = Add<AudioControler>("AudioControler", parent);
        audio.music = musicMixer;
        audio.SVX = sfxMixer;
        return audio;
    }

    // The music player with its playlist of three tracks.
    public static MusicPlayer Music(bool manualStart)
    {
        MusicPlayer music = Add<MusicPlayer>("MusicPlayer");
        music.manualStart = manualStart;
        music.aSource = music.gameObject.AddComponent<AudioSource>();
        music.music = new AudioFile[3];
        for (int i = 0; i < music.music.Length; i++)
        {
            // The tracks are named Track1 to Track3. Each gets volume 0.8 and false, and the last
            // argument grows by one per track, giving 3, 4 and 5.
            music.music[i] = Sound("Track" + (i + 1), 0.8f, false, 3f + i);
        }
        return music;
    }

    public static void Register()
    {
        LayerMask.AddLayer(Level.GroundLayer, "Ground");
        Scene(0, "SplashScreen", SplashScene);
        for (int level = 1; level <= LevelsOrder.MaxLevel; level++)
        {
            // The loop variable is copied before the lambda captures it. A for loop has one
            // variable for all passes, so every builder would otherwise see its final value,
            // MaxLevel + 1.
            int number = level;
            Scene(level, "Level" + level, () => Level.Build(number));
        }
        Scene(MainMenuIndex, "MainMenu", MainMenuScene);
        Scene(MainMenuIndex + 1, "ExtraMenu", ExtraMenuScene);
        // The welcome comic has 12 frames and goes on to level 1. The goodbye comic has 8 frames
        // and passes 0, which ComixScene turns into a return to the main menu.
        Scene(MainMenuIndex + 2, "WelcomeComix", () => ComixScene(Obj("Comix").AddComponent<WelcomeComix>(), 12, 1));
        Scene(MainMenuIndex + 3, "GoodbyeComix", () => ComixScene(Obj("Comix").AddComponent<GoodbyeComix>(), 8, 0));
        // The prefabs are stored under the same names the scenes later load them by. SplashScene,
        // for example, loads "LoadScreen", so these keys and those calls must keep the same
        // spelling.
        Resources.Register("LoadScreen", LoadScreenPrefab().gameObject);
        Resources.Register("Blackout", BlackoutPrefab().gameObject);
        // The key and object name keep this spelling as they stand, and any loader has to use it
        // exactly.
        PathHighlighter highlighter = Prefab<PathHighlighter>("PathHighligter", false);
        highlighter.step = 0.5f;
        Wire(highlighter);
        Resources.Register("PathHighligter", highlighter.gameObject);
    }

    private static void Scene(int index, string name, System.Action build)
    {
        // The scene is looked up by the name it was registered under, so the two must stay
        // identical.
        SceneManager.Register(index, name, () =>
        {
            // The builder runs first, so that WireScene is handed the scene only after all of its
            // objects have been created.
            build();
            WireScene(SceneManager.GetSceneByName(name));
        });
    }

    private static LoadScreen LoadScreenPrefab()
    {
        LoadScreen loadScreen = Prefab<LoadScreen>("LoadScreen");
        Wire(loadScreen);
        return loadScreen;
    }

    private static Blackout BlackoutPrefab()
    {
        Blackout blackout = Prefab<Blackout>("Blackout");
        // The black image and its CanvasGroup are added only when this callback runs, not while
        // the prefab object itself is made.
        Engine.BuildAssets(() =>
        {
            blackout.blackImage = Ui("BlackImage", blackout.transform).AddComponent<Image>();
            blackout.blackImage.gameObject.AddComponent<CanvasGroup>();
        });
        return blackout;
    }

    private static void SplashScene()
    {
        GameObject canvas = Ui("Canvas");
        canvas.AddComponent<Canvas>();
        SplashScreen splash = Add<SplashScreen>("SplashScreen", canvas.transform);
        // This depends on Register having stored "LoadScreen" first. The copy gets the plain name
        // and is switched off, and the splash keeps a reference to it.
        LoadScreen loadScreen = Object.Instantiate(Resources.Load<LoadScreen>("LoadScreen"));
        loadScreen.name = "LoadScreen";
        loadScreen.gameObject.SetActive(false);
        splash.loadScreen = loadScreen;
    }

    private static void MainMenuScene()
    {
        GameObject root = Obj("MainMenu");
        MainMenu menu = root.AddComponent<MainMenu>();
        root.AddComponent<CursorSetting>();

        GameObject cameraObject = Obj("Main Camera");
        cameraObject.tag = "MainCamera";
        CameraPosition cameraPosition = cameraObject.AddComponent<CameraPosition>();
        cameraPosition.mainCamera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<PostProcessVolume>();
        cameraObject.AddComponent<PostProcessLayer>();
        // There is one clip per value of AnimationList, each named after its value. The cast from
        // i assumes the enum's values run from 0 without gaps.
        AnimationClip[] moves = new AnimationClip[System.Enum.GetValues(typeof(CameraPosition.AnimationList)).Length];
        for (int i = 0; i < moves.Length; i++)
        {
            moves[i] = Anim(((CameraPosition.AnimationList)i).ToString(), 1f);
        }
        cameraPosition.animator = Animator(cameraObject, moves);
        // Only the positions are set here, so both rotations keep their default value.
        cameraPosition.UpPosition = new CameraPosition.PositionRotation { position = new Vector3(0f, 40f, -10f) };
        cameraPosition.MapPosition = new CameraPosition.PositionRotation { position = new Vector3(0f, 2f, 6f) };
        menu.cameraPosition = cameraPosition;

        PlanetsHologram hologram = Add<PlanetsHologram>("PlanetsHologram");
        // The size is MaxLocation + 1, which gives each location value from 0 to MaxLocation its
        // own planet at the matching index.
        hologram.planet = new PlanetsHologram.PlanetConformity[LevelsOrder.MaxLocation + 1];
        for (int i = 0; i < hologram.planet.Length; i++)
        {
            LevelsOrder.Location location = (LevelsOrder.Location)i;
            PlanetCtrl planet = Add<PlanetCtrl>(location.ToString(), hologram.transform);
            planet.gameObject.AddComponent<BoxCollider>();
            planet.planetComponent = new[] { Obj("Surface", planet.transform) };
            // Each entry pairs a location with its planet object and that planet's Light child.
            // The field names are spelled as the type declares them.
            hologram.planet[i] = new PlanetsHologram.PlanetConformity { loaction = location, planet = planet.gameObject, planetLigth = Obj("Light", planet.transform) };
        }
        menu.planetsHologram = hologram;

        menu.shipSituation = Add<ShipSituation>("ShipSituation");
        CharactersAnimation characters = Add<CharactersAnimation>("Characters");
        characters.Pratt = Character("Pratt", characters.transform, "Idle_pratt");
        // Evans has two idle states, so they sit at x 0 and x 1. Pratt and Henson have one state
        // each, at x 0.
        characters.Evans = Character("Evans", characters.transform, "Idle_choise_command", "Idle_choise_stay");
        characters.Henson = Character("Henson", characters.transform, "Idle_henson");
        menu.charactersAnimation = characters;
        menu.samplePlayer = Add<SamplePlayer>("SamplePlayer");

        GameObject canvas = Ui("Canvas");
        canvas.AddComponent<Canvas>();
        Transform ui = canvas.transform;
        menu.BGRender = Ui("BGRender", ui).AddComponent<RawImage>();
        menu.clickToStart = Window<ClickToStart>("ClickToStart", ui);
        menu.clickToStart.textID = "CLICK_TO_START";
        menu.menuButtons = Ui("MenuButtons", ui).AddComponent<MenuButtons>();

        Map map = Ui("Map", ui).AddComponent<Map>();
        map.showTime = 0.5f;
        map.NextLocationButton = SideButton("NextLocationButton", map.transform);
        map.PrevLocationButton = SideButton("PrevLocationButton", map.transform);
        map.tokenConteiner = Ui("Tokens", map.transform).AddComponent<TokenConteiner>();
        map.tokenConteiner.tokenPrefub = Prefab<Token>("Token");
        Wire(map.tokenConteiner.tokenPrefub);
        menu.map = map;

        menu.enterUserName = Window<EnterUserName>("EnterUserName", ui);
        menu.options = Window<Options>("Options", ui);
        // The options window's audio controller is parented under the MainMenu root object, not
        // the canvas.
        menu.options.audioControler = Audio(root.transform);
        menu.questionPanel = Window<QuestionPanel>("QuestionPanel", ui);
        menu.difficultyChoice = Difficulty(ui);
        menu.authors = Window<AuthorsPlate>("AuthorsPlate", ui);
        menu.achievement = Window<AchievementPlate>("AchievementPlate", ui);
        menu.achievement.AchieveItemPrefab = Prefab<AchieveItem>("AchieveItem");
        Wire(menu.achievement.AchieveItemPrefab);

        ChangePlayer changePlayer = Window<ChangePlayer>("ChangePlayer", ui);
        changePlayer.deleteQuestionID = "DELETE_PLAYER";
        changePlayer.playerList = new System.Collections.Generic.List<PlayerItem>();
        // This builds five slots, Player1 to Player5, with nPlayer 0 to 4. Each slot points back
        // to the panel, and its button click calls SetActivePlayer on that slot.
        for (int i = 0; i < 5; i++)
        {
            PlayerItem item = Ui("Player" + (i + 1), changePlayer.transform).AddComponent<PlayerItem>();
            item.playerPanel = changePlayer;
            item.nPlayer = i;
            Link(item.gameObject.AddComponent<Button>().onClick, item, "SetActivePlayer");
            changePlayer.playerList.Add(item);
        }
        menu.changePlayer = changePlayer;
    }

    // A comic: its frames with three text clouds each, and the skip button the editor links.
    private static void ComixScene(Comix comix, int frames, int loadLevel)
    {
        // Unity UI components receive clicks only through an EventSystem, so without one the skip
        // button could not be pressed.
        Obj("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        comix.loadLevel = loadLevel;
        // Only a loadLevel of 0 means returning to the main menu. The goodbye comic passes 0 and
        // gets true, while the welcome comic passes 1 and gets false.
        comix.loadMainMenu = loadLevel == 0;
        comix.comixFrames = new ComixFrame[frames];
        for (int i = 0; i < frames; i++)
        {
            // Frames are named Frame1 to FrameN. Each one gets an animator with a one-clip
            // FrameAnim, a cover renderer, and a picture renderer that is the only entry in
            // hideEndFrame.
            ComixFrame frame = comix.comixFrames[i] = Add<ComixFrame>("Frame" + (i + 1), comix.transform);
            Animator(frame.gameObject, Anim("FrameAnim", 1f));
            frame.cover = Add<MeshRenderer>("cover", frame.transform);
            frame.hideEndFrame = new System.Collections.Generic.List<Renderer> { Add<MeshRenderer>("picture", frame.transform) };
            frame.textClouds = new TextCloud[3];
            for (int c = 0; c < 3; c++)
            {
                // Each cloud has a CanvasGroup on its root and a "cloud" child holding the layout
                // group and size fitter. The Text sits under that child.
                frame.textClouds[c] = Ui("Cloud" + (c + 1), frame.transform).AddComponent<TextCloud>();
                frame.textClouds[c].canvasGroup = frame.textClouds[c].gameObject.AddComponent<CanvasGroup>();
                frame.textClouds[c].cloud = Ui("cloud", frame.textClouds[c].transform);
                frame.textClouds[c].text = Ui("text", frame.textClouds[c].cloud.transform).AddComponent<Text>();
                frame.textClouds[c].cloud.AddComponent<VerticalLayoutGroup>();
                frame.textClouds[c].cloud.AddComponent<ContentSizeFitter>();
            }
        }
        GameObject canvas = Ui("Canvas");
        canvas.AddComponent<Canvas>();
        comix.skipButton = Ui("skipButton", canvas.transform).AddComponent<Button>();
        // The click is tied to LoadScene, and Trigger separately adds OnSkipButton on the same
        // button object.
        Link(comix.skipButton.onClick, comix, "LoadScene");
        Trigger(comix.skipButton.gameObject, comix, "OnSkipButton");
        comix.skipButtonText = Ui("skipButtonText", comix.skipButton.transform).AddComponent<Text>();
    }

    // The difficulty window, its three toggles in one group.
    public static DifficultyChoice Difficulty(Transform parent)
    {
        DifficultyChoice choice = Window<DifficultyChoice>("DifficultyChoice", parent);
        ToggleGroup group = choice.gameObject.AddComponent<ToggleGroup>();
        choice.relaxToggle = Ui("relaxToggle", choice.transform).AddComponent<Toggle>();
        choice.normalToggle = Ui("normalToggle", choice.transform).AddComponent<Toggle>();
        choice.expertToggle = Ui("expertToggle", choice.transform).AddComponent<Toggle>();
        // The chained assignment puts all three toggles in one ToggleGroup, so only one of them
        // can be on at a time.
        choice.relaxToggle.group = choice.normalToggle.group = choice.expertToggle.group = group;
        return choice;
    }

    private static Button SideButton(string name, Transform parent)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>();
        go.AddComponent<ButtonAnnex>();
        return go.AddComponent<Button>();
    }

    /// <summary>
    /// This makes one clip, 2 long, and one state per name, with state i placed at x = i. If no
    /// names are passed, both arrays are empty.
    /// </summary>
    private static CharactersAnimation.AnimationSetup Character(string name, Transform parent, params string[] states)
    {
        CharactersAnimation.AnimationSetup setup = new CharactersAnimation.AnimationSetup();
        setup.character = Obj(name, parent);
        AnimationClip[] clips = new AnimationClip[states.Length];
        setup.animationStates = new CharactersAnimation.AnimationSetup.AnimState[states.Length];
        for (int i = 0; i < states.Length; i++)
        {
            clips[i] = Anim(states[i], 2f);
            setup.animationStates[i] = new CharactersAnimation.AnimationSetup.AnimState { animationName = states[i], charPosition = new Vector3(i, 0f, 0f) };
        }
        setup.animator = Animator(setup.character, clips);
        return setup;
    }

    private static void ExtraMenuScene()
    {
        GameObject canvas = Ui("ExtraCanvas");
        canvas.AddComponent<Canvas>();
        Transform ui = canvas.transform;
        ExtraMenu extra = Ui("ExtraMenu", ui).AddComponent<ExtraMenu>();
        extra.extraButtons = Ui("ExtraButtons", ui).AddComponent<ExtraButtons>();

        MusicPlayerPlate musicPlate = Window<MusicPlayerPlate>("MusicPlayerPlate", ui);
        musicPlate.musicItemPrefab = Prefab<MusicItem>("MusicItem");
        Wire(musicPlate.musicItemPrefab);
        // The prefab's saveButton is read inside the callback, so it is only looked up when the
        // callback runs.
        Engine.BuildAssets(() => Trigger(musicPlate.musicItemPrefab.saveButton.gameObject, musicPlate.musicItemPrefab, "ShowDescText"));
        musicPlate.openFolderButton = Ui("openFolderButton", musicPlate.transform).AddComponent<Button>();
        Trigger(musicPlate.openFolderButton.gameObject, musicPlate, "ShowDescText");
        musicPlate.musicShift = Ui("musicShift", musicPlate.transform).AddComponent<Slider>();
        Trigger(musicPlate.musicShift.gameObject, musicPlate, "SetShift", true);
        musicPlate.musics = new[] { Clip("Faraway Planets", 3f), Clip("Space Walk", 4f) };
        extra.musicPlayerPlate = musicPlate;

        WallpaperPlate wallpaperPlate = Window<WallpaperPlate>("WallpaperPlate", ui);
        wallpaperPlate.WallpaperItemPrefab = Prefab<WallpaperItem>("WallpaperItem");
        Wire(wallpaperPlate.WallpaperItemPrefab);
        Engine.BuildAssets(() => Trigger(wallpaperPlate.WallpaperItemPrefab.saveButton.gameObject, wallpaperPlate.WallpaperItemPrefab, "ShowDescText"));
        wallpaperPlate.openFolderButton = Ui("openFolderButton", wallpaperPlate.transform).AddComponent<Button>();
        Trigger(wallpaperPlate.openFolderButton.gameObject, wallpaperPlate, "ShowDescText");
        wallpaperPlate.wallpapers = new[] { Sprite("Wallpaper1"), Sprite("Wallpaper2") };
        extra.wallpaperPlate = wallpaperPlate;

        LogbookPlate logbook = Window<LogbookPlate>("LogbookPlate", ui);
        logbook.logbookItemPrefab = Prefab<LogbookItem>("LogbookItem");
        Wire(logbook.logbookItemPrefab);
        logbook.logbookPref = new[]
        {
            new LogbookPlate.LogbookPref { sprite = Sprite("01_Ship"), nameId = "LOG_SHIP" },
            new LogbookPlate.LogbookPref { sprite = Sprite("08_Robot"), nameId = "LOG_ROBOT" }
        };
        extra.logbookPlate = logbook;
        logbook.sliderLeft = Ui("sliderLeft", logbook.transform).AddComponent<Slider>();
        logbook.sliderRight = Ui("sliderRight", logbook.transform).AddComponent<Slider>();
        // Both sliders call the same handler and are told apart by the extra argument: false for
        // the left slider, true for the right.
        Link(logbook.sliderLeft.onValueChanged, logbook, "OnSliderChange", false);
        Link(logbook.sliderRight.onValueChanged, logbook, "OnSliderChange", true);

        CharactersPlate characters = extra.charactersPlate = Window<CharactersPlate>("CharactersPlate", ui);
        string[] names = { "FINN_HENSON", "VICTORIA_PRATT", "JHON_AVENS", "JIM_OLUM", "RAYAN_RID" };
        // This array runs in parallel with names by index; for example, JIM_OLUM gets meeting
        // level 20. The loop counts by names, so a shorter meeting array would throw.
        int[] meeting = { 1, 1, 1, 20, 44 };
        characters.descItem = new CharDescItem[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            CharDescItem item = characters.descItem[i] = Ui(names[i], characters.transform).AddComponent<CharDescItem>();
            item.nameID = names[i];
            // The description key is the name plus "_DESC", for example RAYAN_RID_DESC.
            item.descID = names[i] + "_DESC";
            item.meetingLVL = meeting[i];
        }
        // The button sits under the extra buttons, and its click calls Show with true on the
        // characters plate.
        Link(Ui("charactersButton", extra.extraButtons.transform).AddComponent<Button>().onClick, characters, "Show", true);
        extra.wallpaperViewer = Ui("WallpaperViewer", ui).AddComponent<WallpaperViewer>();
        extra.wallpaperViewer.buttonCloseWallpaper = Ui("buttonCloseWallpaper", extra.wallpaperViewer.transform).AddComponent<Button>();
        extra.wallpaperViewer.buttonCloseWallpaper.gameObject.AddComponent<Image>();

        // The extra menu gets its own music player with manual start switched on.
        Music(true);
    }
}

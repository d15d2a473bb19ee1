/*
 * Moves the main-menu camera between fixed viewpoints by scrubbing Animator states, while fading
 * ambient audio, a post-processing volume and a background render. Initialize must run before
 * StartLive or any transition, because it caches the ambient volume maximum and the default
 * culling mask that later steps restore. Each public From... method builds start and end callbacks
 * and chains the matching public event onto the start callback. It then starts two coroutines in
 * parallel: one of the three CameraMoveOnObject overloads and AmbientSoundVolume, each lasting
 * about one second. The map route also owns a render texture, created on entry and destroyed on
 * return.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using System.Collections;
using System;
using UnityEngine.SceneManagement;

public class CameraPosition : MonoBehaviour
{
    /// <summary>
    /// Post-processing volume whose weight the blur overload of CameraMoveOnObject fades between 0
    /// and 1; outside blurred moves it stays disabled.
    /// </summary>
    PostProcessVolume volume;
    PostProcessLayer postProcessLayer;

    /// <summary>
    /// Set in Initialize; other scripts reach the camera through this, so nothing may use it before
    /// Initialize runs.
    /// </summary>
    public static CameraPosition instance;
    public Camera mainCamera, toTextureCamera;
    /// <summary>
    /// Culling mask captured in Initialize; the map path sets the main camera mask to 0 and the
    /// map-to-ship move restores this value.
    /// </summary>
    int defaultCullingMask; 

    //  event
    public Action onCameraShip = () => { },
            onCameraMap = () => { },
            onCameraPlayerMenu = () => { },
            onCameraOptions = () => { },
            onCameraAchievements = () => { },
            onCameraAuthors = () => { },
            onCameraMusic = () => { },
            onCameraShipExtra = () => { },
            onCameraWallpaper = () => { },
            onCameraLogbook = () => { };

    RenderTexture RT;
    /// <summary>
    /// Driven by hand: it is enabled only while a move coroutine runs, and each frame the coroutine
    /// sets the playback point with Play, so the state never advances on its own clock.
    /// </summary>
    public Animator animator;

    [Serializable]
    public class PositionRotation
    {
        public Vector3 position;
        public Vector3 rotation;
    }

    /// <summary>
    /// Viewpoint that StartLive gives the main camera on a fresh start; MapPosition is applied to
    /// this object's transform by SetPosition when arriving straight from another scene.
    /// </summary>
    public PositionRotation UpPosition;

    public PositionRotation MapPosition;

    /// <summary>
    /// Each member name is passed to Animator.Play through ToString, so it must match a state name
    /// in the animator exactly; if a member is renamed without the state, Play finds no state by
    /// that name.
    /// </summary>
    public enum AnimationList
    {
        FromSpaceToShip,
        FromShipToOptions,
        FromOptionsToShip,
        FromShipToMap,
        FromMapToShip,
        FromShipToAuthors,
        FromAuthorsToShip,
        FromShipToPlayer,
        FromPlayerToShip,
        FromShipToAchieve,
        FromAchieveToShip,
        FromShipToMusic,
        FromMusicToShip,
        FromShipToWallpaper,
        FromWallpaperToShip,
        FromShipToLogbook,
        FromLogbookToShip,
        FromShipToCharacters,
        FromCharactersToShip
    }

    /// <summary>
    /// Target volume for fade-ins, read from the AudioSource before StartLive sets it to 0.
    /// </summary>
    float ambientVolumeMax;
    public AudioSource ambientSource;

    public void Initialize()
    {
        instance = this;
        // The volume and layer are fetched from this GameObject; both start disabled with zero
        // weight, so nothing is blurred until a blurred move begins.
        volume = GetComponent<PostProcessVolume>();

        postProcessLayer = GetComponent<PostProcessLayer>();
        postProcessLayer.enabled = false;


        volume.enabled = false;
        volume.weight = 0;

        animator.enabled = false;

        // Must be read before StartLive zeroes the source, or every fade-in would climb only to 0.
        ambientVolumeMax = ambientSource.volume;
        defaultCullingMask = mainCamera.cullingMask;
    }

    public void StartLive()
    {

        // Three cases: no last level and no reference item puts the camera at UpPosition; any
        // reference item jumps straight to the map view; a last level with no reference item
        // leaves the camera where it is. Ambient audio starts silent in every case.
        if (Persistent.Instance.lastPlayedLvl < 0 && Persistent.Instance.referenceProgressItem == null)
            mainCamera.transform.position = UpPosition.position;
        else if (Persistent.Instance.referenceProgressItem != null)
            FromOtherSceneToMap();

        ambientSource.volume = 0;
    }

    public void FromShipToOptions()
    {
        Action onStartMove, onEndMove;
        onStartMove = () => { };
        onEndMove = () => { };

        // += copies the invocation list onCameraOptions has right now, so handlers subscribed
        // later are not fired by this move; the event fires before the first frame of the move.
        onStartMove += onCameraOptions;

        // true enables the blur volume and fades it in; the matching return methods pass false to
        // fade it out and disable it.
        StartCoroutine(CameraMoveOnObject(AnimationList.FromShipToOptions, onStartMove, onEndMove, true));
        StartCoroutine(AmbientSoundVolume(false));
    }

    public void FromOptionsToShip()
    {
        Action onStartMove, onEndMove;
        onStartMove = () => { };
        onEndMove = () => { };

        // Options, player menu, achievements, map and space arrivals fire onCameraShip; the music,
        // authors, wallpaper and logbook returns fire onCameraShipExtra instead.
        onStartMove += onCameraShip;

        StartCoroutine(CameraMoveOnObject(AnimationList.FromOptionsToShip, onStartMove, onEndMove, false));
        StartCoroutine(AmbientSoundVolume(true));
    }

    /// <summary>
    /// Jumps to the map view without animating, setting up the rendering state FromShipToMap ends
    /// in: render texture created, texture camera on, background fully opaque, main camera culling
    /// nothing, transform snapped to MapPosition.
    /// </summary>
    public void FromOtherSceneToMap()
    {
        Map.instance.onMap = true;
        PlanetsHologram.instance.SetPlanetCollider(false);
        MainMenu.instance.clickToStart.block = true;
        SetRenderTexture();
        toTextureCamera.enabled = true;
        // With mask 0 the main camera draws no layers; the view comes from the BGRender image that
        // toTextureCamera fills.
        mainCamera.cullingMask = 0;

        MainMenu.instance.BGRender.gameObject.SetActive(true);
        MainMenu.instance.SetBGRenderAlpha(1f);
        SetPosition(MapPosition);
        ShipSituation.instance.ShowAll(true);
        onCameraMap();
    }

    public void FromShipToPlayerMenu()
    {

        Action onStartMove, onEndMove;
        onStartMove = () => { };
        onEndMove = () => { };

        onStartMove += onCameraPlayerMenu;

        StartCoroutine(CameraMoveOnObject(AnimationList.FromShipToPlayer, onStartMove, onEndMove, true));
        StartCoroutine(AmbientSoundVolume(false));
    }

    public void FromPlayerMenuToShip()
    {
        Action onStartMove, onEndMove;
        onStartMove = () => { };
        onEndMove = () => { };

        onStartMove += onCameraShip;

        StartCoroutine(CameraMoveOnObject(AnimationList.FromPlayerToShip, onStartMove, onEndMove, false));
        StartCoroutine(AmbientSoundVolume(true));
    }

    /// <summary>
    /// Reverse of FromShipToMap: ship and characters are restored at the start so they are visible
    /// as the camera flies back, and the texture camera, background image and render texture are
    /// torn down only once the move ends.
    /// </summary>
    public void FromMapToShip()
    {
        Action onStartMove, onEndMove;
        onStartMove = () =>
        {
            ShipSituation.instance.ShowAll(true);
            ShipSituation.instance.ShowNecessary();
            CharactersAnimation.instance.SetupCharacters();
        };
        onEndMove = () =>
        {
         
            Map.instance.onMap = false;
            toTextureCamera.enabled = false;
            MainMenu.instance.BGRender.gameObject.SetActive(false);
            MainMenu.instance.SetBGRenderAlpha(0f);
            PlanetsHologram.instance.SetPlanetCollider(true);
            // Destroys the texture made by SetRenderTexture, pairing with the call made on map
            // entry.
            CleanRenderTexture();
            
        };

        onStartMove += onCameraShip;

        // Alpha 1 to 0: the overload restores the main camera's culling mask before the first
        // frame, then fades the background image out over the move.
        StartCoroutine(CameraMoveOnObject(AnimationList.FromMapToShip, 1, 0, onStartMove, onEndMove));
        StartCoroutine(AmbientSoundVolume(true));
    }

    public void FromShipToMap()
    {
        // Colliders go off at once, before the move starts, while the ship is hidden only in
        // onEndMove after the background has fully faded in.
        PlanetsHologram.instance.SetPlanetCollider(false);
        Action onStartMove, onEndMove;

        onStartMove = () =>
        {
            SetRenderTexture();
            toTextureCamera.enabled = true;
   
            MainMenu.instance.BGRender.gameObject.SetActive(true);
            MainMenu.instance.SetBGRenderAlpha(0f);
        };

        onEndMove = () =>
        {
            ShipSituation.instance.ShowAll(false);
            Map.instance.onMap = true;
        };

        onStartMove += onCameraMap;

        // Alpha 0 to 1: the background fades in over the move, and the overload sets the main
        // camera's culling mask to 0 after it ends.
        StartCoroutine(CameraMoveOnObject(AnimationList.FromShipToMap,0, 1, onStartMove, onEndMove));
        StartCoroutine(AmbientSoundVolume(false));
    }

    public void FromSpaceToShip()
    {
        Action onStartMove, onEndMove;
        onStartMove = () => { };
        onEndMove = () => { };

        onStartMove += onCameraShip;

        // The three-argument overload leaves the post-processing volume and layer untouched.
        StartCoroutine(CameraMoveOnObject(AnimationList.FromSpaceToShip, onStartMove, onEndMove));
        StartCoroutine(AmbientSoundVolume(true));
    }

    public void FromShipToAchieve()
    {
        Action onStartMove, onEndMove;
        onStartMove = () => { };
        onEndMove = () => { };

        onStartMove += onCameraAchievements;

        StartCoroutine(CameraMoveOnObject(AnimationList.FromShipToAchieve, onStartMove, onEndMove, true));
        StartCoroutine(AmbientSoundVolume(false));
    }

    public void FromAchieveToShip()
    {
        Action onStartMove, onEndMove;
        onStartMove = () => { };
        onEndMove = () => { };

        onStartMove += onCameraShip;

        StartCoroutine(CameraMoveOnObject(AnimationList.FromAchieveToShip, onStartMove, onEndMove, false));
        StartCoroutine(AmbientSoundVolume(true));
    }

    public void FromShipToMusic()
    {
        Action onStartMove, onEndMove;
        onStartMove = () => { };
        onEndMove = () => { };

        onStartMove += onCameraMusic;

        StartCoroutine(CameraMoveOnObject(AnimationList.FromShipToMusic, onStartMove, onEndMove, true));
        StartCoroutine(AmbientSoundVolume(false));
    }

    public void FromMusicToShip()
    {
        Action onStartMove, onEndMove;
        onStartMove = () => { };
        onEndMove = () => { };

        onStartMove += onCameraShipExtra;

        StartCoroutine(CameraMoveOnObject(AnimationList.FromMusicToShip, onStartMove, onEndMove, false));
        StartCoroutine(AmbientSoundVolume(true));
    }

    public void FromShipToAuthors()
    {
        Action onStartMove, onEndMove;
        onStartMove = () => { };
        onEndMove = () => { };

        onStartMove += onCameraAuthors;

        StartCoroutine(CameraMoveOnObject(AnimationList.FromShipToAuthors, onStartMove, onEndMove, true));
        StartCoroutine(AmbientSoundVolume(false));
    }

    public void FromAuthorsToShip()
    {
        Action onStartMove, onEndMove;
        onStartMove = () => { };
        onEndMove = () => { };

        onStartMove += onCameraShipExtra;

        StartCoroutine(CameraMoveOnObject(AnimationList.FromAuthorsToShip, onStartMove, onEndMove, false));
        StartCoroutine(AmbientSoundVolume(true));
    }

    public void FromShipToWallpaper()
    {
        Action onStartMove, onEndMove;
        onStartMove = () => { };
        onEndMove = () => { };

        onStartMove += onCameraWallpaper;

        StartCoroutine(CameraMoveOnObject(AnimationList.FromShipToWallpaper, onStartMove, onEndMove, true));
        StartCoroutine(AmbientSoundVolume(false));
    }

    public void FromWallpaperToShip()
    {
        Action onStartMove, onEndMove;
        onStartMove = () => { };
        onEndMove = () => { };

        onStartMove += onCameraShipExtra;

        StartCoroutine(CameraMoveOnObject(AnimationList.FromWallpaperToShip, onStartMove, onEndMove, false));
        StartCoroutine(AmbientSoundVolume(true));
    }

    public void FromShipToLogbook()
    {
        Action onStartMove, onEndMove;
        onStartMove = () => { };
        onEndMove = () => { };

        onStartMove += onCameraLogbook;

        StartCoroutine(CameraMoveOnObject(AnimationList.FromShipToLogbook, onStartMove, onEndMove, true));
        StartCoroutine(AmbientSoundVolume(false));
    }

    public void FromLogbookToShip()
    {
        Action onStartMove, onEndMove;
        onStartMove = () => { };
        onEndMove = () => { };

        onStartMove += onCameraShipExtra;

        StartCoroutine(CameraMoveOnObject(AnimationList.FromLogbookToShip, onStartMove, onEndMove, false));
        StartCoroutine(AmbientSoundVolume(true));
    }

    /// <summary>
    /// Fades ambientSource over about one second at speed 1. dir overshoots 1 on the last frame
    /// (for example 0.98 + 0.03 = 1.01), which Mathf.Lerp clamps, so a fade-in ends at
    /// ambientVolumeMax and a fade-out at 0. Two fades started close together run in parallel and
    /// both write the volume each frame.
    /// </summary>
    IEnumerator AmbientSoundVolume(bool maxVolume)
    {
        float dir = 0;
        float speed = 1;
        while(dir <= 1)
        {
            dir += speed * Time.deltaTime;
            if (maxVolume)
                ambientSource.volume = Mathf.Lerp(0, ambientVolumeMax, dir);
            else
                ambientSource.volume = Mathf.Lerp(0, ambientVolumeMax, 1 - dir);
            yield return null;
        }
    }

    /// <summary>
    /// Plain move: calls onStartMove, samples the animation from 0 to just under its end over about
    /// one second, then disables the animator and calls onEndMove.
    /// </summary>
    IEnumerator CameraMoveOnObject(AnimationList anim, Action onStartMove, Action onEndMove)
    {
        onStartMove();

        animator.enabled = true;
        float dir = 0;
        float speed = 1;
        while (dir <= 1)
        {
            dir += speed * Time.deltaTime;           
            SetAnimByNormalizeTime(dir, anim);

            yield return null;
        }

        animator.enabled = false;
        onEndMove();
    }

    /// <summary>
    /// Blurred move: blur true enables the volume and layer and fades weight 0 to 1, leaving them
    /// on at the end; blur false fades 1 to 0 and only then disables both. Here onEndMove runs
    /// before the animator is disabled.
    /// </summary>
    IEnumerator CameraMoveOnObject(AnimationList anim, Action onStartMove, Action onEndMove, bool blur)
    {
        onStartMove();

        animator.enabled = true;
        float dir = 0;
        float speed = 1;
        float startBlur, endBlur;

        if (blur)
        {
            startBlur = 0;
            endBlur = 1;
            volume.enabled = true;
            postProcessLayer.enabled = true;
        }
        else
        {
            startBlur = 1;
            endBlur = 0;
        }


        while (dir <= 1)
        {
            dir += speed * Time.deltaTime;
            SetAnimByNormalizeTime(dir, anim);
            // Lerp clamps dir, so the final overshooting frame writes exactly endBlur.
            volume.weight = Mathf.Lerp(startBlur, endBlur, dir);
            yield return null;
        }

        if (!blur)
        {
            volume.enabled = false;
            postProcessLayer.enabled = false;
        }

        onEndMove();
        animator.enabled = false;
    }

    /// <summary>
    /// Move that also fades MainMenu's background image between the two alphas. The culling mask is
    /// switched by comparing startBGAlpha with exactly 1 and 0, so only those two values trigger
    /// the restore before the move or the clear after it.
    /// </summary>
    IEnumerator CameraMoveOnObject(AnimationList anim, float startBGAlpha, float endBGAlpha, Action onStartMove, Action onEndMove)
    {
        onStartMove();
        animator.enabled = true;
        float dir = 0;
        float speed = 1;

        if (startBGAlpha == 1)
            mainCamera.cullingMask = defaultCullingMask;

        while (dir <= 1)
        {
            dir += speed * Time.deltaTime;
            SetAnimByNormalizeTime(dir, anim);
            MainMenu.instance.SetBGRenderAlpha(Mathf.Lerp(startBGAlpha, endBGAlpha, dir));
            yield return null;
        }
        // Pins the exact end alpha before onEndMove runs.
        MainMenu.instance.SetBGRenderAlpha(endBGAlpha);
        onEndMove();
        animator.enabled = false;
        if (startBGAlpha == 0)
            mainCamera.cullingMask = 0;
    }

    /// <summary>
    /// 0-1
    /// </summary>
    void SetAnimByNormalizeTime(float time, AnimationList name)
    {
        // Plays the state named after the enum member on the default layer at a normalized time
        // clamped to 0..0.999; a final dir of 1.02 is sampled at 0.999, keeping the pose just
        // short of the state's end rather than at 1.
        animator.Play(name.ToString(), -1, Mathf.Clamp(time, 0, 0.999f));
    }

    void SetRenderTexture()
    {
        // Screen-sized ARGB32 target with a 16-bit depth buffer and 4x MSAA, shared by
        // toTextureCamera and the BGRender image; its size is the screen size at the moment of
        // creation.
        RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
        renderTexture.antiAliasing = 4;
        toTextureCamera.targetTexture = renderTexture;
        MainMenu.instance.BGRender.texture = renderTexture;
    }

    void CleanRenderTexture()
    {       
        // Destroy releases the texture, and both references are then cleared so neither the camera
        // nor the image points at it.
        Destroy(toTextureCamera.targetTexture);
        toTextureCamera.targetTexture = null;
        MainMenu.instance.BGRender.texture = null;
    }

    /// <summary>
    /// Moves this object's transform, not mainCamera.transform, and converts the stored Euler
    /// angles in degrees to a rotation.
    /// </summary>
    void SetPosition(PositionRotation pos)
    {
        transform.position = pos.position;
        transform.rotation = Quaternion.Euler(pos.rotation);
    }
}

// What the editor would hold, made in code: objects, their links, and the values Unity gives serialized fields
// (empty arrays, lists and strings, new [Serializable] objects). A reference the inspector shows and the scene
// leaves empty gets a child object named after the field, or a blank placeholder for art and sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds in code the scene objects, components, assets and inspector links that the editor would
/// otherwise hold. Obj, Ui and Attach make parented objects, and a child of a RectTransform parent
/// is always made as a UI object. Prefab and Wire do their work inside Engine.BuildAssets, so
/// prefabs stay out of the scene. WireTree walks a hierarchy and hands each game script to
/// WireObject, which reads the fields Unity would serialize and fills the null or destroyed ones
/// through Default. Default recurses back through WireObject into nested serializable objects, down
/// to a fixed depth. Link, Trigger, Fill, Clip, Sound, Sprite, Anim and Animator make links, arrays
/// and assets.
/// </summary>
public static class Build
{
    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        return parent is RectTransform ? Ui(name, parent, active) : Attach(new GameObject(name), parent, active);
    }

    public static GameObject Ui(string name, Transform parent = null, bool active = true)
    {
        return Attach(new GameObject(name, typeof(RectTransform)), parent, active);
    }

    private static GameObject Attach(GameObject go, Transform parent, bool active)
    {
        if (parent != null)
        {
            // worldPositionStays is false, so the object keeps the local position, rotation and
            // scale it was made with, and they are not adjusted to hold its world pose.
            go.transform.SetParent(parent, false);
        }
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        // Through Obj, a component added under a UI parent sits on a RectTransform object.
        return Obj(name, parent, active).AddComponent<T>();
    }

    // A window of the menus: a UI object with its CanvasGroup, hidden until shown.
    public static T Window<T>(string name, Transform parent, bool active = false) where T : Component
    {
        // The window starts inactive unless active is passed as true.
        GameObject go = Ui(name, parent, active);
        go.AddComponent<CanvasGroup>();
        return go.AddComponent<T>();
    }

    // A prefab: outside every scene until instantiated.
    public static T Prefab<T>(string name, bool ui = true) where T : Component
    {
        T result = null;
        // The object is made inside Engine.BuildAssets, and the closure assigns it to result,
        // which is returned after that call.
        Engine.BuildAssets(() =>
        {
            // With ui true the root gets a RectTransform; otherwise it is a plain object with no
            // parent.
            result = (ui ? Ui(name) : Obj(name)).AddComponent<T>();
        });
        return result;
    }

    public static void Wire(Component prefab)
    {
        // Only fields that are still empty get defaults, so call this after setting the prefab's
        // own fields.
        Engine.BuildAssets(() => WireTree(prefab.gameObject));
    }

    // An editor link: the event calls target's public method by name.
    public static void Link(UnityEventBase e, UnityEngine.Object target, string method, object argument = null)
    {
        e.AddPersistentListener(target, method, argument);
    }

    // An array field of the editor's: count children named after the field, each with the element's component.
    public static void Fill(Component owner, string field, int count)
    {
        // GetField with no binding flags finds only a public instance field.
        FieldInfo f = owner.GetType().GetField(field);
        Type type = f.FieldType.GetElementType();
        // The new array replaces any value the field held. For example, count 3 on "slots" makes
        // the children slots0, slots1 and slots2.
        Array items = Array.CreateInstance(type, count);
        for (int i = 0; i < count; i++)
        {
            GameObject go = Obj(field + i, owner.transform);
            // A GameObject element is the child itself and a Transform element is its transform.
            // Any other element type is added to the child as a component.
            items.SetValue(type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : (object)go.AddComponent(type), i);
        }
        f.SetValue(owner, items);
    }

    // An editor link of an EventTrigger: while the pointer enters and leaves (or presses and releases) the object,
    // target's method is called with true and then false.
    public static void Trigger(GameObject go, UnityEngine.Object target, string method, bool press = false)
    {
        foreach (EventTriggerType type in press ? new[] { EventTriggerType.PointerDown, EventTriggerType.PointerUp } : new[] { EventTriggerType.PointerEnter, EventTriggerType.PointerExit })
        {
            // Enter and Down pass true, Exit and Up pass false.
            Trigger(go, type, target, method, type == EventTriggerType.PointerEnter || type == EventTriggerType.PointerDown);
        }
    }

    // One entry of the object's EventTrigger: on that pointer event target's method is called.
    public static void Trigger(GameObject go, EventTriggerType type, UnityEngine.Object target, string method, object argument = null)
    {
        // An existing EventTrigger is reused, so repeated calls add entries to one component.
        EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
        Link(entry.callback, target, method, argument);
        trigger.triggers.Add(entry);
    }

    public static AudioClip Clip(string name, float seconds = 2f)
    {
        AudioClip clip = new AudioClip { name = name, frequency = 8000, channels = 1 };
        // The sample count is seconds times frequency, truncated. The default 2 seconds gives
        // 16000 samples, all zero.
        clip.data = new float[(int)(seconds * clip.frequency)];
        return clip;
    }

    // A sound asset: its clip and the volume and looping it plays with.
    public static AudioFile Sound(string name, float maxVolume, bool loop = false, float seconds = 1f)
    {
        AudioFile sound = ScriptableObject.CreateInstance<AudioFile>();
        sound.name = name;
        sound.clip = Clip(name, seconds);
        sound.maxVolume = maxVolume;
        sound.needLoop = loop;
        return sound;
    }

    public static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }

    public static AnimationClip Anim(string name, float length, params object[] events)
    {
        AnimationClip clip = new AnimationClip { name = name, length = length };
        List<AnimationEvent> list = new List<AnimationEvent>();
        // The events come in pairs of time and function name, and a trailing unpaired item is
        // ignored. Anim("Idle_hello", 2f, 1.9f, "IdleComplete") gives one event that calls
        // IdleComplete at 1.9.
        for (int i = 0; i + 1 < events.Length; i += 2)
        {
            // Convert.ToSingle also accepts int or double times.
            list.Add(new AnimationEvent { time = Convert.ToSingle(events[i]), functionName = (string)events[i + 1] });
        }
        clip.events = list.ToArray();
        return clip;
    }

    public static Animator Animator(GameObject go, params AnimationClip[] clips)
    {
        // An existing Animator is reused, but its controller is replaced on each call.
        Animator animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = clips };
        return animator;
    }

    public static void WireScene(UnityEngine.SceneManagement.Scene scene)
    {
        foreach (GameObject root in scene.GetRootGameObjects())
        {
            // Wiring here is not deep, so missing game-script references stay empty.
            WireTree(root);
        }
    }

    // Deep: a script the inspector links and the tree lacks is made as a child too (a panel of the Gui), or is
    // the ancestor that has it.
    public static void WireTree(GameObject go, bool deep = false)
    {
        // A control of the editor's UI menu comes with the image that the pointer hits.
        if (go.GetComponent<Selectable>() != null && go.GetComponentInChildren<Graphic>(true) == null)
        {
            // An Image is added only when no Graphic exists anywhere below, inactive ones
            // included.
            go.AddComponent<Image>();
        }
        foreach (Component c in go.GetComponents<Component>())
        {
            // Only scripts from outside the engine's assembly are wired; engine components such as
            // Transform or Image are skipped.
            if (c.GetType().Assembly != typeof(Component).Assembly)
            {
                WireObject(c, go.transform, 0, deep);
            }
        }
        // Children are walked after the object's own scripts. Objects that Default made for those
        // scripts are therefore already in place and get wired in turn.
        foreach (Transform child in go.transform)
        {
            WireTree(child.gameObject, deep);
        }
    }

    private static void WireObject(object target, Transform owner, int depth, bool deep = false)
    {
        // The depth cap ends the recursion through nested serializable objects, for example a type
        // that contains its own type.
        if (depth > 7)
        {
            return;
        }
        // The loop climbs base classes while they are game types. DeclaredOnly reads each level's
        // own fields once, private fields of bases included.
        for (Type t = target.GetType(); t != null && t.Assembly != typeof(Component).Assembly && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only fields Unity would serialize are considered: public or [SerializeField],
                // not [NonSerialized], not readonly, and not delegates.
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                {
                    continue;
                }
                object value = f.GetValue(target);
                bool visible = !f.IsDefined(typeof(HideInInspector), true);
                // The !o test catches a destroyed Unity object, whose reference is not null but
                // compares equal to null.
                if (value == null || value is UnityEngine.Object o && !o)
                {
                    value = Default(f.FieldType, f.Name, owner, visible, depth, deep);
                    if (value != null)
                    {
                        // When Default returns null, the field is left as it was.
                        f.SetValue(target, value);
                    }
                }
                else if (!(value is UnityEngine.Object) && !(value is string) && !(value is IList) && f.FieldType.IsClass && f.FieldType.IsSerializable)
                {
                    // An existing nested serializable object that is not a Unity object, string or
                    // list is walked too, so its empty fields are filled.
                    WireObject(value, owner, depth + 1, deep);
                }
            }
        }
    }

    private static object Default(Type type, string name, Transform owner, bool visible, int depth, bool deep)
    {
        if (type == typeof(string))
        {
            return "";
        }
        if (type.IsArray)
        {
            return Array.CreateInstance(type.GetElementType(), 0);
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return Activator.CreateInstance(type);
        }
        if (!typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            // A plain class is made only if it is concrete, [Serializable] and has a public
            // parameterless constructor; otherwise the field stays null.
            if (!type.IsClass || type.IsAbstract || !type.IsSerializable || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            object instance = Activator.CreateInstance(type);
            WireObject(instance, owner, depth + 1, deep);
            return instance;
        }
        // Unity-object fields marked HideInInspector stay empty, while the plain values above are
        // filled even when hidden.
        if (!visible)
        {
            return null;
        }
        if (type == typeof(GameObject))
        {
            return Obj(name, owner);
        }
        if (type == typeof(Transform) || type == typeof(RectTransform))
        {
            // A RectTransform field gets a UI child, and a Transform field gets a plain one.
            return type == typeof(RectTransform) ? Ui(name, owner).transform : Obj(name, owner).transform;
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            if (type.Assembly != typeof(Component).Assembly)
            {
                // A game-script reference is filled only in deep mode, and only for a concrete
                // type.
                if (!deep || type.IsAbstract)
                {
                    return null;
                }
                // The owner and then each ancestor is searched, and the nearest component of that
                // type is used. Only if none is found is a new child made.
                for (Transform t = owner; t != null; t = t.parent)
                {
                    if (t.GetComponent(type) != null)
                    {
                        return t.GetComponent(type);
                    }
                }
                return Obj(name, owner).AddComponent(type);
            }
            // Abstract engine types are mapped to concrete ones: Collider to BoxCollider, Renderer
            // to MeshRenderer and Graphic to Image.
            Type concrete = type == typeof(Collider) ? typeof(BoxCollider) : type == typeof(Renderer) ? typeof(MeshRenderer) : type == typeof(Graphic) ? typeof(Image) : type;
            Component made = Obj(name, owner).AddComponent(concrete);
            // A MeshFilter or TextMesh gets a MeshRenderer beside it.
            if (made is MeshFilter || made is TextMesh)
            {
                made.gameObject.AddComponent<MeshRenderer>();
            }
            return made;
        }
        if (type == typeof(AudioClip))
        {
            return Clip(name);
        }
        if (type == typeof(Texture2D) || type == typeof(Texture))
        {
            return new Texture2D(1, 1) { name = name };
        }
        // Any other abstract Unity type is left empty.
        if (type.IsAbstract)
        {
            return null;
        }
        // Passing true lets Activator use a non-public parameterless constructor.
        UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
        asset.name = name;
        if (asset is ScriptableObject)
        {
            // Here deep is not passed, so game-script references inside the ScriptableObject stay
            // empty.
            WireObject(asset, owner, depth + 1);
        }
        return asset;
    }
}

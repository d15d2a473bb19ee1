// The host's commands (wait, click, hover, key, type, set, look) on the stand-in engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    private static bool registered;
    private static GameObject hovered;

    // Forgets every object, registers the scenes and prefabs, and loads the scene with that build index.
    public static void Start(int buildIndex)
    {
        Engine.Reset();
        if (!registered)
        {
            registered = true;
            Scenes.Register();
            // The project's Screenshot folder (Assets/Screenshot in the Unity project), where F9 writes.
            Directory.CreateDirectory(System.IO.Path.Combine(Application.dataPath, "Screenshot"));
        }
        hovered = null;
        Scenes.NewAssets();
        SceneManager.LoadScene(buildIndex);
        Engine.Frame();
    }

    public static void Execute(string line, TextWriter output)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return;
        }
        string arg = parts.Length > 1 ? parts[1] : null;
        string rest = line.Trim().Substring(parts[0].Length).Trim();
        switch (parts[0])
        {
            case "wait":
                Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                return;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg));
                break;
            case "click":
                Safe(() => Click(Find(rest, output), output));
                break;
            case "hover":
                Safe(() => Hover(Hit(Find(rest, output), output)));
                break;
            case "type":
                GameObject field = Find(arg, output);
                if (field != null)
                {
                    Safe(() => field.GetComponent<InputField>().text = parts.Length > 2 ? parts[2] : "");
                }
                break;
            case "set":
                Safe(() => Set(Find(arg, output), parts[2]));
                break;
            case "look":
                Look(output);
                return;
            default:
                output.WriteLine("Unknown command: " + parts[0]);
                return;
        }
        Engine.Frame();
    }

    // As the event system does, an exception of a handler is logged and the game goes on.
    private static void Safe(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    // The active object named name, or whose path ends with name; name#N is the N-th of them.
    public static GameObject Find(string name, TextWriter output = null)
    {
        int hash = name.LastIndexOf('#'), n;
        GameObject go;
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n))
        {
            string named = name.Substring(0, hash);
            GameObject[] all = System.Array.FindAll(UnityEngine.Object.FindObjectsOfType<GameObject>(), o => o.name == named || Path(o).EndsWith("/" + named));
            go = n > 0 && n <= all.Length ? all[n - 1] : null;
        }
        else
        {
            go = GameObject.Find(name);
        }
        if (go == null)
        {
            output?.WriteLine("No active object " + name);
        }
        return go;
    }

    // The object, if the pointer can hit it: a UI object only through an enabled graphic that is a raycast target,
    // on it or below it.
    private static GameObject Hit(GameObject go, TextWriter output)
    {
        if (go != null && go.transform is RectTransform && !System.Array.Exists(go.GetComponentsInChildren<Graphic>(), g => g.enabled && g.raycastTarget))
        {
            output.WriteLine("The pointer hits nothing at " + Path(go));
            return null;
        }
        return go;
    }

    public static string Path(GameObject go)
    {
        return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }

    // Where the pointer hits nothing, the click reaches only Input.
    private static void Click(GameObject go, TextWriter output)
    {
        if (go == null)
        {
            return;
        }
        go = Hit(go, output);
        if (hovered != go)
        {
            Hover(go);
            Engine.Frame();
        }
        Input.ClickButton(0);
        if (go == null)
        {
            return;
        }
        Message(go, "OnMouseDown");
        PointerEventData data = new PointerEventData(EventSystem.current);
        Handler<IPointerDownHandler>(go)?.OnPointerDown(data);
        Handler<IPointerUpHandler>(go)?.OnPointerUp(data);
        Selectable control = go.GetComponentInParent<Selectable>();
        if (control is Button button)
        {
            button.Press();
        }
        else if (control is Toggle toggle)
        {
            toggle.Press();
        }
        Message(go, "OnMouseUp");
        Message(go, "OnMouseUpAsButton");
    }

    private static void Hover(GameObject go)
    {
        PointerEventData data = new PointerEventData(EventSystem.current);
        if (hovered != null)
        {
            Message(hovered, "OnMouseExit");
            Handler<IPointerExitHandler>(hovered)?.OnPointerExit(data);
        }
        hovered = go;
        Point(go);
        if (go != null)
        {
            Message(go, "OnMouseEnter");
            Handler<IPointerEnterHandler>(go)?.OnPointerEnter(data);
        }
    }

    // The event system knows the object under the pointer; over a world object, the pointer is where the main
    // camera sees it.
    private static void Point(GameObject go)
    {
        if (EventSystem.current != null)
        {
            EventSystem.current.hovered = go;
        }
        Camera camera = Camera.main;
        if (go != null && camera != null && !(go.transform is RectTransform))
        {
            Vector3 view = camera.WorldToViewportPoint(go.transform.position);
            Input.mousePosition = new Vector3(view.x * Screen.width, view.y * Screen.height, 0f);
        }
    }

    private static void Set(GameObject go, string value)
    {
        if (go == null)
        {
            return;
        }
        Slider slider = go.GetComponent<Slider>();
        if (slider != null)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            Handler<IPointerDownHandler>(go)?.OnPointerDown(data);
            slider.value = float.Parse(value, CultureInfo.InvariantCulture);
            Handler<IPointerUpHandler>(go)?.OnPointerUp(data);
        }
        else
        {
            go.GetComponent<Toggle>().isOn = bool.Parse(value);
        }
    }

    // Unity's mouse messages go to every script on the object under the pointer, if one of its colliders is on.
    private static void Message(GameObject go, string message)
    {
        if (!System.Array.Exists(go.GetComponents<Collider>(), c => c.enabled))
        {
            return;
        }
        foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
        {
            if (b.isActiveAndEnabled)
            {
                Engine.Send(b, message);
            }
        }
    }

    // The event system gives a pointer event to the nearest handler up the hierarchy.
    private static T Handler<T>(GameObject go) where T : class
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            foreach (MonoBehaviour b in t.GetComponents<MonoBehaviour>())
            {
                if (b is T handler && b.isActiveAndEnabled)
                {
                    return handler;
                }
            }
        }
        return null;
    }

    // The active scene, then every active text on screen with its object's path.
    public static void Look(TextWriter output)
    {
        output.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text))
            {
                output.WriteLine(Path(text.gameObject) + ": " + text.text);
            }
        }
        foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
        {
            if (!string.IsNullOrEmpty(text.text))
            {
                output.WriteLine(Path(text.gameObject) + ": " + text.text);
            }
        }
    }
}

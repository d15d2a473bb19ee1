// Stand-in for the Unity engine (not Unity's code): Application, Debug, Input, Resources, Screen, Cursor and the
// inspector attributes, written from the callers in src.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // The setting FARAWAY_PERSISTENT_DATA names the folder; by default one under the user's home.
        public static string persistentDataPath
        {
            get
            {
                // The environment variable, when set, overrides the folder, and the folder is
                // created on every read, unlike Unity, which builds this path from the company and
                // product names in the player settings.
                string path = Environment.GetEnvironmentVariable("FARAWAY_PERSISTENT_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Zendelix", "Faraway Planets");
                }
                Directory.CreateDirectory(path);
                return path.Replace('\\', '/');
            }
        }

        public static string dataPath
        {
            // This is the program's own base directory, unlike a Unity player, which points at its
            // data folder beside the executable.
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\').Replace('\\', '/'); }
        }

        public static void Quit()
        {
            Engine.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }

        /// <summary>
        /// This draws nothing in this stub, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<int> buttonsDown = new HashSet<int>();
        private static readonly HashSet<int> buttonsUp = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }

        public static Vector2 mouseScrollDelta { get; set; }

        // The host presses a key for the coming frame.
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
            keysHeld.Add(key);
        }

        // The host clicks a mouse button: down and up in the coming frame.
        public static void ClickButton(int button)
        {
            buttonsDown.Add(button);
            buttonsUp.Add(button);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        /// <summary>
        /// EndFrame clears keysHeld too, so a pressed key reads as held for one frame only, unlike
        /// Unity, where GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key)
        {
            return keysHeld.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return buttonsDown.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return buttonsUp.Contains(button);
        }

        // A new start of the program: nothing pressed, the pointer at the screen's corner.
        internal static void Reset()
        {
            EndFrame();
            mousePosition = Vector3.zero;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            keysHeld.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
            mouseScrollDelta = Vector2.zero;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        A = 97,
        B = 98,
        G = 103,
        L = 108,
        R = 114,
        RightArrow = 275,
        LeftArrow = 276,
        F9 = 290
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset(byte[] data)
        {
            this.data = data;
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(data); }
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        // The host registers a prefab under the path that the scripts load.
        public static void Register(string path, Object asset)
        {
            registered[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (registered.TryGetValue(path, out asset))
            {
                if (systemTypeInstance.IsInstanceOfType(asset))
                {
                    return asset;
                }
                return asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            // Only these three extensions are tried, and the first that exists wins, where Unity
            // also loads other text files such as .xml and .csv.
            foreach (string ext in new[] { ".txt", ".json", ".bytes" })
            {
                if (File.Exists(file + ext))
                {
                    asset = LoadFile(file + ext, systemTypeInstance);
                    if (asset != null)
                    {
                        asset.name = Path.GetFileName(path);
                        registered[path] = asset;
                    }
                    return asset;
                }
            }
            return null;
        }

        // A text file is a TextAsset; the fields of a ScriptableObject are stored as JSON.
        private static Object LoadFile(string file, Type type)
        {
            byte[] data = File.ReadAllBytes(file);
            if (type.IsAssignableFrom(typeof(TextAsset)) && !file.EndsWith(".json"))
            {
                return new TextAsset(data);
            }
            return JsonAsset.Read(System.Text.Encoding.UTF8.GetString(data), type);
        }
    }

    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static bool fullScreen { get; set; }

        public static Resolution[] resolutions
        {
            // These two fixed entries are always returned, unlike Unity, which lists the modes
            // that the display supports.
            get { return new[] { new Resolution { width = 1024, height = 768 }, new Resolution { width = 1920, height = 1080 } }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size shows at once, where Unity applies a resolution change at the end of
            // the frame.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            SetResolution(width, height, fullscreenMode != FullScreenMode.Windowed);
        }
    }

    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; }

        // The texture last set, null for the system cursor.
        public static Texture2D current { get; private set; }

        /// <summary>
        /// The hotspot and cursor mode are ignored and nothing is drawn; only the texture is kept.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            current = texture;
        }
    }

    public class PropertyAttribute : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public sealed class ColorUsageAttribute : PropertyAttribute
    {
        public ColorUsageAttribute(bool showAlpha, bool hdr)
        {
        }
    }

    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only this two-type constructor exists here, where Unity also takes one or three
        /// component types.
        /// </summary>
        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
        }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }

        public string menuName { get; set; }
    }
}

// Stand-in for the Unity engine (not Unity's code): scenes and SceneManager, written from the callers in src.
// A scene is built by the builder that the host registered for its name and build index.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly LoadedScene data;

        internal Scene(LoadedScene data)
        {
            this.data = data;
        }

        public string name
        {
            get { return data == null ? null : data.name; }
        }

        public int buildIndex
        {
            get { return data == null ? -1 : data.buildIndex; }
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.data == b.data;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.data != b.data;
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.objects)
            {
                if (go.ownScene == data && go.transform.parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s == this;
        }

        public override int GetHashCode()
        {
            return data == null ? 0 : data.GetHashCode();
        }
    }

    internal sealed class LoadedScene
    {
        internal string name;
        internal int buildIndex;
    }

    public static class SceneManager
    {
        private static readonly SortedDictionary<int, KeyValuePair<string, Action>> builders = new SortedDictionary<int, KeyValuePair<string, Action>>();
        private static readonly List<LoadedScene> loaded = new List<LoadedScene>();
        private static readonly List<(LoadedScene scene, AsyncOperation op, LoadSceneMode mode)> pending = new List<(LoadedScene scene, AsyncOperation op, LoadSceneMode mode)>();
        private static LoadedScene active = new LoadedScene { name = "", buildIndex = -1 };
        internal static LoadedScene buildingScene;
        internal static readonly LoadedScene dontDestroyScene = new LoadedScene { name = "DontDestroyOnLoad", buildIndex = -1 };

        // The host registers the builder of a scene under its build index and name.
        public static void Register(int buildIndex, string name, Action build)
        {
            builders[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        /// <summary>
        /// This counts the builders that the host registered, not Unity's build settings.
        /// </summary>
        public static int sceneCountInBuildSettings
        {
            get { return builders.Count; }
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(loaded.Find(s => s.name == name));
        }

        public static Scene GetActiveScene()
        {
            return new Scene(active);
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadSceneAsync(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            if (!builders.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            return Queue(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int index = -1;
            foreach (KeyValuePair<int, KeyValuePair<string, Action>> b in builders)
            {
                // Only the exact scene name matches, and with duplicate names the highest build
                // index wins, where Unity also accepts a scene path.
                if (b.Value.Key == sceneName)
                {
                    index = b.Key;
                }
            }
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            return Queue(index, mode);
        }

        private static AsyncOperation Queue(int index, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            pending.Add((new LoadedScene { name = builders[index].Key, buildIndex = index }, op, mode));
            return op;
        }

        // Loads the scenes asked for, at the end of the frame.
        internal static void LoadPending()
        {
            while (pending.Count > 0)
            {
                (LoadedScene scene, AsyncOperation op, LoadSceneMode mode) = pending[0];
                pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in Engine.objects.ToArray())
                    {
                        if (go.ownScene != dontDestroyScene && go.transform.parent == null)
                        {
                            Engine.DestroyNow(go);
                        }
                    }
                    active = scene;
                    loaded.Clear();
                }
                loaded.Add(scene);
                Engine.suspended++;
                buildingScene = scene;
                try
                {
                    builders[scene.buildIndex].Value.Invoke();
                }
                finally
                {
                    buildingScene = null;
                    Engine.suspended--;
                }
                foreach (GameObject go in Engine.objects.ToArray())
                {
                    if (go.ownScene == scene && go.transform.parent == null)
                    {
                        Engine.WakeTree(go, new List<Behaviour>());
                    }
                }
                op.isDone = true;
            }
        }

        internal static void Reset()
        {
            pending.Clear();
            loaded.Clear();
            active = new LoadedScene { name = "", buildIndex = -1 };
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Only isDone exists here; Unity's operation also has progress, allowSceneActivation and a
        /// completed event.
        /// </summary>
        public bool isDone { get; internal set; }
    }
}

/*
 * Keeps the player profile list in an XML file and exposes it through a lazily created singleton
 * that survives scene loads. The Instance getter finds or creates the component, then Initialize
 * makes sure the folder and file exist and loads the file. activeProfile and profileList read the
 * loaded list through that getter. LoadProfile sets noProfile when the file is empty, unreadable
 * or holds no profiles; otherwise it verifies every profile against the current achievement list
 * and writes the result back. SaveProfile rewrites the whole file from memory.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

// Данный класс предназначен для дополнительного хранения данных - сохранение профилей и настроек
public class Persistent : MonoBehaviour
{
    [HideInInspector] public bool noProfile;
    [NonSerialized]public ProfileProgressItem referenceProgressItem;
    private ProfileList profile;
    private string profilePath;
    private static Persistent instance;

    public static Profile activeProfile
    {
        get { return Instance.profile.Active; }
    }

    /// <summary>
    /// Неуничтожаемый Persistent, обычно на сцене StartMenu
    /// </summary>
    public static Persistent Instance
    {
        get
        {
            // The first access also runs Initialize, so the file is loaded before any caller gets
            // the instance.
            if (instance == null)
            {
                instance = FindObjectOfType<Persistent>();
                if (instance == null)
                {
                    instance = new GameObject("Persistent").AddComponent<Persistent>();
                }
                instance.Initialize();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
    public void Initialize()
    {
        CheckOrCreateProfilePath();
        LoadProfile();
    }
    private void Awake()
    {
        // A second Persistent found later removes its own GameObject, leaving the first one in
        // place.
        if (instance != null && instance != this)
        {
            Debug.LogError("Two instances of Persistent class.");
            Destroy(gameObject);
        }
    }

    #region Profiles
    public void LoadProfile()
    {
        noProfile = false;
        var serializer = new XmlSerializer(typeof(ProfileList));
        using (var reader = new StreamReader(profilePath))
        {
            try
            {
                var settings = new XmlReaderSettings();
                // DTDs are prohibited and no resolver is set, so the reader does not fetch
                // external entities.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using (var xmlReader = XmlReader.Create(reader, settings))
                {
                    profile = (ProfileList)serializer.Deserialize(xmlReader);
                }
                if (profile.list == null || profile.list.Count == 0)
                {
                    noProfile = true;
                }
            }
            catch (Exception e)
            {
                noProfile = true;
                profile = new ProfileList();
                // A non-empty file that fails to parse is copied to a .bak file, replacing any
                // earlier backup, and a fresh empty list is used; an empty file is the normal
                // first launch.
                if (reader.BaseStream.Length > 0)
                {
                    File.Copy(profilePath, profilePath + ".bak", true);
                    Debug.LogError("Profiles can't be read, kept in " + profilePath + ".bak: " + e.Message);
                }
                else
                {
                    Debug.Log("first load");
                }
            }
        }
        if (!noProfile)
        {
            SaveVerification();
        }
    }

    public void SaveProfile()
    {
        var serializer = new XmlSerializer(typeof(ProfileList));
        // StreamWriter truncates the existing file, so the saved text replaces the whole previous
        // content.
        using (var sw = new StreamWriter(profilePath))
        {
            serializer.Serialize(sw, profile);
        }
    }

    private void CheckOrCreateProfilePath() //Создает путь для профиля, если его нет
    {
        DirectoryInfo dir = new DirectoryInfo(UnityEngine.Application.persistentDataPath); //путь к директории
        // The folder sits in the parent of the directory Unity reports as persistentDataPath.
        profilePath = dir.Parent + "/Faraway Planets";
        if (!Directory.Exists(profilePath))
        {
            Directory.CreateDirectory(profilePath);
        }
        //путь к файлу профиля
        profilePath = profilePath + "/Profiles.xml";
        if (!File.Exists(profilePath))
        {
            //Создание файла
#pragma warning disable
            File.Create(profilePath).Close();
#pragma warning restore
        }
    }

    private void SaveVerification()
    {
        AchievementList list = (AchievementList)Resources.Load("AchievementList", typeof(AchievementList));
        foreach(var p in profile.list)
        {
            p.achieve.AchieveVerification(list);
            p.progress.ProgressVerification();
        }
        SaveProfile();
    }
    #endregion
    // Обычно начальный экран попадается пользователю первым, и если сцены грузятся по порядку,
    // то для этого в Persistent тоже есть 2 переменные
    [HideInInspector]public int lastPlayedLvl = -1;
    [HideInInspector]public bool justStarted = true;

    public static ProfileList profileList { get { return Instance.profile; } }
    public static GameModeSettings[] gameModeSettings { get; private set; }

    /// <summary>
    /// Reads the field directly, so Instance must have been accessed before this is called.
    /// </summary>
    public static bool profilelListEmpty()
    {
        if(instance.profile.list.Count == 0)
        {
            return true;
        }
        return false;
    }
}

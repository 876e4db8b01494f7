/*
 * Stores the game's global progress and its in-progress run as protobuf messages, in one folder
 * per slot under the persistent data path. Awake keeps a single surviving instance in Instance and
 * calls Init, which sets the base folder that every path helper reads, so Init must run before any
 * load, save or delete. DeleteSlot, LoadGlobal and SaveGlobal treat slot 0 as the current slot.
 * Global saves can also be pushed to the cloud, and cloud bytes are merged back when they beat the
 * local copy.
 */
using System;
using System.IO;
using com.pelnerix.dts;
using Google.Protobuf;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    public static SaveManager Instance;

    public const string CurrentSlotKey = "currentSlot";

    public const bool DebugMode = false;

    /// <summary>
    /// The slot number fills {0}, so slot 2 resolves to the base folder plus "slot2/".
    /// </summary>
    private static readonly string SaveSlotPath = "slot{0}/";
    private static readonly string DebugSavePath = "debug/slot{0}/";
    private static readonly string globalSaveName = "globalSave.dat";
    private static readonly string runSaveName = "runSave.dat";

    private int _currentSlot;
    public const int MaxSlot = 3;

    public RunSave CurrentRunSave;

    /// <summary>
    /// Static, so it outlives scene loads; it is set only after LoadGlobal() succeeds and cleared
    /// only by DeleteSave.
    /// </summary>
    private static bool m_globalSaveLoaded = false;

    private static string SavePath;

    private void Awake()
    {
        // A later duplicate destroys its own GameObject, leaving Instance pointing at the first
        // one.
        if (Instance != null)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            // Unparenting is needed because DontDestroyOnLoad only takes effect on root
            // GameObjects.
            transform.SetParent(null);
            DontDestroyOnLoad(gameObject);
            Instance = this;
            Init();
        }
    }

    public void Init()
    {
        SavePath = Application.persistentDataPath + "/save/";
        if (!Directory.Exists(SavePath))
        {
            Directory.CreateDirectory(SavePath);
        }
    }

    private void OnApplicationQuit()
    {
        PlayerGameplay.Instance.AddTimePlayed();
    }

    public int GetSlotCount()
    {
        var count = 0;
        // Any subfolder whose path contains "slot" counts, so folders slot1 and slot3 give a count
        // of two, not three.
        foreach (var folder in Directory.GetDirectories(SavePath))
        {
            if (!Directory.Exists(folder) || !folder.Contains("slot"))
            {
                continue;
            }

            count++;
        }

        return count;
    }

    public void SetCurrentSlot(int slot)
    {
        _currentSlot = slot;
        PlayerPrefs.SetInt(CurrentSlotKey, slot);
    }

    public void DeleteSlot(int slot = 0)
    {
        if (slot == 0)
        {
            slot = _currentSlot;
        }

        DeleteFileSave(globalSaveName, slot);
        DeleteFileSave(runSaveName, slot);

        // The stored current-slot key is dropped only when the deleted slot is the current one.
        if (slot == _currentSlot)
        {
            PlayerPrefs.DeleteKey(CurrentSlotKey);
        }

        var pathFolder = string.Format(GetSavePath(), slot);
        if (!Directory.Exists(pathFolder))
        {
            return;
        }

        // Recursive delete also removes any other files left in the slot folder.
        Directory.Delete(pathFolder, true);
    }

    private GlobalSave LoadGlobal(int slot)
    {
        if (slot == 0)
        {
            slot = _currentSlot;
        }

        // Load returns null when the file is absent, so the cast yields null rather than throwing.
        return (GlobalSave) Load(slot, globalSaveName, GlobalSave.Parser);
    }

    public void MergeCloudSave(byte[] memory)
    {
        Debug.LogError("Merge Save");
        using (StreamReader readerTest = new StreamReader(new MemoryStream(memory)))
        {
            Debug.Log("save steam: " + readerTest.ReadToEnd());
        }

        GlobalSave cloudSave = LoadMemorySave(memory);
        Debug.Log("Cloud save: " + cloudSave.Crowns);
        GlobalSave localSave = null;
        // A missing local file makes localSave null, so reading Crowns throws and the catch leaves
        // localSave null.
        try
        {
            localSave = LoadGlobal(0);

            Debug.Log("localSave save: " + localSave.Crowns);
        }
        catch
        {
            // ignored
        }

        // The cloud copy wins if there is no local save, if it has more crowns, or otherwise if
        // its SaveDate parses later. For example, cloud 5 crowns and local 8 still overrides when
        // the cloud date is newer.
        bool doOverrideSave = localSave == null ||
                              cloudSave.Crowns > localSave.Crowns ||
                              (cloudSave.Crowns <= localSave.Crowns &&
                               DateTime.Parse(cloudSave.SaveDate) > DateTime.Parse(localSave.SaveDate));

        if (doOverrideSave)
        {
            Debug.Log("override Save");
            // Writes to the current slot with the cloud flag set, then reloads so PlayerGameplay
            // takes in the merged data.
            SaveGlobal(cloudSave);
            LoadGlobal();
        }
    }
    
    public GlobalSave LoadMemorySave(byte[] memory)
    {
        try
        {
            Debug.Log("memory lengt: " + memory.Length);
            return (GlobalSave) LoadStream(memory, GlobalSave.Parser);
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            throw;
        }
    }

    /// <summary>
    /// On any exception it logs and returns null, leaving the loaded flag unchanged.
    /// </summary>
    public GlobalSave LoadGlobal()
    {
        try
        {
            var globalSave = LoadGlobal(0);
            PlayerGameplay.Instance.FromGlobalSave(globalSave);
            m_globalSaveLoaded = true;
            return globalSave;
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }

        return null;
    }

    public bool IsSaveLoaded()
    {
        return m_globalSaveLoaded;
    }


    public void SaveGlobal()
    {
        // Play time is added before the snapshot so the saved total includes the current session.
        PlayerGameplay.Instance.AddTimePlayed();
        SaveGlobal(PlayerGameplay.Instance.ToGlobalSave());
    }

    public void SaveGlobal(GlobalSave globalSave, int slot = 0)
    {
        if (slot == 0)
        {
            slot = _currentSlot;
        }

        Save(globalSave, slot, globalSaveName, true);
    }

    public void LoadRun()
    {
        // With no run file present, CurrentRunSave becomes null.
        CurrentRunSave = (RunSave) Load(_currentSlot, runSaveName, RunSave.Parser);
    }

    public void SaveRun()
    {
        SaveRun(PlayerGameplay.Instance.ToRunSave());
        UnityEngine.Debug.Log("SAVE RUN");
    }

    private void SaveRun(RunSave runSave)
    {
        Save(runSave, _currentSlot, runSaveName);
    }

    public void DeleteRun()
    {
        DeleteFileSave(runSaveName, _currentSlot);
    }

    public static void DeleteSave()
    {
        m_globalSaveLoaded = false;
        // Slot 0 is passed directly here, so this targets the "slot0/" folder, not the current
        // slot.
        DeleteFileSave(runSaveName, 0);
        DeleteFileSave(globalSaveName, 0);
    }

    private static void DeleteFileSave(string saveName, int slot)
    {
        string savePath = string.Format(GetSavePath(), slot) + saveName;
        if (!File.Exists(savePath))
        {
            return;
        }

        File.Delete(savePath);
    }

    private static Google.Protobuf.IMessage Load(int slot, string saveName, Google.Protobuf.MessageParser parser)
    {
        string savePath = string.Format(GetSavePath(), slot) + saveName;
        if (!File.Exists(savePath))
        {
            return null;
        }

        using (var fileStream = File.OpenRead(savePath))
        {
            return parser.ParseFrom(fileStream);
        }
    }

    private static Google.Protobuf.IMessage LoadStream(byte[] saveRaw, Google.Protobuf.MessageParser parser)
    {
        using (var fileStream = new MemoryStream(saveRaw))
        {
            try
            {
                return parser.ParseFrom(fileStream);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }
    }

    private static void Save(Google.Protobuf.IMessage save, int slot, string saveName, bool cloudSave = false)
    {
        string pathFolder = string.Format(GetSavePath(), slot);
        // CreateDirectory does nothing if the folder already exists, so it is safe to call on
        // every save.
        Directory.CreateDirectory(pathFolder);
        string savePath = pathFolder + saveName;

        // File.Create truncates any existing save before the new message is written.
        using (var fileStream = File.Create(savePath))
        {
            save.WriteTo(fileStream);

            byte[] bytes = new byte[fileStream.Length];
            fileStream.Read(bytes, 0, (int) fileStream.Length);
            // Upload happens only for global saves and only while cloud saving is enabled. It
            // sends a fresh serialization of the same message.
            if (cloudSave && SocialManager.s_useCloudSave)
            {
                SocialManager.Instance.SaveDataToCloud(save.ToByteArray());
            }
            
        }
    }

    private static string GetSavePath()
    {
        return SavePath + SaveSlotPath;
    }
}

/*
 * Awake keeps one lasting instance, turns on Play Games with saved games enabled and starts
 * sign-in, whose result sets s_useCloudSave. RestoreDataFromCloud and SaveDataToCloud both open
 * the same named save with longest-playtime conflict resolution, then read or commit it. Both
 * finish inside asynchronous callbacks, so callers poll RestoreDataFinished or wait on the
 * CloudSaveFinished coroutine.
 */
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

/// <summary>
/// Google Play Games sign-in and the cloud copy of the global save. Cloud saving is on only while
/// the player is signed in; a restore merges the cloud copy into the local save.
/// </summary>
public class SocialManager : MonoBehaviour
{
    private const string CloudSaveName = "globalSave";

    public static SocialManager Instance;
    public static bool s_useCloudSave = false;
    private static bool s_cloudSaveRunning = false;

    private bool m_restoreFinished = true;
    private bool m_loadCancelled;

    public bool RestoreDataFinished
    {
        get { return m_restoreFinished; }
    }

    private void Awake()
    {
        // A later copy destroys itself before reaching sign-in, so Instance stays the first one
        // and Authenticate runs once.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Instance = this;

        PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration { SavedGamesEnabled = true });
        PlayGamesPlatform.Activate();
        PlayGamesPlatform.Instance.Authenticate(success =>
        {
            // Until this callback runs, and after a failed sign-in, the flag stays false and
            // saving and restoring do nothing.
            s_useCloudSave = success;
            Debug.Log("Play Games sign-in: " + success);
        });
    }

    /// <summary>
    /// The wait ends when SaveDataToCloud's open or commit callback clears the flag; with no save
    /// running it ends at once.
    /// </summary>
    public static IEnumerator CloudSaveFinished()
    {
        while (s_cloudSaveRunning)
        {
            yield return null;
        }
    }

    public void RestoreDataFromCloud()
    {
        // Reset here so that a cancel from an earlier restore does not abort this one.
        m_loadCancelled = false;
        if (!s_useCloudSave)
        {
            m_restoreFinished = true;
            return;
        }

        m_restoreFinished = false;
        ISavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;
        savedGame.OpenWithAutomaticConflictResolution(CloudSaveName, ConflictResolutionStrategy.UseLongestPlaytime, (status, metadata) =>
        {
            // Every path sets m_restoreFinished to true, so anything polling it never waits
            // forever.
            if (status != SavedGameRequestStatus.Success || m_loadCancelled)
            {
                m_restoreFinished = true;
                return;
            }
            savedGame.ReadBinaryData(metadata, (readStatus, data) =>
            {
                // A null or empty read merges nothing.
                if (readStatus == SavedGameRequestStatus.Success && !m_loadCancelled && data != null && data.Length > 0)
                {
                    SaveManager.Instance.MergeCloudSave(data);
                }
                m_restoreFinished = true;
            });
        });
    }

    /// <summary>
    /// Returns at once; the pending callbacks later see the flag and skip the merge.
    /// </summary>
    public void CancelLoadSave()
    {
        m_loadCancelled = true;
        m_restoreFinished = true;
    }

    public void SaveDataToCloud(byte[] data)
    {
        if (!s_useCloudSave)
        {
            return;
        }

        // Set before the request so waiters block until the commit callback, which clears it
        // whatever the commit status.
        s_cloudSaveRunning = true;
        ISavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;
        savedGame.OpenWithAutomaticConflictResolution(CloudSaveName, ConflictResolutionStrategy.UseLongestPlaytime, (status, metadata) =>
        {
            if (status != SavedGameRequestStatus.Success)
            {
                s_cloudSaveRunning = false;
                return;
            }
            savedGame.CommitUpdate(metadata, data, (commitStatus, updated) => s_cloudSaveRunning = false);
        });
    }
}

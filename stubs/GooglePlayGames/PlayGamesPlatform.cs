// Stand-in for Google Play Games services (sign-in and saved games): the player is never signed in,
// so every saved-game request answers that authentication failed and no cloud data comes back.
using System;

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; }

        public BasicApi.SavedGame.ISavedGameClient SavedGame { get; } = new BasicApi.SavedGame.SavedGameClient();

        /// <summary>
        /// The configuration is ignored here, while the real platform applies it, saved games
        /// included.
        /// </summary>
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
            Instance = new PlayGamesPlatform();
        }

        public static void Activate()
        {
        }

        public void Authenticate(Action<bool> callback)
        {
            // Answers false at once, with no sign-in attempt.
            callback(false);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public sealed class PlayGamesClientConfiguration
    {
        public bool SavedGamesEnabled;
    }

    public enum CommonStatusCodes
    {
    }

    public class PlayerStats
    {
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success = 1,
        AuthenticationError = -3,
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime,
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    internal sealed class SavedGameClient : ISavedGameClient
    {
        public void OpenWithAutomaticConflictResolution(string filename, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // Fails at once without opening the file; the two methods below fail the same way with
            // null data.
            callback(SavedGameRequestStatus.AuthenticationError, null);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            completedCallback(SavedGameRequestStatus.AuthenticationError, null);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            callback(SavedGameRequestStatus.AuthenticationError, null);
        }
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}

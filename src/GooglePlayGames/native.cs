/*
 * Declares the internal contracts a Play Games client implementation fills in: a token client for
 * sign-in credentials, and a platform hook for configuration, popup placement and player stats.
 * Also declares the public data-source and gravity enums those calls take. Asynchronous operations
 * report back through callbacks rather than return values.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;
namespace GooglePlayGames {
    internal delegate void ReportProgress(string id, double progress,
        System.Action<bool> callback);
    internal interface TokenClient {
        string GetEmail();
        string GetAuthCode();
        string GetIdToken();
        void GetAnotherServerAuthCode(bool reAuthenticateIfNeeded,
            System.Action<string> callback);
        void Signout();
        void SetRequestAuthCode(bool flag, bool forceRefresh);
        void SetRequestEmail(bool flag);
        void SetRequestIdToken(bool flag);
        void SetWebClientId(string webClientId);
        void SetAccountName(string accountName);
        void AddOauthScopes(string[] scopes);
        void SetHidePopups(bool flag);
        bool NeedsToRun();
        void FetchTokens(System.Action<int> callback);
    }
    internal interface IClientImpl {
        PlatformConfiguration CreatePlatformConfiguration(
            PlayGamesClientConfiguration clientConfig);
        /// <summary>
        /// The reset flag is passed by the caller; implementations decide whether to build a fresh
        /// token client.
        /// </summary>
        TokenClient CreateTokenClient(bool reset);
        void SetGravityForPopups(System.IntPtr apiClient, Gravity gravity);
        void GetPlayerStats(System.IntPtr apiClientPtr,
            System.Action<CommonStatusCodes, PlayerStats> callback);
    }
}
namespace GooglePlayGames.BasicApi {
    public enum DataSource {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }
    /// <summary>
    /// The values match the Android view Gravity constants, so they can be passed to the platform
    /// unchanged.
    /// </summary>
    public enum Gravity {
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1
    }
}

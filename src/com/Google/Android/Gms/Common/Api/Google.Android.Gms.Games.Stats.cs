/*
 * Declares C# views of the Google Play Games Android stats API. These are a result carrying a
 * status, a typed result callback, per-player engagement and spend statistics, and a loader that
 * returns a pending result.
 */
using Com.Google.Android.Gms.Common.Api;
namespace Com.Google.Android.Gms.Common.Api {
    public interface Result
    {
        Status getStatus();
    }
    /// <summary>
    /// The R : Result constraint guarantees that onResult receives an object exposing getStatus.
    /// </summary>
    public interface ResultCallback<R> where R : Result
    {
        void onResult(R result);
    }
}
namespace Com.Google.Android.Gms.Games.Stats {
    public interface PlayerStats
    {
        float getAverageSessionLength();
        float getChurnProbability();
        int getDaysSinceLastPlayed();
        int getNumberOfPurchases();
        int getNumberOfSessions();
        float getSessionPercentile();
        float getSpendPercentile();
        float getSpendProbability();
        float getHighSpenderProbability();
        float getTotalSpendNext28Days();
    }
    public interface Stats
    {
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient apiClient, bool forceReload);
    }
    public interface Stats_LoadPlayerStatsResult : Result
    {
        PlayerStats getPlayerStats();
    }
}

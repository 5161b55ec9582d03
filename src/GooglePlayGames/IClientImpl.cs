/*
 * Declares an internal interface for client work: fetching player stats through a status callback,
 * setting popup gravity, and creating token clients and platform configurations. It also declares
 * a ReportProgress delegate that takes an id, a progress value and a completion callback.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);
        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
        TokenClient CreateTokenClient(bool reset);
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);
    }

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}

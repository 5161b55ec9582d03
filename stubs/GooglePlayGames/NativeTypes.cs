// Stand-in for the Play Games plug-in's client and Android bridge types that the copied interfaces under src/GooglePlayGames and src/Com only name.
using System;

namespace GooglePlayGames
{
    public interface TokenClient
    {
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes
    {
    }

    public enum Gravity
    {
    }

    public class PlayerStats
    {
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class GoogleApiClient
    {
    }

    public class PendingResult<R>
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats
    {
    }

    public class Stats_LoadPlayerStatsResultObject
    {
    }
}

// Stand-in for the Play Games plugin's Java binding classes that the plugin's own binding interfaces in
// 001_Champion/src/Com/Google/Android/Gms name (namespaces Com.Google.Android.Gms.Common.Api and
// Com.Google.Android.Gms.Games.Stats). There is no Java runtime here; these are empty holders. (They cannot
// implement those interfaces: the interfaces are compiled after this project.)
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }

    public class GoogleApiClient { }

    public class PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats { }

    public class Stats_LoadPlayerStatsResultObject { }
}

// Stand-in for Xamarin.Essentials' network state (the served package's portable build throws
// for Connectivity): Internet while any network interface is up. Loopback counts, because the
// archive server's stand-in runs on this machine.
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess =>
            NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
                || (n.NetworkInterfaceType == NetworkInterfaceType.Loopback && n.OperationalStatus != OperationalStatus.Down))
                ? NetworkAccess.Internet : NetworkAccess.None;
    }
}

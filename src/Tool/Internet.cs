/*
 * Reports whether any network interface is up. It does not check that a server is reachable.
 */
using System.Net.NetworkInformation;

namespace DRABEVIK.Tool
{
    /// <summary>
    /// 网络状态
    /// </summary>
    class Internet
    {
        /// <summary>
        /// 本机是否连着网络
        /// </summary>
        public static bool IsConnectInternet()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}

/*
 * Reads the machine's product UUID through a WMI query. It also provides a fixed version name used
 * to identify this program.
 */
using System.Linq;
using System.Management;

namespace DRABEVIK.Param
{
    /// <summary>
    /// 设备标识与版本
    /// </summary>
    public static class HelpUid
    {
        //发给授权服务器的版本名
        public const string VersionType = "PCSTT";

        /// <summary>
        /// 本机的 UUID
        /// </summary>
        public static string UUID()
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT UUID FROM Win32_ComputerSystemProduct"))
            {
                // First throws InvalidOperationException when the query returns no rows. Only the
                // first row's UUID is used.
                return searcher.Get().Cast<ManagementObject>().First()["UUID"].ToString();
            }
        }
    }
}

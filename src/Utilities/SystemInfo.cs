using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace RenlaTo.Platform.SDK.Utilities
{
    public class SystemInfo
    {
        /// <summary>
        /// Read once, when the class is first used.
        /// </summary>
        public static string MachineName = System.Net.Dns.GetHostName();

        /// <summary>
        /// Picks the fastest interface whose address has at least 12 hex digits, keeping the first
        /// one on ties. For example, "001A2B3C4D5E" becomes "00-1A-2B-3C-4D-5E". Without such an
        /// interface, as with loopback alone, the result is empty.
        /// </summary>
        public static string GetMacAddress()
        {
            string macAddress = string.Empty;
            long maxSpeed = -1;

            foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                var tempMac = ni.GetPhysicalAddress().ToString();
                if (ni.Speed > maxSpeed
                    && !string.IsNullOrEmpty(tempMac)
                    && tempMac.Length >= 12)
                {
                    maxSpeed = ni.Speed;
                    macAddress = tempMac;
                }
            }
            return macAddress.Length == 0 ? macAddress : String.Join("-", Enumerable.Range(0, 6).Select(i => macAddress.Substring(2 * i, 2)));
        }
    }
}
